/*
 * Build resets the stub engine and assembles the whole scene before any frame runs: textures and
 * ragdolls for Resources, seven traffic prefabs kept out of the scene, three highway tiles with
 * side walls, roadside props, all four player bikes, a camera, the GUI canvas, a truck and a car.
 * Engine.Wake does nothing before the first Engine.Frame, so no Awake runs during Build, and
 * fields set after AddComponent are in place when the scripts wake. Run then advances game time
 * one frame at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as its scene file would hold it: blank placeholders stand for the art.
/// </summary>
public static class Scene
{
    public static readonly string[] Bikes = { "HayabusaBike", "HayabusaBikeBlue", "HarleyVRodDef", "HarleyVRodRed" };
    static readonly string[] Textures = { "HealtBarBG", "DotGreen", "nidle", "metter", "Boost", "BoostSelected", "BoostDot1", "SliderBG" };
    public static GameObject Bike, Truck, Car;
    public static GameGUI Gui;

    public static void Build(string bike)
    {
        // Reset empties the scene and zeroes time but leaves these static fields; Truck, Car and
        // Gui are overwritten below, and Bike only if the name is one of Bikes.
        Engine.Reset();
        GameControl.PlayerBike = bike;
        foreach (string name in Textures)
            Resources.Register(name, new Texture2D { name = name });
        Ragdoll("HayabusaRagdoll", "bike_riding_char_Reference");
        Ragdoll("HayabusaFemaleRagdoll", "ridergirl_character_Reference");
        Ragdoll("OutlawBikerRagdoll", "outlawbiker_character_Reference");
        Ragdoll("OutlawHelmetRagdoll", "outlawbiker_character_Reference");
        var coin = new AudioClip { name = "coin" };
        // Order matters: entries 0 to 3 are AIBike1 to AIBike4 and entries 4 to 6 are AICar1 to
        // AICar3, which MakeBike hands out as BikeModel1 to 4 and CarModel1 to 3.
        Transform[] traffic = Enumerable.Range(1, 4).Select(i => Traffic("AIBike" + i, "AIBikes", new Vector3(0.8f, 1.5f, 2), coin))
            .Concat(Enumerable.Range(1, 3).Select(i => Traffic("AICar" + i, "AICars", new Vector3(2, 1.5f, 4.5f), coin))).ToArray();
        string[] tiles = { "HighwayTile1", "HighwayTile3", "HighwayTile2" };
        for (int i = 0; i < tiles.Length; i++)
        {
            // Tiles lie end to end along z at 0, 1097.2 and 2194.4, in the order 1, 3, 2; each
            // gets walls at x 228 and 269, centred at half the tile length (548.6) and as long as
            // the tile.
            Transform tile = Make(tiles[i], null, new Vector3(0, 0, i * 1097.2f)).transform;
            Box(Make("SideCollider1", tile, new Vector3(228, -40, 548.6f)), new Vector3(1, 10, 1097.2f));
            Box(Make("SideCollider2", tile, new Vector3(269, -40, 548.6f)), new Vector3(1, 10, 1097.2f));
        }
        string[] props = { "Bridge", "Banner", "SpeedLimit", "SpeedLimitRight", "MooseWarning", "MooseWarningRight", "WoodFences", "WoodFencesRight" };
        // Props whose names end in Right go to x 272 and the rest to 225, all at z -100, behind
        // the bikes' start at z 0; their order must match the Tm fields set in MakeBike.
        Transform[] prop = props.Select(p => Make(p, null, new Vector3(p.EndsWith("Right") ? 272 : 225, -40, -100)).transform).ToArray();
        foreach (string name in Bikes)
        {
            GameObject made = MakeBike(name, traffic, prop);
            // The argument must name one of Bikes; otherwise Bike keeps its earlier value, null on
            // a first Build, and the camera step below dereferences it. The other bikes stay in
            // the scene either way.
            if (name == bike) Bike = made;
        }
        // The camera starts 5 up and 10 back as a child of the bike, which matches
        // CameraSmoothFollow's default height and distance.
        GameObject camera = Make("Camera", Bike.transform, new Vector3(0, 5, -10));
        camera.AddComponent<CameraSmoothFollow>().target = Bike.transform;
        camera.AddComponent<AudioSource>();
        GameObject canvas = Make("Canvas", null, Vector3.zero);
        Gui = canvas.AddComponent<GameGUI>();
        Gui.MainGUI = new GUIStyle();
        Gui.PickCoinAudio = coin;
        Gui.Coin = Make("Coin", canvas.transform, Vector3.zero).AddComponent<Text>();
        Gui.LFCurrCoin = Make("LFCurrCoin", canvas.transform, Vector3.zero).AddComponent<Text>();
        Gui.LF_TotalCoin = Make("LF_TotalCoin", canvas.transform, Vector3.zero).AddComponent<Text>();
        Truck = Make("Truck", null, new Vector3(241.98f, -39.98f, 400));
        Truck.tag = "AICars";
        Indicators(Truck);
        Truck.AddComponent<Animation>();
        Truck.AddComponent<AudioSource>();
        Box(Truck, new Vector3(2.5f, 5, 10));
        Box(Make("Collider1", Truck.transform, new Vector3(0, 0, -5.5f)), new Vector3(2.5f, 5, 1));
        TruckAIScript truck = Truck.AddComponent<TruckAIScript>();
        truck.carPosition = CarDirection.Normal;
        truck.coinsSound = coin;
        Car = Make("AccordAI", null, new Vector3(241.98f, -39.98f, 300));
        Car.tag = "AICars";
        Car.AddComponent<Rigidbody>().mass = 20;
        Box(Car, new Vector3(2, 1.5f, 4.5f));
        AccordAI_Script car = Car.AddComponent<AccordAI_Script>();
        car.FrontLeftWheel = Wheel(Car, "FrontLeftWheel", new Vector3(-0.8f, -0.4f, 1.4f), 0.4f);
        car.FrontRightWheel = Wheel(Car, "FrontRightWheel", new Vector3(0.8f, -0.4f, 1.4f), 0.4f);
    }

    // Plays game time frame by frame; a touch that ended is lifted after the frame that saw it.
    public static void Run(float seconds, System.Action eachSecond = null)
    {
        // The 0.001 margin absorbs float error from summing 1/60. Running 1 second from 0 sets end
        // to 0.999, so the loop stops after the frame that reaches about 1.0, rather than adding
        // another frame if the sum lands just below 1. Zero or negative seconds run no frame.
        float end = Time.time + seconds - 0.001f;
        while (Time.time < end)
        {
            int second = (int)Time.time;
            Engine.Frame();
            if (Input.touches.Any(t => t.phase == TouchPhase.Ended))
                Input.touches = new Touch[0];
            // This fires when a frame's step crosses a whole second, which is about every 60th
            // frame at timeScale 1; a frame that crosses several seconds still fires it only once.
            if ((int)Time.time > second)
                eachSecond?.Invoke();
        }
    }

    static GameObject MakeBike(string name, Transform[] traffic, Transform[] props)
    {
        GameObject bike = Make(name, null, new Vector3(250, -39.98f, 0));
        bike.AddComponent<Rigidbody>().mass = 10;
        bike.AddComponent<AudioSource>();
        bike.AddComponent<Animation>();
        Box(Make("BodyCollider", bike.transform, Vector3.zero), new Vector3(0.8f, 1.2f, 2));
        WheelCollider front = Wheel(bike, "FrontWheel", new Vector3(0, -0.4f, 0.7f), 0.3f);
        WheelCollider rear = Wheel(bike, "RearWheel", new Vector3(0, -0.4f, -0.7f), 0.3f);
        Make("character", bike.transform, new Vector3(0, 0.8f, 0)).AddComponent<Animation>();
        if (name.StartsWith("Hayabusa"))
        {
            Transform frame = Make("hayabusa_frontwheel", bike.transform, Vector3.zero).transform;
            Transform back = Make("hayabusa_backwheel", frame, Vector3.zero).transform;
            Transform handle = Make("handle", back, new Vector3(0, 0, 0.7f)).transform;
            Make("tyre_f", handle, new Vector3(0, -0.4f, 0)).AddComponent<WheelAlignment_Script>().CorrespondingCollider = front;
            Make("tyre_b", back, new Vector3(0, -0.4f, -0.7f)).AddComponent<WheelAlignment_Script>().CorrespondingCollider = rear;
        }
        PlayerBike_Script script = bike.AddComponent<PlayerBike_Script>();
        script.FrontWheel = front;
        script.RearWheel = rear;
        script.GearRatio = new[] { 4f, 1.5f };
        script.au_crashSound = new AudioClip { name = "crash" };
        script.BikeModel1 = traffic[0];
        script.BikeModel2 = traffic[1];
        script.BikeModel3 = traffic[2];
        script.BikeModel4 = traffic[3];
        script.CarModel1 = traffic[4];
        script.CarModel2 = traffic[5];
        script.CarModel3 = traffic[6];
        script.TmBridge = props[0];
        script.TmBanner = props[1];
        script.TmSpeedLimit = props[2];
        script.TmSpeedLimitRight = props[3];
        script.TmMooseWarning = props[4];
        script.TmMooseWarningRight = props[5];
        script.TmWoodFences = props[6];
        script.TmWoodFencesRight = props[7];
        return bike;
    }

    static Transform Traffic(string name, string tag, Vector3 size, AudioClip coin)
    {
        // Engine.Asset keeps each traffic vehicle out of the scene, so its scripts never wake or
        // update and GameObject.Find skips it; copies made by Instantiate are scene objects,
        // because Copy does not carry the flag over.
        GameObject vehicle = Engine.Asset(Make(name, null, Vector3.zero));
        vehicle.tag = tag;
        if (tag == "AICars") Indicators(vehicle);
        vehicle.AddComponent<Animation>();
        vehicle.AddComponent<AudioSource>();
        Box(vehicle, size);
        vehicle.AddComponent<AccordAIScript>().coinsSound = coin;
        return vehicle.transform;
    }

    static void Ragdoll(string name, string body)
    {
        GameObject ragdoll = new GameObject(name);
        Make(body, ragdoll.transform, new Vector3(0, 0.8f, 0)).AddComponent<Rigidbody>().drag = 2;
        Resources.Register(name, ragdoll);
    }

    static void Indicators(GameObject vehicle)
    {
        Make("RightIndicator", vehicle.transform, new Vector3(0.9f, 0, -2)).AddComponent<Renderer>();
        Make("LeftIndicator", vehicle.transform, new Vector3(-0.9f, 0, -2)).AddComponent<Renderer>();
    }

    static WheelCollider Wheel(GameObject body, string name, Vector3 at, float radius)
    {
        WheelCollider wheel = Make(name, body.transform, at).AddComponent<WheelCollider>();
        wheel.radius = radius;
        return wheel;
    }

    static void Box(GameObject owner, Vector3 size)
    {
        owner.AddComponent<BoxCollider>().size = size;
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        var made = new GameObject(name);
        // The parent is set first because the parent setter keeps the world position, so the local
        // position set afterwards is the one that sticks; in the other order it would be
        // reinterpreted relative to the parent.
        made.transform.parent = parent;
        made.transform.localPosition = localPosition;
        return made;
    }
}
