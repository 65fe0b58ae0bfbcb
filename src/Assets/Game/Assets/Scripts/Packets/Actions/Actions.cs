/*
 * Applies each kind of networked action to the local scene. Every action has a NetworkReader
 * overload that decodes its buffer and forwards it. The buffer overload is also called directly by
 * that buffer's sendToAllAndExecute on the broadcasting side. Handlers look ids up in
 * GameController and return with no effect when a checked player or object is unknown. A body
 * switches between its inside and outside forms by replacing the object behind the same shared id.
 */
using UnityEngine;
using UnityEngine.Networking;

public abstract class Actions
{
    public static void writeMessage(NetworkReader message)
    {
        MessageBuffer msg = message.ReadMessage<MessageBuffer>();
        writeMessage(msg);
    }

    public static void writeMessage(MessageBuffer buffer)
    {
        // A message has no effect on the scene; it is only written to the log.
        Debug.Log(buffer.message);
    }

    public static void move(NetworkReader message)
    {
        MoveBuffer buffer = message.ReadMessage<MoveBuffer>();
        move(buffer, false);
    }

    public static void move(MoveBuffer buffer, bool isSelf = true)
    {
        GameObject movingObject;
        if (!GameController.sharedGameObjects.TryGetValue(buffer.id, out movingObject))
            return;
        // Objects moved this way are placed at z -1.
        Vector3 position = new Vector3(buffer.position.x, buffer.position.y, -1);
        // Position is snapped only when it is more than 0.2 units off. At 0.1 off, the local
        // position is kept and only velocity and rotation are updated.
        if ((movingObject.transform.localPosition - position).magnitude > 0.2f)
            movingObject.transform.localPosition = position;

        // The first Rigidbody2D found, on the object itself or a child, receives velocity,
        // rotation and angular velocity.
        movingObject.GetComponentInChildren<Rigidbody2D>().velocity = buffer.speed;
        movingObject.GetComponentInChildren<Rigidbody2D>().rotation = buffer.rotation;
        movingObject.GetComponentInChildren<Rigidbody2D>().angularVelocity = buffer.rotationSpeed;
    }

    public static void EVA(NetworkReader message)
    {
        EVABuffer buffer = message.ReadMessage<EVABuffer>();
        EVA(buffer);
    }

    public static void EVA(EVABuffer buffer)
    {
        if (!GameController.players.ContainsKey(buffer.playerID))
            return;

        // Switching between inside and outside is expected only while the player is in its own
        // body, not seated at a module.
        Debug.Assert(GameController.players[buffer.playerID].characterController == GameController.players[buffer.playerID].currentController);
        GameObject currentEntity = GameController.players[buffer.playerID].characterController.gameObject;
        SharedGameObject sharedGameObject = currentEntity.GetComponent<SharedGameObject>();

        // isSelf decides whether the new object's controller is enabled, so only the local
        // player's copy reads input.
        bool isSelf = buffer.playerID == GameController.player.id;
        // The type of the current body picks the direction: a Character leaves the ship, and any
        // other type boards one.
        if (GameController.players[buffer.playerID].characterController.gameObject.GetComponent<SharedGameObject>().type == ObjectType.Character) //Sort d'un vaisseau
        {
            Debug.Assert(currentEntity.GetComponent<CharController>() != null);
            // The suit reuses the same shared id and takes the character's position and angle. It
            // inherits the velocity of the ship's collider body, so it leaves moving with the
            // hull.
            GameObject instance = GameController.instantiate(
                sharedGameObject.id,
                TemplateManager.getTemplate(ObjectType.EVA, 0),
                currentEntity.transform.position,
                currentEntity.transform.rotation.eulerAngles.z,
                currentEntity.GetComponent<CharController>().spaceShipInternals.transform.parent.FindChild("Collider").GetComponent<Rigidbody2D>().velocity
                );
            instance.GetComponent<EVAController>().enabled = isSelf;

            // updateNewSharedGameObject destroys the character and maps the id to the suit; both
            // controller slots then point at the suit.
            GameController.updateNewSharedGameObject(instance);
            GameController.players[buffer.playerID].characterController = instance.GetComponent<EVAController>();
            GameController.players[buffer.playerID].currentController = instance.GetComponent<EVAController>();
        }
        else //Rentre dans un vaisseau.
        {
            // Boarding needs the target ship to be registered under largeSpaceShipID; otherwise
            // nothing changes.
            if (!GameController.sharedGameObjects.ContainsKey(buffer.largeSpaceShipID))
                return;

            Debug.Assert(currentEntity.GetComponent<EVAController>() != null);
            // No velocity is passed, so the character starts at rest inside the ship.
            GameObject instance = GameController.instantiate(
                sharedGameObject.id,
                TemplateManager.getTemplate(ObjectType.Character, 0),
                currentEntity.transform.position,
                currentEntity.transform.rotation.eulerAngles.z
                );
            instance.GetComponent<CharController>().enabled = isSelf;

            GameController.updateNewSharedGameObject(instance);
            // Parenting under the ship's Internals/Characters makes the character move with the
            // ship. CharController rotates its input and the camera by spaceShipInternals.
            instance.transform.parent = GameController.sharedGameObjects[buffer.largeSpaceShipID].transform.FindChild("Internals/Characters");
            instance.GetComponent<CharController>().spaceShipInternals = GameController.sharedGameObjects[buffer.largeSpaceShipID].transform.FindChild("Internals").gameObject;
            GameController.players[buffer.playerID].characterController = instance.GetComponent<CharController>();
            GameController.players[buffer.playerID].currentController = instance.GetComponent<CharController>();
        }
    }

