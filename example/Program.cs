// The start. It does the host's part, as Unity would: builds in code the objects that the scene would hold,
// then runs the frame loop about 50 times a second, each character read from standard input being a key press.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Builds the scene once, then reads keys on a second thread while this thread runs frames; the
    /// frame loop has no exit.
    /// </summary>
    public static void Main()
    {
        buildScene();
        // Console.Read blocks until a character arrives, so reading runs on its own background
        // thread, which does not keep the process alive; at end of input Read gives -1, that
        // thread ends, and frames go on.
        new Thread(() => {
            int key;
            while ((key = Console.Read()) != -1)
                Input.pressKey((char)key);
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++)
        {
            Engine.runFrame();
            // Each frame waits until frame × 20 ms from the start, not 20 ms from now, so lateness
            // is caught up instead of adding up: frame 3 finishing at 65 ms gets 60 − 65 = −5,
            // clamped to 0, and frame 4 then sleeps until 80 ms.
            Thread.Sleep((int)Math.Max(0, frame * 20 - clock.ElapsedMilliseconds));
        }
    }

    public static void buildScene()
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);

        var templates = new GameObject("Templates");
        // Every template sits under this inactive object, so none is active in the hierarchy; a
        // copy made by Instantiate has no parent and keeps the template's own active flag, which
        // stays true.
        templates.SetActive(false);

        GameObject char0 = child(child(templates, "Characters"), "char0");
        shared<SharedGameObject>(char0, ObjectType.Character);
        char0.AddComponent<CharController>().enabled = false;
        body(char0, RigidbodyType2D.Kinematic);
        box(char0, 0.1f);

        GameObject eva0 = child(child(templates, "EVAs"), "eva0");
        shared<SharedGameObject>(eva0, ObjectType.EVA);
        eva0.AddComponent<EVAController>().enabled = false;
        body(eva0, RigidbodyType2D.Dynamic);
        box(eva0, 0.1f);

        GameObject lss0 = child(child(templates, "LargeSpaceShips"), "lss0");
        shared<LargeSpaceShip>(lss0, ObjectType.LargeSpaceShip);
        // The ship's root holds no body or collider; the hull's 6 × 6 box and its dynamic body sit
        // on the child named Collider.
        GameObject hull = child(lss0, "Collider");
        box(hull, 3f);
        body(hull, RigidbodyType2D.Dynamic);
        hull.AddComponent<SpaceShipCollider>();
        GameObject internals = child(lss0, "Internals");
        child(internals, "Characters");
        GameObject console = child(internals, "Console");
        // Local to Internals, which sits on the ship's origin, so the console is 1.5 units above
        // the ship's centre.
        console.transform.localPosition = new Vector3(0, 1.5f);
        console.AddComponent<CommandController>().enabled = false;
        trigger(console);

        GameObject sss0 = child(child(templates, "SmallSpaceShips"), "sss0");
        shared<SmallSpaceShip>(sss0, ObjectType.SmallSpaceShip);
        var pilot = sss0.AddComponent<CommandController>();
        pilot.isSmallSpaceShip = true;
        pilot.enabled = false;
        body(sss0, RigidbodyType2D.Static);
        box(sss0, 0.2f);
        trigger(sss0);

        var game = new GameObject("GameController");
        var gameController = game.AddComponent<GameController>();
        gameController.mainCameraNonStatic = camera;
        gameController.templates = templates.transform;
        var ui = game.AddComponent<UIController>();
        ui.enterTextNonStatic = hiddenText("EnterText");
        ui.landTextNonStatic = hiddenText("LandText");
        ui.takeOffTextNonStatic = hiddenText("TakeOffText");
        game.AddComponent<Immortal>();
    }

    /// <summary>
    /// Setting transform.parent keeps the world position, which for a new object is the origin, so
    /// the local position is reset afterwards to put the child on its parent's origin.
    /// </summary>
    static GameObject child(GameObject parent, string name)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    static void shared<T>(GameObject obj, ObjectType type) where T : SharedGameObject, new()
    {
        obj.AddComponent<T>().type = type;
    }

    static void body(GameObject obj, RigidbodyType2D type)
    {
        obj.AddComponent<Rigidbody2D>().bodyType = type;
    }

    /// <summary>
    /// Corners at ±half around the object's origin, in local coordinates, counterclockwise; half
    /// 0.1 gives a 0.2 × 0.2 square from (−0.1, −0.1) to (0.1, 0.1).
    /// </summary>
    static PolygonCollider2D box(GameObject obj, float half)
    {
        var collider = obj.AddComponent<PolygonCollider2D>();
        collider.points = new[] { new Vector2(-half, -half), new Vector2(half, -half), new Vector2(half, half), new Vector2(-half, half) };
        return collider;
    }

    // The trigger (layer 14) that lets a character near take this controller.
    static void trigger(GameObject controller)
    {
        GameObject obj = child(controller, "Trigger");
        obj.layer = 14;
        box(obj, 0.25f).isTrigger = true;
    }

    static GameObject hiddenText(string name)
    {
        var text = new GameObject(name);
        text.SetActive(false);
        return text;
    }
}
