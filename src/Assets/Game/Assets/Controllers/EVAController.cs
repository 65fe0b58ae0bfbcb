/*
 * Moves the player's suited body while it floats outside ships and offers boarding. Input becomes
 * a small velocity change taken relative to the camera's rotation. The body turns to face its
 * travel direction, and each change is sent through Requests.move. Boarding is offered while the
 * position lies inside a large ship's collider.
 */
using UnityEngine;

public class EVAController : Controller
{
    private Rigidbody2D rigidbody2d;

    private void Start()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        GameController.mainCamera.transform.position = new Vector3(transform.position.x, transform.position.y, GameController.mainCamera.transform.position.z);

        Vector2 direction = new Vector2(Input.GetAxis("Horizontal") * 0.05f, Input.GetAxis("Vertical") * 0.05f);
        if (direction.magnitude > Mathf.Epsilon)
        {
            // Rotating by the camera's z angle makes the input follow the view rather than world
            // axes.
            rigidbody2d.velocity += direction.Rotate(GameController.mainCamera.transform.rotation.eulerAngles.z);
            // The body faces the resulting velocity, not the input, so it points where it is
            // drifting.
            transform.rotation = Quaternion.AngleAxis(rigidbody2d.velocity.ToAngle(), Vector3.forward);
            Requests.move(gameObject);
        }

        bool landing = false;
        foreach(GameObject largeSpaceShip in GameController.largeSpaceShips)
        {
            if (largeSpaceShip.transform.FindChild("Collider").GetComponent<PolygonCollider2D>().OverlapPoint(new Vector2(transform.position.x, transform.position.y)))
            {
                landing = true;
                break;
            }
        }

        UIController.landText.SetActive(landing);
        if (Input.GetKeyDown("space"))
        {
            // Unlike the prompt loop above, this loop does not stop at the first hit. Every large
            // ship that contains the position gets its own EVA request.
            foreach (GameObject largeSpaceShip in GameController.largeSpaceShips)
            {
                if (largeSpaceShip.transform.FindChild("Collider").GetComponent<PolygonCollider2D>().OverlapPoint(new Vector2(transform.position.x, transform.position.y)))
                {
                    Requests.EVA(GameController.player.id, largeSpaceShip.GetComponent<SharedGameObject>().id);
                    UIController.landText.SetActive(false);
                }   
            }
        }
    }
}