    public static void spawn(NetworkReader message)
    {
        SpawnBuffer buffer = message.ReadMessage<SpawnBuffer>();
        spawn(buffer);
    }

    public static void spawn(SpawnBuffer buffer)
    {
        // A character always needs a parent large ship; a small ship needs one only when
        // parentSpaceShipID is not -1.
        bool needsParent = buffer.type == ObjectType.Character || (buffer.type == ObjectType.SmallSpaceShip && buffer.parentSpaceShipID != -1);
        // parentSpaceShipID is used as a position in GameController.largeSpaceShips, not as a
        // shared id, so it must lie in 0..Count-1. With one large ship spawned, only 0 passes.
        if (needsParent && (buffer.parentSpaceShipID < 0 || buffer.parentSpaceShipID >= GameController.largeSpaceShips.Count))
            return;
        // An id that already exists is ignored, so a repeated spawn message has no effect.
        if (GameController.sharedGameObjects.ContainsKey(buffer.id))
            return;
        GameObject template = TemplateManager.getTemplate(buffer.type, buffer.index);
        if (template == null)
            return;

        GameObject instance = GameController.instantiate(buffer.id, template, buffer.position, buffer.rotation);
        if (buffer.type == ObjectType.Character)
        {
            Debug.Assert(buffer.parentSpaceShipID != -1);
        }
        else if (buffer.type == ObjectType.LargeSpaceShip)
        {
            // Large ships are listed in spawn order, and that order is what parentSpaceShipID
            // indexes.
            GameController.largeSpaceShips.Add(instance);
        }

        if (buffer.type == ObjectType.Character)
        {
            instance.transform.parent = GameController.largeSpaceShips[buffer.parentSpaceShipID].transform.FindChild("Internals/Characters");
            instance.GetComponent<CharController>().largeSpaceShipID = buffer.parentSpaceShipID;
            instance.GetComponent<CharController>().spaceShipInternals = GameController.largeSpaceShips[buffer.parentSpaceShipID].transform.FindChild("Internals").gameObject;
        }
        else if (buffer.type == ObjectType.SmallSpaceShip)
        {
            if (buffer.parentSpaceShipID != -1)
            {
                // A small ship spawned with a parent starts under the large ship's
                // Internals/Characters and records that index.
                instance.transform.parent = GameController.largeSpaceShips[buffer.parentSpaceShipID].transform.FindChild("Internals/Characters");
                instance.GetComponent<SmallSpaceShip>().largeSpaceShipID = buffer.parentSpaceShipID;
            }
        }

        // Registration comes last, and every early return above happens before instantiate, so a
        // rejected spawn leaves no object.
        GameController.registerNewSharedGameObject(instance);
    }

    public static void changeController(NetworkReader message)
    {
        ControllerChangeBuffer buffer = message.ReadMessage<ControllerChangeBuffer>();
        changeController(buffer);
    }

