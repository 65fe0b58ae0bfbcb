using UnityEngine;

public class SmallSpaceShip : SpaceShip {
	/// <summary>
	/// -1 means the ship is not attached to any large ship.
	/// </summary>
	public int largeSpaceShipID = -1;
	public bool landed = true;
    // Use this for initialization
    void Start() {
    }
    
    // Update is called once per frame
    void Update() {
    
    }
}
