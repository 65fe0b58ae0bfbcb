using UnityEngine;

/// <summary>
/// Spawn snapshots send this type's pose from its first child.
/// </summary>
public class LargeSpaceShip : SpaceShip {
    // Use this for initialization
    void Start() {
    }
    
    // Update is called once per frame
    void Update() {
    
    }
}
