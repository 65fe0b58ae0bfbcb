/*
 * Common base that gives every controller a module index, -1 until assigned.
 */
using UnityEngine;

public abstract class Controller : MonoBehaviour
{
    public int internalID = -1;
}
