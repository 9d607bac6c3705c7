// The host's part that Unity's editor and scene files play: builds each scene's objects in code and
// wires the scripts' fields as the editor saved them. Only what a script reads is built; no art.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load empties the host and builds one scene from Make, Add, Rect and Label, filling the scripts'
/// fields by hand while the host holds back Awake and Start. Run then steps frames and rebuilds the
/// scene whenever Application.loadedLevel moves away from current. Objects that start hidden are
/// wired first and switched off last. The game scene gives both traffic generators the same lanes
/// and car pool, and it holds sixteen inactive pooled cars and three hidden pairs of road generator
/// and pool.
/// </summary>
public static class Scenes
{
    /// <summary>The scene built last: 0 main menu, 1 level select, 2 game.</summary>
    public static int current = -1;
    /// <summary>The options panel starts hidden, so the menu's buttons hold it.</summary>
    public static options optionsPanel;

    /// <summary>
    /// Runs frames of Unity's fixed step. Where Unity's physics would turn the jeep's wheels, their rpm
    /// follows its forward speed; when a script has asked for another scene, it is built first.
    /// </summary>
    public static void Run(float seconds)
    {
        // The frame count is the seconds divided by the 0.02 s step, rounded: 1 gives 50 frames,
        // 0.5 gives 25 and 0.02 gives 1.
        for (int frame = 0; frame < Math.Round(seconds / 0.02f); frame++)
        {
            // This is checked at the start of every frame, so a level asked for during one frame
            // is built before the next frame runs.
            if (Application.loadedLevel != current)
                Load(Application.loadedLevel);
            // Find returns only active objects, and outside the game there is no Jeep, so the ??
            // gives an empty wheel list.
            var jeep = GameObject.Find("Jeep");
            foreach (var wheel in jeep?.transform.GetComponentsInChildren<WheelCollider>() ?? new WheelCollider[0])
                wheel.rpm = jeep.GetComponent<Rigidbody>().velocity.z * 20;
            Host.Step(0.02f);
        }
    }

