using System.Threading;
using UnityEngine;
using Xunit;

// The host player's controls, keys pressed through the stand-in's input queue as the start feeds them.
public class ControlTests
{
    static Player player => GameController.player;
    static Transform largeShip => GameController.sharedGameObjects[0].transform;
    static Vector2 camera => GameController.mainCamera.transform.position;

    [Fact]
    public void keysWalkOnlyThePlayersOwnCharacterAndTheMovesAreSent()
    {
        var peer = new Peer();
        NewPlayerBuffer other = peer.join();
        Transform otherCharacter = GameController.players[other.playerID].characterController.transform;
        Vector3 otherStart = otherCharacter.localPosition;
        Vector3 start = World.host.transform.localPosition;

        World.press("d");
        Assert.Equal(start.x + 0.1f, World.host.transform.localPosition.x, 4);
        Assert.Equal(0f, World.host.transform.rotation.eulerAngles.z, 3);
        MoveBuffer sent = peer.receive<MoveBuffer>();
        Assert.Equal(World.host.GetComponent<SharedGameObject>().id, sent.id);
        Assert.Equal(new Vector2(5f, 0f), sent.speed);
        World.press("w");
        Assert.Equal(start.y + 0.1f, World.host.transform.localPosition.y, 4);
        Assert.Equal(90f, World.host.transform.rotation.eulerAngles.z, 3);
        Assert.Equal((Vector2)World.host.transform.position, camera);

        World.press("as");
        Assert.Equal((Vector2)start, (Vector2)World.host.transform.localPosition);
        Assert.Equal(otherStart, otherCharacter.localPosition);
    }

    [Fact]
    public void spaceGoesOutInEvaAndBackInOverAHull()
    {
        int id = World.host.GetComponent<SharedGameObject>().id;
        Vector3 start = World.host.transform.position;
        Rigidbody2D hull = largeShip.FindChild("Collider").GetComponent<Rigidbody2D>();
        hull.velocity = new Vector2(0.5f, 0f);
        Thread.Sleep(250);

        World.press("  ");
        GameObject eva = GameController.sharedGameObjects[id];
        Assert.Same(eva, World.host);
        Assert.Same(eva.GetComponent<EVAController>(), player.currentController);
        Assert.True(UIController.landText.active);
        Assert.Equal(new Vector2(0.5f, 0f), eva.GetComponent<Rigidbody2D>().velocity);
        World.press("w");
        Assert.Equal(new Vector2(0.5f, 0.05f), eva.GetComponent<Rigidbody2D>().velocity);
        hull.velocity = Vector2.zero;
        hull.transform.position = Vector3.zero;

        eva.transform.position = new Vector3(10f, 0f);
        Thread.Sleep(250);
        World.press(" ");
        Assert.Same(eva, World.host);
        Assert.False(UIController.landText.active);

        eva.transform.position = start;
        World.press(" ");
        Assert.Same(GameController.sharedGameObjects[id], World.host);
        Assert.Same(World.host.GetComponent<CharController>(), player.currentController);
        Assert.Same(largeShip.FindChild("Internals/Characters"), World.host.transform.parent);
        Assert.False(UIController.landText.active);
        Vector3 inside = World.host.transform.localPosition;
        Assert.DoesNotContain("Exception", World.printed(() => World.press("d")));
        Assert.Equal(inside.x + 0.1f, World.host.transform.localPosition.x, 4);
        World.press("a");
    }

    [Fact]
    public void eTakesTheConsoleNearAndGivesTheCharacterBack()
    {
        GameObject character = World.host;
        World.press("e");
        Assert.Same(player.characterController, player.currentController);

        World.press("wwwwwwwwwwww");
        Assert.True(UIController.enterText.active);
        World.press("e");
        ModuleController console = GameController.sharedGameObjects[0].GetComponent<SharedGameObject>().internalControllers[0];
        Assert.Same(console, player.currentController);
        Assert.True(console.enabled);
        Assert.False(character.active);

        World.press("e");
        Assert.Same(player.characterController, player.currentController);
        Assert.False(console.enabled);
        Assert.True(character.active);
        World.press("ssssssssssss");
        Assert.False(UIController.enterText.active);
    }

