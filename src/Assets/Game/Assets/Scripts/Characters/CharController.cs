/*
 * Walks the player's body around inside a large ship, working in the ship's own frame, and lets it
 * take a nearby control seat or step outside. Seats within reach are tracked through trigger enter
 * and exit events on layer 14 colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharController : Controller
{
    public int largeSpaceShipID;
    public GameObject spaceShipInternals;

    private Rigidbody2D rigidbody2d;
    public List<GameObject> closeControllers = new List<GameObject>();
    private Vector2 oldVelocity = Vector2.zero;

    private void Start()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        GameController.mainCamera.transform.position = new Vector3(transform.position.x, transform.position.y, GameController.mainCamera.transform.position.z);
        GameController.mainCamera.transform.rotation = spaceShipInternals.transform.rotation;

        // Velocity is reset every frame, so the body stops at once when no key is held.
        rigidbody2d.velocity = Vector2.zero;

        Vector2 speed = new Vector2(Input.GetAxis("Horizontal") * 5.0f, Input.GetAxis("Vertical") * 5.0f);
        if (speed.magnitude > Mathf.Epsilon)
        {
            rigidbody2d.velocity += speed.Rotate(spaceShipInternals.transform.rotation.eulerAngles.z);
            transform.localRotation = Quaternion.AngleAxis(speed.ToAngle(), Vector3.forward);
        }
        // Comparing against the last sent velocity means one move goes out when the body stops,
        // and none while it stands still.
        if (rigidbody2d.velocity != oldVelocity)
        {
            Requests.move(gameObject);
            oldVelocity = rigidbody2d.velocity;
        }

        if (Input.GetKeyDown("space"))
        {
            Requests.EVA(GameController.player.id, -1);
        }

        //Changement de contrôle
        if (Input.GetKeyDown("e"))
        {
            if(closeControllers.Count > 0)
            {
                // The seat's parent holds the ModuleController. Its ship's shared id and the
                // module's internalID form the request.
                SharedGameObject spaceShip = closeControllers[0].transform.parent.GetComponent<ModuleController>().spaceShip.GetComponent<SharedGameObject>();

                Requests.changeController(spaceShip.id, closeControllers[0].transform.parent.GetComponent<ModuleController>().internalID, -1);
                UIController.enterText.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == 14)
            closeControllers.Add(collider.gameObject);

        UIController.enterText.SetActive(closeControllers.Count > 0);
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.layer == 14)
            while (closeControllers.Remove(collider.gameObject)) ;

        UIController.enterText.SetActive(closeControllers.Count > 0);
    }
}
