using UnityEngine;

/// <summary>
/// Common base for ship types; adds nothing to SharedGameObject.
/// </summary>
public abstract class SpaceShip : SharedGameObject {
    // Use this for initialization
    void Start() {
    }
    
    // Update is called once per frame
    void Update() {
    
    }
}
