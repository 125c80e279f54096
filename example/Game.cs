// Does the Unity engine's part: builds the scenes in code, loads scene 0 and runs frames from typed commands.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Build passes this single instance to MainMenu as data and to the controller as SpawnPoint,
    /// and Print reports its Check, so a checkpoint survives LoadScene.
    /// </summary>
    public static readonly LastCheckPoint asset = new();
    public static bool quit;
    /// <summary>
    /// Holds the last text printed for each object and for the asset, so Print writes only what
    /// changed. A new scene's objects are new keys, so they print in full.
    /// </summary>
    static readonly Dictionary<object, string> shown = new();

    /// <summary>
    /// Runs once per process, so Application.Quit from any scene ends the loop in Main.
    /// </summary>
    static Game() => Application.quitting += () => quit = true;

    public static void Main()
    {
        Start();
        for (string line; !quit && (line = Console.ReadLine()) != null;) Command(line);
    }

    /// <summary>
    /// Build must be installed before LoadScene(0), because LoadScene calls buildScene. Clearing
    /// the axes stops a move from an earlier run carrying into this one.
    /// </summary>
    public static void Start()
    {
        quit = false;
        Input.axes.Clear();
        Engine.buildScene = Build;
        Engine.LoadScene(0);
        Print();
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);

    public static void Command(string line)
    {
        // The two padding spaces make words[1] and words[2] always exist. For example, wait gives
        // wait, empty, empty, so a short command fails its test and is reported instead of
        // throwing.
        var words = (line + "  ").Split(' ');
        var target = Find(words[1]);
        var player = Find("Player");
        // The is pattern with or applies to words[1] alone. The menu gets a message named after
        // the button, with no argument.
        if (words[0] == "click" && words[1] is "PlayGame" or "QuitGame" or "ItchBTN" or "GgjBTN" or "SettingsBTN" && Find("MainMenu") is GameObject menu)
            menu.SendMessage(words[1], null);
        else if (words[0] == "move" && float.TryParse(words[1], out var vertical) && float.TryParse(words[2], out var horizontal))
            (Input.axes["Vertical"], Input.axes["Horizontal"]) = (vertical, horizontal);
        else if (words[0] == "space") Input.keysDown.Add(KeyCode.Space);
        else if (words[0] == "wait" && float.TryParse(words[1], out var seconds))
            for (var frames = MathF.Round(seconds / 0.02f); frames > 1; frames--) Engine.Frame(0.02f);
        else if (words[0] is "enter" or "exit" && player && target?.GetComponent<Collider>() is Collider other)
            player.SendMessage(words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", other);
        else if (words[0] == "hit" && player && target) target.SendMessage("OnCollisionEnter", new Collision());
        else
        {
            // An unknown command advances nothing. This also covers a number that fails to parse,
            // and enter, exit or hit when no Player exists.
            Console.WriteLine($"not understood: {line}");
            return;
        }
        // Every understood command ends with this one 0.02 s frame, so wait runs one fewer in its
        // loop. For example, wait 0.9 rounds to 45 frames, 44 in the loop plus this one, and wait
        // 0 still runs one.
        Engine.Frame(0.02f);
        Print();
    }

    static void Print()
    {
        // Pairs every object with its description and the asset with its checkpoint. A line is
        // written and recorded only when it differs from the last one shown for that key.
        foreach (var (key, state) in Engine.objects.Select(g => ((object)g, Describe(g))).Append((asset, $"Check {asset.Check}")))
            if (shown.GetValueOrDefault(key) != state) Console.WriteLine(shown[key] = state);
    }

    /// <summary>
    /// Components with no case, such as Transform and the colliders, add nothing. An Animator lists
    /// every parameter set so far.
    /// </summary>
    static string Describe(GameObject g) => $"{g.name} {g.transform.position} layer {g.layer} active {g.activeSelf}" + string.Concat(g.components.Select(c => c switch
    {
        Renderer r => $" {r.material?.name} shown {r.enabled}",
        Rigidbody rb => $" velocity {rb.velocity} gravity {rb.useGravity}",
        Animator a => string.Concat(a.values.Select(v => $" {v.Key}={v.Value}")),
        Slider s => $" slider {s.value}",
        _ => ""
    }));

    /// <summary>
    /// Parent is set before position, so x, y and z are world coordinates and the local offset is
    /// derived from the parent.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged", int layer = 0, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.parent = parent?.transform;
        g.transform.position = new(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Copies each property of the anonymous object into the non-public instance field of T with
    /// the same name. A property with no such field makes GetField return null and SetValue throw.
    /// Returns the GameObject, so calls can nest as they do for Player.
    /// </summary>
    static GameObject Add<T>(GameObject g, object fields = null) where T : Component, new()
    {
        var component = g.AddComponent<T>();
        foreach (var field in fields?.GetType().GetProperties() ?? [])
            typeof(T).GetField(field.Name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, field.GetValue(fields));
        return g;
    }

    static Material Named(string name) => new() { name = name };

    static void Build(int scene)
    {
        if (scene == 0)
        {
            Add<MainMenu>(Make("MainMenu"), new { data = asset });
            return;
        }
        var player = Add<SphereCollider>(Add<Rigidbody>(Make("Player")));
        GameObject Form(string side)
        {
            var socket = Add<Animator>(Make(side + "Socket", parent: player));
            Make(side + "Rig", parent: socket);
            Add<MeshRenderer>(Make(side + "Mesh", parent: socket));
            return socket;
        }
        // 1 << 6 is 64, the bit for Ground's layer 6 that Physics.CheckCapsule tests.
        Add<MyCharacterController>(player, new { darkForm = Form("Dark"), lightForm = Form("Light"), groundLayer = new LayerMask { value = 1 << 6 },
            movementSpeed = 5f, rotationSpeed = 50f, jumpForce = 6f, dashForce = 10f, BoostVelocità = 2f, BoostSalto = 3f, SpawnPoint = asset,
            rageSlider = Make("RageSlider").AddComponent<Slider>(), Win = Make("Win", active: false), Lose = Make("Lose", active: false),
            IconD = Make("IconD"), IconL = Make("IconL"), skyboxDark = Make("SkyboxDark"), skyboxLight = Make("SkyboxLight") });
        Add<GameManager>(Make("GameManager"));
        // A radius of 20 around y -19.8 puts the top of its bounds at y 0.2.
        Make("Ground", 0, -19.8f, -20, layer: 6).AddComponent<SphereCollider>().radius = 20;
        var checkPoint = Add<SphereCollider>(Make("CheckPoint", 0, 0.71f, -15, "CheckPoint"));
        Add<CheckPoint>(checkPoint, new { lockedCheckpointMaterial = Named("Locked"), unclockedCheckpointMaterial = Named("Unlocked"),
            meshRenderer = checkPoint.AddComponent<MeshRenderer>() });
        Add<MovablePlatform>(Add<SphereCollider>(Make("Platform", tag: "Platform")), new { moveSpeed = 2f, PointA = Make("PointA"), PointB = Make("PointB", z: 3) });
        var fallingPortal = Make("FallingPortal");
        var rb = fallingPortal.AddComponent<Rigidbody>();
        // This body, with gravity off, is the one passed below as the rb field.
        rb.useGravity = false;
        Add<FallingPortal>(fallingPortal, new { startMaterial = Named("Portal"), brokenMaterial = Named("Broken"), fallingTime = 1f,
            meshRenderer = fallingPortal.AddComponent<MeshRenderer>(), rb });
        foreach (var isADarkPortal in new[] { true, false })
        {
            var portal = Make(isADarkPortal ? "DarkPortal" : "LightPortal");
            Add<Portal>(portal, new { isADarkPortal, DarkPortalMaterial = Named("Dark"), LightPortalMaterial = Named("Light"),
                meshRenderer = portal.AddComponent<MeshRenderer>() });
        }
        Add<SphereCollider>(Make("DeathPlane", tag: "DeathPlane"));
        Add<EndPortal>(Add<SphereCollider>(Make("EndPortal", 0, 1, 10, "CheckPoint")));
    }
}
