using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void newcomerLearnsTheWorldAndIsAnnouncedToTheOthers()
    {
        var other = new Peer();
        other.join();
        int objects = GameController.listSharedGameObjects.Count;
        int players = GameController.players.Count;

        var newcomer = new Peer();
        for (int id = 0; id < objects; id++)
            Assert.Equal(id, newcomer.receive<SpawnBuffer>().id);
        for (int i = 0; i < players; i++)
            Assert.False(newcomer.receive<NewPlayerBuffer>().isSelf);
        SpawnBuffer character = newcomer.receive<SpawnBuffer>();
        Assert.Equal(ObjectType.Character, character.type);
        Assert.Equal(new Vector2(1f, 0.5f), character.position);
        Assert.Equal(0, character.parentSpaceShipID);
        NewPlayerBuffer self = newcomer.receive<NewPlayerBuffer>();
        Assert.True(self.isSelf);
        Assert.Equal(character.id, self.characterID);

        Assert.Equal(character.id, other.receive<SpawnBuffer>().id);
        NewPlayerBuffer told = other.receive<NewPlayerBuffer>();
        Assert.False(told.isSelf);
        Assert.Equal(self.playerID, told.playerID);

        Assert.Contains("Client connected", File.ReadAllText("logServer.txt"));
        GameObject spawned = GameController.players[self.playerID].characterController.gameObject;
        Assert.Same(GameController.sharedGameObjects[character.id], spawned);
        Assert.Same(GameController.sharedGameObjects[0].transform.FindChild("Internals/Characters"), spawned.transform.parent);
        Assert.NotSame(GameController.players[self.playerID], GameController.player);
    }

    [Fact]
    public void chatReachesTheClientsAndIsPrinted()
    {
        var peer = new Peer();
        peer.join();

        Assert.Contains("from the host", World.printed(() => Requests.sendMessage("from the host")));
        Assert.Equal("from the host", peer.receive<MessageBuffer>().message);

        peer.send(new RequestMessageBuffer { message = "from a client" });
        Assert.Contains("from a client", World.printed(() => Assert.Equal("from a client", peer.receive<MessageBuffer>().message)));
    }

    [Fact]
    public void remotePlayersRequestsChangeTheServersWorldAndComeBackAsActions()
    {
        var sender = new Peer();
        NewPlayerBuffer me = sender.join();
        var other = new Peer();
        other.join();
        sender.receive<SpawnBuffer>();
        sender.receive<NewPlayerBuffer>();
        Player player = GameController.players[me.playerID];

        sender.send(new RequestMoveBuffer { id = me.characterID, position = new Vector2(1f, 1f) });
        Assert.Equal(new Vector2(1f, 1f), other.receive<MoveBuffer>().position);
        Assert.Equal(1f, player.characterController.transform.localPosition.y);
        Requests.sendMessage("not the sender's move");
        sender.receive<MessageBuffer>();
        other.receive<MessageBuffer>();

        Thread.Sleep(250);
        sender.send(new RequestEVABuffer { playerID = me.playerID, largeSpaceShipID = -1 });
        Assert.Equal(me.playerID, sender.receive<EVABuffer>().playerID);
        other.receive<EVABuffer>();
        Assert.IsType<EVAController>(player.characterController);
        Thread.Sleep(250);
        sender.send(new RequestEVABuffer { playerID = me.playerID, largeSpaceShipID = 0 });
        sender.receive<EVABuffer>();
        Assert.IsType<CharController>(player.characterController);

        sender.send(new RequestControllerChangeBuffer { playerID = me.playerID, gameObjectID = 0, internalControllerID = 0 });
        Assert.Equal(0, sender.receive<ControllerChangeBuffer>().internalControllerID);
        Assert.Same(GameController.sharedGameObjects[0].GetComponent<SharedGameObject>().internalControllers[0], player.currentController);
        Assert.False(player.currentController.enabled);
        sender.send(new RequestControllerChangeBuffer { playerID = me.playerID, gameObjectID = 0, internalControllerID = -1 });
        sender.receive<ControllerChangeBuffer>();
        Assert.Same(player.characterController, player.currentController);

        GameObject smallShip = GameController.sharedGameObjects[1];
        sender.send(new RequestTakeOffBuffer { smallSpaceShipID = 1, isTakeOff = true, largeSpaceShipID = -1 });
        Assert.True(sender.receive<TakeOffBuffer>().isTakeOff);
        Assert.Null(smallShip.transform.parent);
        sender.send(new RequestTakeOffBuffer { smallSpaceShipID = 1, isTakeOff = false, largeSpaceShipID = 0 });
        sender.receive<TakeOffBuffer>();
        Assert.True(smallShip.GetComponent<SmallSpaceShip>().landed);
    }

    [Fact]
    public void aClientThatLeftHoldsUpNoMessagesToTheOthers()
    {
        var leaving = new Peer();
        leaving.join();
        var staying = new Peer();
        staying.join();
        leaving.leave();
        Thread.Sleep(500);

        Requests.sendMessage("after one left");
        Assert.Equal("after one left", staying.receive<MessageBuffer>().message);
    }

    // A client runs what the server sends through the same handlers; here the server's own run them.
    [Fact]
    public void receivedActionBuffersRunTheirActions()
    {
        var peer = new Peer();
        NewPlayerBuffer me = peer.join();
        Player player = GameController.players[me.playerID];

        string printed = World.printed(() => {
            peer.send(new MessageBuffer { message = "an action" });
            peer.send(new MoveBuffer { id = me.characterID, position = new Vector2(1f, 2f) });
            peer.send(new ControllerChangeBuffer { playerID = me.playerID, gameObjectID = 0, internalControllerID = 0 });
            peer.send(new TakeOffBuffer { smallSpaceShipID = 1, isTakeOff = true, largeSpaceShipID = -1 });
            peer.sync();
        });
        Assert.Contains("an action", printed);
        Assert.Equal(2f, player.characterController.transform.localPosition.y);
        Assert.Same(GameController.sharedGameObjects[0].GetComponent<SharedGameObject>().internalControllers[0], player.currentController);
        Assert.False(GameController.sharedGameObjects[1].GetComponent<SmallSpaceShip>().landed);

        peer.send(new ControllerChangeBuffer { playerID = me.playerID, gameObjectID = 0, internalControllerID = -1 });
        peer.send(new TakeOffBuffer { smallSpaceShipID = 1, isTakeOff = false, largeSpaceShipID = 0 });
        peer.send(new EVABuffer { playerID = me.playerID, largeSpaceShipID = -1 });
        peer.sync();
        Assert.IsType<EVAController>(player.characterController);
        Assert.True(GameController.sharedGameObjects[1].GetComponent<SmallSpaceShip>().landed);
    }

    [Fact]
    public void harmlessMistakesAreIgnored()
    {
        var peer = new Peer();
        NewPlayerBuffer me = peer.join();
        int objects = GameController.listSharedGameObjects.Count;
        int players = GameController.players.Count;

        string printed = World.printed(() => {
            peer.send(new SpawnBuffer { type = ObjectType.EVA, id = 0, parentSpaceShipID = -1 });
            peer.send(new SpawnBuffer { type = ObjectType.Character, id = objects, parentSpaceShipID = 5 });
            peer.send(new NewPlayerBuffer { playerID = 99, characterID = 999 });
            peer.send(new RequestControllerChangeBuffer { playerID = 99, gameObjectID = 0, internalControllerID = 0 });
            peer.send(new RequestControllerChangeBuffer { playerID = me.playerID, gameObjectID = 0, internalControllerID = 7 });
            peer.send(new RequestTakeOffBuffer { smallSpaceShipID = 999, isTakeOff = true });
            Thread.Sleep(250);
            peer.send(new RequestEVABuffer { playerID = 99, largeSpaceShipID = -1 });
            peer.receive<ControllerChangeBuffer>();
            peer.receive<ControllerChangeBuffer>();
            peer.receive<TakeOffBuffer>();
            peer.receive<EVABuffer>();
        });
        Assert.DoesNotContain("Exception", printed);
        Assert.Equal(objects, GameController.listSharedGameObjects.Count);
        Assert.Equal(ObjectType.LargeSpaceShip, GameController.sharedGameObjects[0].GetComponent<SharedGameObject>().type);
        Assert.Equal(players, GameController.players.Count);
        Assert.Same(GameController.players[me.playerID].characterController, GameController.players[me.playerID].currentController);
    }
}
