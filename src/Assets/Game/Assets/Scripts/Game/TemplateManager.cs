/*
 * Keeps the template objects that each object type is copied from, found by child path under a
 * templates root. Each call to init appends one template per type, so after a single call index 0
 * is the only valid index.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TemplateManager
{
    private static List<GameObject> chars = new List<GameObject>();
    private static List<GameObject> EVAs = new List<GameObject>();
    private static List<GameObject> largeSpaceShips = new List<GameObject>();
    private static List<GameObject> smallSpaceShips = new List<GameObject>();

    public static void init(Transform templates)
    {
        chars.Add(templates.FindChild("Characters/char0").gameObject);
        EVAs.Add(templates.FindChild("EVAs/eva0").gameObject);
        largeSpaceShips.Add(templates.FindChild("LargeSpaceShips/lss0").gameObject);
        smallSpaceShips.Add(templates.FindChild("SmallSpaceShips/sss0").gameObject);
    }

    public static GameObject getTemplate(ObjectType type, int index)
    {
        switch (type)
        {
            case ObjectType.Character:
                return at(chars, index);
            case ObjectType.EVA:
                return at(EVAs, index);
            case ObjectType.LargeSpaceShip:
                return at(largeSpaceShips, index);
            case ObjectType.SmallSpaceShip:
                return at(smallSpaceShips, index);
            default:
                // An unknown type fails the assertion and then falls through to return null.
                Debug.Assert(false);
                break;
        }
        return null;
    }

    private static GameObject at(List<GameObject> list, int index)
    {
        // An out-of-range index returns null, and Actions.spawn then drops the spawn.
        return index >= 0 && index < list.Count ? list[index] : null;
    }
}