    public static void Load(int level)
    {
        // Clear comes first and turns the host's loaded flag off, so no object built below gets
        // Awake, OnEnable or Start until the next Host.Step, by which time every field is wired.
        Host.Clear();
        Application.LoadLevel(level);
        // Recording the level keeps Run from building the same scene again on its next frame.
        current = level;
        if (level == 0)
            Menu();
        else if (level == 1)
            LevelSelect();
        else
            Game();
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // The constructor registers the object with the host and adds its components. The parent
        // is set afterwards, and because the parent setter keeps the world position, a new child
        // stays at the world origin rather than at its parent's position.
        var made = new GameObject(name, components);
        made.transform.parent = parent;
        return made;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Passing RectTransform makes it the object's transform, and that is why this cast holds.
    /// </summary>
    static RectTransform Rect(string name, Transform parent) => (RectTransform)Make(name, parent, typeof(RectTransform)).transform;

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static void Menu()
    {
        var menu = Add<GUIEvents>("Menu", null);
        menu.highscorePanel = Rect("highscorePanel", menu.transform);
        menu.first = Label("first", menu.highscorePanel);
        menu.second = Label("second", menu.highscorePanel);
        menu.third = Label("third", menu.highscorePanel);
        // The panel is hidden only after its labels are made, and the labels stay reachable
        // through the menu's fields.
        menu.highscorePanel.gameObject.SetActive(false);
        optionsPanel = Add<options>("options", menu.transform);
        optionsPanel.steeringText = Label("steering", optionsPanel.transform);
        optionsPanel.soundText = Label("sound", optionsPanel.transform);
        optionsPanel.fogText = Label("fog", optionsPanel.transform);
        // The panel is kept in the static field because GameObject.Find skips inactive objects.
        optionsPanel.gameObject.SetActive(false);
        Add<Sound>("Sound", null);
        Add<video>("video", null).target = new RenderTexture();
    }

    static void LevelSelect()
    {
        var select = Add<changeLevel>("LevelSelect", null);
        select.fogText = Label("fog", select.transform);
    }

    static void Game()
    {
        var points = Add<Points>("Points", null);
        var display = Add<score>("Score", null);
        display.text = Label("scoreText", display.transform, "0");
        display.scoreDiffer = Label("scoreDiffer", display.transform);
        display.scoreDiffer.gameObject.SetActive(false);

        var lanes = new[] { Make("Lane0", null).transform, Make("Lane1", null).transform, Make("Lane2", null).transform };
        var pool = Make("PoolingCar", null).transform;
        // Each of the sixteen cars is left inactive by TrafficCar, so none of their scripts wakes
        // until something activates it.
        for (int i = 0; i < 16; i++)
            TrafficCar(pool, i);

        var jeep = Make("Jeep", null, typeof(Rigidbody), typeof(AudioSource), typeof(Animation), typeof(effects),
            typeof(carController), typeof(GameOver), typeof(newTrafficGenerator), typeof(trafficGenerator));
        jeep.tag = "driverCar";
        // x -48.5 matches the road pieces' x set in Road.
        jeep.transform.position = new Vector3(-48.5f, 0, 0);
        // The collider child carries the driverCar tag as well as the root.
        Make("jeepCollider", jeep.transform, typeof(Collider)).tag = "driverCar";
        var car = jeep.GetComponent<carController>();
        car.maximumspeed = 200;
        car.minimumspeed = 60;
        car.maxMotorTorque = 300;
        car.minMotorTorque = 100;
        car.sound = jeep.GetComponent<AudioSource>();
        car.collideSound = Add<AudioSource>("collide", jeep.transform);
        car.wheelFL = Add<WheelCollider>("wheelFL", jeep.transform);
        car.wheelFR = Add<WheelCollider>("wheelFR", jeep.transform);
        car.wheelBL = Add<WheelCollider>("wheelBL", jeep.transform);
        car.wheelBR = Add<WheelCollider>("wheelBR", jeep.transform);
        car.wheelFLTrans = Make("wheelFLMesh", jeep.transform).transform;
        car.wheelFRTrans = Make("wheelFRMesh", jeep.transform).transform;
        car.wheelBLTrans = Make("wheelBLMesh", jeep.transform).transform;
        car.wheelBRTrans = Make("wheelBRMesh", jeep.transform).transform;
        car.CarBodyTrans = Make("body", jeep.transform).transform;
        car.meshTrans = Make("mesh", car.CarBodyTrans).transform;
        car.steeringWheelCar = Add<steeringRotation>("cockpitWheel", car.CarBodyTrans).transform;
        car.view = Make("view", jeep.transform).transform;

        var ui = Rect("ui", null);
        car.gamePlayGUI = Rect("gamePlayGUI", ui);
        car.speedGUI = Label("speed", car.gamePlayGUI);
        car.SteeringGUI = Rect("steeringWheel", car.gamePlayGUI);
        car.SteeringGUI1 = Rect("steeringWheel1", car.gamePlayGUI);
        car.BrakesGUI = Rect("brake", car.gamePlayGUI);
        car.AcceleratorGUI = Rect("accelerator", car.gamePlayGUI);
        // All four control images start hidden, and steeringSetting gets the same four.
        foreach (var control in new[] { car.SteeringGUI, car.SteeringGUI1, car.BrakesGUI, car.AcceleratorGUI })
            control.gameObject.SetActive(false);
        var controls = Add<steeringSetting>("controls", ui);
        controls.steer1 = car.SteeringGUI;
        controls.steer2 = car.SteeringGUI1;
        controls.brake = car.BrakesGUI;
        controls.accel = car.AcceleratorGUI;

        car.gameOverGUI = Rect("gameOverGUI", ui);
        var over = jeep.GetComponent<GameOver>();
        over.Score = points.transform;
        over.totalGui = Label("total", car.gameOverGUI);
        over.speedGui = Label("speedPoints", car.gameOverGUI);
        over.moveGui = Label("closeMoves", car.gameOverGUI);
        over.overtakeGui = Label("overtakes", car.gameOverGUI);
        over.carPassedGui = Label("carsPassed", car.gameOverGUI);
        car.gameOverGUI.gameObject.SetActive(false);

        var spawner = jeep.GetComponent<newTrafficGenerator>();
        (spawner.Lane0, spawner.Lane1, spawner.Lane2, spawner.poolCars) = (lanes[0], lanes[1], lanes[2], pool);
        var older = jeep.GetComponent<trafficGenerator>();
        (older.Lane0, older.Lane1, older.Lane2, older.poolCars) = (lanes[0], lanes[1], lanes[2], pool);
        // Once disabled, it gets no Start, FixedUpdate or Update, but Awake still runs, because
        // the host wakes any script on an active object whether or not it is enabled.
        older.enabled = false;

        // Program reaches these sensors by these names under the jeep when it sends them trigger
        // messages.
        var sensors = Make("sensors", jeep.transform).transform;
        Add<sideCollision>("closeDistanceStarting", sensors);
        Add<sideCollision>("closeDistanceEnding", sensors);
        Add<closeMove>("closeMove", sensors);
        Add<frontcollision>("front", sensors);
        Add<oncollide>("leftIntersection", null);
        Add<oncollide>("rightIntersection", null);

        // Each generator holds its road at z 0 and each pool holds its road at z -1000, and all
        // six start hidden.
        var roads = Add<levelInit>("levelInit", null);
        (roads.gC, roads.pC) = (Road("generatorC", 0), Road("poolC", -1000));
        (roads.gS, roads.pS) = (Road("generatorS", 0), Road("poolS", -1000));
        (roads.gD, roads.pD) = (Road("generatorD", 0), Road("poolD", -1000));

        Add<internet>("internet", null);
        Add<snap>("snap", null);
    }

    /// <summary>A generator or pool, hidden until levelInit picks it, holding one road piece with its trigger.</summary>
    static Transform Road(string name, float z)
    {
        var holder = Make(name, null).transform;
        var piece = Make("road", holder, typeof(Rigidbody));
        piece.transform.position = new Vector3(-48.5f, 0, z);
        // The piece is kinematic, so Host.Step does not move it by its velocity.
        piece.GetComponent<Rigidbody>().isKinematic = true;
        Add<destoryObjects>("trigger", piece.transform);
        // Hiding the holder also makes the road and its trigger inactive in the hierarchy.
        holder.gameObject.SetActive(false);
        return holder;
    }

    /// <summary>A pooled car: its root with destroytrafficCar and two sounds, the body facing 180, its path group.</summary>
    static void TrafficCar(Transform pool, int i)
    {
        var root = Make("car" + i, pool, typeof(destroytrafficCar), typeof(AudioSource), typeof(AudioSource));
        var life = root.GetComponent<destroytrafficCar>();
        // This is read before the body is made, so only the root's two sources are found, in the
        // order they were added: trafficSound first, hornSound second.
        var sounds = life.GetComponentsInChildren<AudioSource>();
        (life.trafficSound, life.hornSound) = (sounds[0], sounds[1]);
        var body = Make("trafficCar", root.transform, typeof(Rigidbody), typeof(Collider), typeof(CarAI));
        body.tag = "trafficCar";
        body.transform.eulerAngles = new Vector3(0, 180, 0);
        var ai = body.GetComponent<CarAI>();
        ai.WheelFR = Add<WheelCollider>("FR", body.transform);
        ai.WheelFL = Add<WheelCollider>("FL", body.transform);
        ai.WheelRR = Add<WheelCollider>("RR", body.transform);
        ai.WheelRL = Add<WheelCollider>("RL", body.transform);
        // The position is set in world coordinates. The pooled root sits at the origin, so the
        // group is 5 ahead in z and its waypoints are at 5 and 15.
        ai.pathGroup = Add<path>("pathGroup", root.transform).transform;
        ai.pathGroup.position = new Vector3(0, 0, 5);
        Make("waypoint0", ai.pathGroup).transform.position = new Vector3(0, 0, 5);
        Make("waypoint1", ai.pathGroup).transform.position = new Vector3(0, 0, 15);
        // The car is hidden last, after every field is set.
        root.SetActive(false);
    }
}
