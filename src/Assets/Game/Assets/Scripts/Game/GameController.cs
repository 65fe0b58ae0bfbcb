/*
 * Holds the static state that controllers and Actions share: large ships, objects by network id,
 * players, the local player and the camera. instantiate builds a copy of a template and numbers
 * its module controllers. registerNewSharedGameObject adds a new id, while
 * updateNewSharedGameObject swaps the object behind an existing one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static List<GameObject> largeSpaceShips = new List<GameObject>();
    public static Dictionary<int, GameObject> sharedGameObjects = new Dictionary<int, GameObject>();
    public static List<GameObject> listSharedGameObjects = new List<GameObject>();
    public static Dictionary<int, Player> players = new Dictionary<int, Player>();
    public static Player player = null;
    public static float timeChangedEVA = 0.0f;
    public GameObject mainCameraNonStatic;
    public static GameObject mainCamera;

    public Transform templates;

    private void Awake()
    {
        initStaticVar();
        TemplateManager.init(templates);
    }

    private void Update()
    {
    }

    void initStaticVar()
    {
        mainCamera = mainCameraNonStatic;
    }

    public static GameObject instantiate(int id, GameObject original, Vector2 position, float rotation = 0, Vector2 velocity = new Vector2())
    {
        // The copy starts at z 0 with no rotation; the rotation is then applied around z in
        // degrees.
        GameObject newObject = Object.Instantiate(original, new Vector3(position.x, position.y), Quaternion.identity);
        newObject.transform.Rotate(0, 0, rotation);
        if (velocity.magnitude > 0)
        {
            newObject.GetComponent<Rigidbody2D>().velocity = velocity;
        }

        SharedGameObject sgo = newObject.GetComponent<SharedGameObject>();

        sgo.id = id;
        if (newObject.GetComponent<CharController>() != null || newObject.GetComponent<SmallSpaceShip>() != null)
            newObject.transform.position = new Vector3(position.x, position.y, -1);

        // For a large ship, the root stays at the origin and its first child carries the given
        // position and rotation.
        if (newObject.GetComponent<SharedGameObject>().type == ObjectType.LargeSpaceShip)
        {
            newObject.transform.position = Vector3.zero;
            newObject.transform.rotation = Quaternion.identity;
            newObject.transform.GetChild(0).position = new Vector3(position.x, position.y);
            newObject.transform.GetChild(0).rotation = Quaternion.identity;
            newObject.transform.GetChild(0).Rotate(0, 0, rotation);
        }

        //Assignation des controleurs
        newObject.GetComponentsInChildren<ModuleController>(true, sgo.internalControllers);

        // Each module's internalID is its index in this list, the number that controller-change
        // requests use. init is called here rather than left for Start.
        for (int i = 0; i < sgo.internalControllers.Count; ++i)
        {
            sgo.internalControllers[i].internalID = i;
            sgo.internalControllers[i].init();
        }

        return newObject;
    }

    public static void destroy(GameObject obj)
    {
        Destroy(obj);
    }

    public static void registerNewSharedGameObject(GameObject obj)
    {
        int key = obj.GetComponent<SharedGameObject>().id;

        Debug.Assert(!sharedGameObjects.ContainsKey(key));

        //On place le nouveau dans les listes
        sharedGameObjects[key] = obj;
        // Ids must be registered densely from 0, in order: the third object registered must have
        // id 2, so list index equals id.
        Debug.Assert(listSharedGameObjects.Count == key);
        listSharedGameObjects.Add(obj);
    }

    public static void updateNewSharedGameObject(GameObject obj)
    {
        int key = obj.GetComponent<SharedGameObject>().id;

        // The id must already be present, or the indexer throws. The old object is destroyed and
        // both lookups then point at the replacement.
        Destroy(sharedGameObjects[key]);
        sharedGameObjects[key] = obj;
        listSharedGameObjects[key] = obj;
    }

    public static void initGame()
    {
        // The large ship is spawned first so that the small ship and the character can be parented
        // to it.
        int largeSpaceShip = Requests.spawn(ObjectType.LargeSpaceShip, 0, Vector2.zero, 0, -1);
        Requests.spawn(ObjectType.SmallSpaceShip, 0, new Vector2(-0.2f, -0.5f), 0, largeSpaceShip);

        int character = Requests.spawn(ObjectType.Character, 0, Vector2.zero, 0, 0);
        Requests.newPlayer(character, -1);
    }

}