    public static void changeController(ControllerChangeBuffer buffer)
    {
        if (!GameController.players.ContainsKey(buffer.playerID))
            return;
        // -1 means a return to the character's own body; any other value must name an existing
        // module on gameObjectID.
        if (buffer.internalControllerID != -1)
        {
            GameObject target;
            if (!GameController.sharedGameObjects.TryGetValue(buffer.gameObjectID, out target))
                return;
            if (buffer.internalControllerID < 0 || buffer.internalControllerID >= target.GetComponent<SharedGameObject>().internalControllers.Count)
                return;
        }

        // The old controller is disabled on every client, but the new one is enabled only for the
        // local player.
        GameController.players[buffer.playerID].currentController.enabled = false;

        Controller currentController = buffer.internalControllerID != -1 ?
            GameController.sharedGameObjects[buffer.gameObjectID].GetComponent<SharedGameObject>().internalControllers[buffer.internalControllerID] :
            GameController.players[buffer.playerID].characterController;

        //Pour le vaisseau 1 place
        if (buffer.internalControllerID == -1 && ((ModuleController)GameController.players[buffer.playerID].currentController).isSmallSpaceShip)
        {
            currentController.gameObject.transform.parent = GameController.players[buffer.playerID].currentController.gameObject.transform.parent;
            currentController.gameObject.transform.localPosition = GameController.players[buffer.playerID].currentController.gameObject.transform.localPosition;
        }

        GameController.players[buffer.playerID].currentController = currentController;
        // The body is active only while the player controls it directly; sitting at a module hides
        // it.
        GameController.players[buffer.playerID].characterController.gameObject.SetActive(buffer.internalControllerID == -1);
        if (buffer.playerID == GameController.player.id)
        {
            currentController.enabled = true;
        }
    }

    public static void newPlayer(NetworkReader message)
    {
        NewPlayerBuffer buffer = message.ReadMessage<NewPlayerBuffer>();
        newPlayer(buffer);
    }

    public static void newPlayer(NewPlayerBuffer buffer)
    {
        // The character must already be spawned and registered under characterID.
        if (!GameController.sharedGameObjects.ContainsKey(buffer.characterID))
            return;

        Player p = new Player();
        p.id = buffer.playerID;
        p.characterController = GameController.sharedGameObjects[buffer.characterID].GetComponent<CharController>();
        // A new player starts in its own body, so both controller slots hold the same controller.
        p.currentController = p.characterController;

        GameController.players[p.id] = p;
        // Only one local player may exist; its controller is enabled here, while other players'
        // controllers keep the state they were instantiated with.
        if (buffer.isSelf)
        {
            Debug.Assert(GameController.player == null);
            GameController.player = p;
            p.characterController.enabled = true;
        }
    }

    public static void takeOff(NetworkReader message)
    {
        TakeOffBuffer buffer = message.ReadMessage<TakeOffBuffer>();
        takeOff(buffer);
    }

    public static void takeOff(TakeOffBuffer buffer)
    {
        GameObject spaceShip;
        // An unknown small ship id is ignored, and landing also needs the large ship id to be
        // registered.
        if (!GameController.sharedGameObjects.TryGetValue(buffer.smallSpaceShipID, out spaceShip))
            return;
        if (!buffer.isTakeOff && !GameController.sharedGameObjects.ContainsKey(buffer.largeSpaceShipID))
            return;
        if (buffer.isTakeOff)
        {
            // Take-off detaches the ship, makes its body dynamic on layer 11 and clears landed,
            // which lets CommandController steer it again.
            spaceShip.transform.parent = null;
            spaceShip.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            spaceShip.layer = 11;
            spaceShip.GetComponent<SmallSpaceShip>().landed = false;
        }
        else
        {
            // Landing parents the ship under the large ship's Internals/Characters, makes its body
            // static on layer 9 and sets landed, which stops CommandController from steering it.
            spaceShip.transform.parent = GameController.sharedGameObjects[buffer.largeSpaceShipID].transform.FindChild("Internals/Characters");
            spaceShip.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            spaceShip.layer = 9;
            spaceShip.GetComponent<SmallSpaceShip>().landed = true;
        }
    }
}
