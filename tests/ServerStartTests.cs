using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class ServerStartTests
{
    [Fact]
    public void serverSpawnsTheShipsAndItsPlayerAndListens()
    {
        World.frames(1);
        Assert.Contains("Started", File.ReadAllText("logServer.txt"));

        // The first three shared objects are the large ship, then a small ship and the host
        // player, both parented to its Characters node.
        GameObject largeShip = GameController.sharedGameObjects[0];
        Assert.Equal(ObjectType.LargeSpaceShip, largeShip.GetComponent<SharedGameObject>().type);
        Transform characters = largeShip.transform.FindChild("Internals/Characters");
        Assert.Equal(ObjectType.SmallSpaceShip, GameController.sharedGameObjects[1].GetComponent<SharedGameObject>().type);
        Assert.Same(characters, GameController.sharedGameObjects[1].transform.parent);
        Assert.Same(characters, GameController.sharedGameObjects[2].transform.parent);
        Assert.Same(GameController.sharedGameObjects[2], World.host);

        // Connect throws if nothing listens there.
        using (var client = new TcpClient())
            client.Connect("127.0.0.1", 16823);
    }
}
