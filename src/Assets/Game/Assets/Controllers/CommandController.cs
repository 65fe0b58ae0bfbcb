/*
 * Drives a ship from the keyboard through the module this component sits on, and for a small ship
 * also handles landing, take-off and leaving the seat. Each frame it steers the hull rigidbody
 * picked by ModuleController.init and keeps the main camera over this object. State changes are
 * not applied here: they are sent out through Requests. Landing is offered only while the small
 * ship's whole bounding box lies inside one large ship's collider.
 */
using UnityEngine;

public class CommandController : ModuleController
{
    private void Update()
    {
        // Modules of a large ship always steer; a small ship steers only while it is not landed.
        if (!isSmallSpaceShip || !gameObject.GetComponent<SmallSpaceShip>().landed)
        {
            //Déplacements
            spaceShipColliderRigidbody2d.AddTorque(-Input.GetAxis("Horizontal"));
            // Thrust points along the hull's local x axis. Vertical = 1 gives (0.1, 0), rotated by
            // the collider's z angle and added to velocity on every frame the key is held.
            Vector2 speed = new Vector2(Input.GetAxis("Vertical") * 0.1f, 0).Rotate(spaceShipCollider.transform.rotation.eulerAngles.z);
            // A move is sent only while there is thrust or turning input, so an idle ship sends
            // nothing.
            if (speed.magnitude > Mathf.Epsilon || Input.GetAxis("Horizontal") != 0)
            {
                spaceShipColliderRigidbody2d.velocity += speed;
                Requests.move(spaceShip);
            }
        }

        //Vue caméra
        GameController.mainCamera.transform.position = new Vector3(transform.position.x, transform.position.y, GameController.mainCamera.transform.position.z);

        //Atterissage/Décolage
        if (isSmallSpaceShip)
        {
            // The take-off prompt is shown exactly while the small ship is landed.
            UIController.takeOffText.SetActive(gameObject.GetComponent<SmallSpaceShip>().landed);
            //Atterissage
            if (!gameObject.GetComponent<SmallSpaceShip>().landed)
            {
                Bounds bounds = gameObject.GetComponent<Collider2D>().bounds;
                // These are the four corners of the axis-aligned bounds. All four must fall inside
                // the same large ship's polygon before landing is offered.
                Vector2 p1 = new Vector2(bounds.min.x, bounds.min.y);
                Vector2 p2 = new Vector2(bounds.max.x, bounds.min.y);
                Vector2 p3 = new Vector2(bounds.max.x, bounds.max.y);
                Vector2 p4 = new Vector2(bounds.min.x, bounds.max.y);
                // id stays -1 unless some large ship contains every corner; it then holds that
                // ship's shared id.
                int id = -1;
                bool landing = false;
                foreach (GameObject largeSpaceShip in GameController.largeSpaceShips)
                {
                    PolygonCollider2D polygonCollider = largeSpaceShip.transform.FindChild("Collider").GetComponent<PolygonCollider2D>();
                    if (polygonCollider.OverlapPoint(p1) && polygonCollider.OverlapPoint(p2) &&
                        polygonCollider.OverlapPoint(p3) && polygonCollider.OverlapPoint(p4))
                    {
                        landing = true;
                        id = largeSpaceShip.GetComponent<SharedGameObject>().id;
                        // The first large ship in the list that contains all corners is the one
                        // used.
                        break;
                    }
                }
                UIController.landText.SetActive(landing);
                if(landing)
                {
                    if (Input.GetKeyDown("space"))
                    {
                        Requests.takeOff(gameObject.GetComponent<SharedGameObject>().id, false, id);
                    }
                }
            }
            //Décollage
            else
            {
                UIController.landText.SetActive(false);
                if (Input.GetKeyDown("space"))
                {
                    // Taking off targets no large ship, so -1 is passed in its place.
                    Requests.takeOff(gameObject.GetComponent<SharedGameObject>().id, true, -1);
                }

                //Changement de contrôle
                if (Input.GetKeyDown("e"))
                {
                    // Hands control back by passing the character's shared id, with -1 for the
                    // remaining arguments.
                    Requests.changeController(GameController.player.characterController.gameObject.GetComponent<SharedGameObject>().id, -1, -1);
                    UIController.takeOffText.SetActive(false);
                }
            }
        }
        else
        {
            //Changement de contrôle
            if (Input.GetKeyDown("e"))
            {
                Requests.changeController(GameController.player.characterController.gameObject.GetComponent<SharedGameObject>().id, -1, -1);
            }
        }
    }
}
