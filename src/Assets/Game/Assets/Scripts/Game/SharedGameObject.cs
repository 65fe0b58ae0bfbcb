/*
 * Per-object network identity: id, type, template index, and modules found by
 * GameController.instantiate.
 */
using System.Collections.Generic;
using UnityEngine;

public class SharedGameObject : MonoBehaviour
{
    public static int nextID = 0;
    public int id;
    public ObjectType type;
    public int index;

    public List<ModuleController> internalControllers = new List<ModuleController>();
}
