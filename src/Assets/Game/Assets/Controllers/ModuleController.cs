/*
 * Finds the ship a module belongs to and the rigidbody that moves it. Subclasses such as
 * CommandController use these to steer.
 */
using UnityEngine;

public abstract class ModuleController : Controller
{
    public bool isSmallSpaceShip;

    public GameObject spaceShip;
    protected GameObject spaceShipCollider;
    protected Rigidbody2D spaceShipColliderRigidbody2d;

    private void Start()
    {
        init();
    }

    public void init()
    {
        if (isSmallSpaceShip)
        {
            spaceShip = gameObject;
            spaceShipCollider = spaceShip;
            spaceShipColliderRigidbody2d = spaceShipCollider.GetComponent<Rigidbody2D>();
        }
        else
        {
            // A module inside a large ship must sit two levels below the ship root. The root's
            // child named "Collider" carries the rigidbody.
            spaceShip = gameObject.transform.parent.parent.gameObject;
            spaceShipCollider = spaceShip.transform.FindChild("Collider").gameObject;
            spaceShipColliderRigidbody2d = spaceShipCollider.GetComponent<Rigidbody2D>();
        }
    }
}
