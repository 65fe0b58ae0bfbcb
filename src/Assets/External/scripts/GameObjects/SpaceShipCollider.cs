using UnityEngine;

public class SpaceShipCollider : MonoBehaviour {
	Transform internals;
    // Use this for initialization
    void Start() {
		// Needs a sibling named "Internals"; otherwise Update throws every frame.
		internals = transform.parent.FindChild("Internals");
    }
    
    // Update is called once per frame
    void Update() {
		internals.position = transform.position;
		internals.transform.rotation = transform.rotation;
    }
}