    [Fact]
    public void eTakesTheModuleTouchedNotTheShipsFirst()
    {
        SharedGameObject ship = GameController.sharedGameObjects[0].GetComponent<SharedGameObject>();
        ModuleController console = ship.internalControllers[0];
        GameObject far = Object.Instantiate(console.gameObject, new Vector3(20f, 20f), Quaternion.identity);
        ship.internalControllers.Insert(0, far.GetComponent<ModuleController>());
        console.internalID = 1;

        World.press("wwwwwwwwwwwwe");
        Assert.Same(console, player.currentController);

        World.press("essssssssssss");
        ship.internalControllers.RemoveAt(0);
        console.internalID = 0;
        Object.Destroy(far);
    }

    [Fact]
    public void theConsoleFliesTheLargeShip()
    {
        Transform hull = largeShip.FindChild("Collider");
        Rigidbody2D body = hull.GetComponent<Rigidbody2D>();
        World.press("wwwwwwwwwwwwe");
        var peer = new Peer();
        peer.join();

        World.press("d");
        Assert.Equal(-1f, body.angularVelocity);
        Assert.Equal(-1f, peer.receive<MoveBuffer>().rotationSpeed);
        World.press("w");
        Assert.Equal(0.1f, body.velocity.magnitude, 4);
        Assert.Equal(0, peer.receive<MoveBuffer>().id);
        World.frames(50);
        Assert.True(hull.position.x > 0.05f);
        Assert.True(hull.rotation.eulerAngles.z > 300f);
        Transform internals = largeShip.FindChild("Internals");
        Assert.Equal(hull.position, internals.position);
        Assert.Equal(hull.rotation.eulerAngles.z, internals.rotation.eulerAngles.z);
        Assert.Equal((Vector2)player.currentController.transform.position, camera);

        World.press("e");
        body.velocity = Vector2.zero;
        body.angularVelocity = 0;
        hull.position = Vector3.zero;
        hull.rotation = Quaternion.identity;
        World.press("ssssssssssss");
    }

    [Fact]
    public void theSmallShipTakesOffFliesAndLands()
    {
        GameObject smallShip = GameController.sharedGameObjects[1];
        Vector3 start = smallShip.transform.localPosition;
        Vector3 characterStart = World.host.transform.localPosition;
        World.press("sse");
        Assert.Same(smallShip.GetComponent<CommandController>(), player.currentController);
        Assert.True(UIController.takeOffText.active);

        World.press(" ");
        Assert.Null(smallShip.transform.parent);
        Assert.Equal(RigidbodyType2D.Dynamic, smallShip.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(11, smallShip.layer);
        Assert.False(UIController.takeOffText.active);
        World.press("w");
        Assert.True(smallShip.transform.position.x > start.x);
        Assert.True(UIController.landText.active);

        World.press(" ");
        Assert.Same(largeShip.FindChild("Internals/Characters"), smallShip.transform.parent);
        Assert.Equal(RigidbodyType2D.Static, smallShip.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(9, smallShip.layer);
        Assert.True(smallShip.GetComponent<SmallSpaceShip>().landed);
        World.press("e");
        Assert.Same(player.characterController, player.currentController);
        Assert.Equal(smallShip.transform.localPosition, World.host.transform.localPosition);
        Assert.False(UIController.takeOffText.active);

        smallShip.transform.localPosition = start;
        World.host.transform.localPosition = characterStart;
        World.frames(1);
    }

    [Fact]
    public void movingDriftsBySpeedEachFixedStep()
    {
        var drifting = new GameObject("drifting");
        drifting.AddComponent<Moving>().speed = new Vector2(1f, -2f);
        World.frames(5);
        Assert.Equal(0.1f, drifting.transform.position.x, 4);
        Assert.Equal(-0.2f, drifting.transform.position.y, 4);
        Object.Destroy(drifting);
    }
}
