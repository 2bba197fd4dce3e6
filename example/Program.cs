// Plays the engine's part for the game: builds the menu (0) and game (1) scenes through the stand-in's
// Host as the scene files would, then plays them as a player would, printing what the player sees.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Registers the two scene builders with Host, loads scene 0 and works its menu as a player would,
/// printing the shown panels, the volume and the chosen controller. It then starts loading scene 1
/// through the Loader and steps frames until that Loader is destroyed. In the game scene it drives
/// the car through each waypoint child in turn, pausing and resuming once after the first, and then
/// into the end zone. There it steps frames until the completed panel shows or 200 frames pass. Set
/// and Get reach private serialized fields by reflection, so the field names must match the scripts
/// exactly. The exit code is 0 only when the completed panel is active and the saved cash exceeds
/// the cash read at level start.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds handed to each Host.Frame. Host multiplies this by Time.timeScale, so while the game
    /// is paused, frames still run but with a delta of zero.
    /// </summary>
    private const float FrameTime = 0.1f;

    public static int Main()
    {
        Register();
        SceneManager.LoadScene(0);
        MenuManager menu = Object.FindObjectOfType<MenuManager>();
        AudioSource music = Object.FindObjectOfType<AudioSource>();
        Console.WriteLine($"Menu: {Shown(menu.homePanel, menu.settingsPanel)}; volume {menu.volumeSlider.value:0.0}, music {music.volume:0.0}");
        menu.Settings();
        Console.WriteLine($"Settings pressed: {Shown(menu.homePanel, menu.settingsPanel)}");
        menu.VolumeUp();
        Console.WriteLine($"Volume up: volume {menu.volumeSlider.value:0.0}, music {music.volume:0.0}, saved {SaveManager.Instance.state.volume:0.0}");
        menu.SetController(2);
        // Single throws unless exactly one of the three buttons has its Outline enabled, so this
        // line also checks that choosing controller 2 left just one outlined.
        Button outlined = new[] { menu.SteeringButton, menu.ArrowButton, menu.GyroButton }.Single(b => b.GetComponent<Outline>().enabled);
        Console.WriteLine($"Controller {SaveManager.Instance.state.controllerID} chosen: {outlined.gameObject.name} outlined");
        menu.Back();
        Console.WriteLine($"Back pressed: {Shown(menu.homePanel, menu.settingsPanel)}");

        Loader loader = Object.FindObjectOfType<Loader>();
        Text loading = Get<Text>(loader, "loadingText");
        loader.Load(1);
        // Object's == override makes a destroyed Loader equal null, so the loop ends once the
        // scene swap destroys it. For a load started through LoadSceneAsync, Host raises progress
        // to 0.3, 0.6 and 0.9 on three frames and swaps scenes on the fourth.
        while (loader != null)
        {
            Console.WriteLine($"Loading {loading.text}");
            Host.Frame(FrameTime);
        }

        // Singleton looks its instance up again whenever the cached one compares equal to null, so
        // this finds the GameManager built in scene 1.
        GameManager game = GameManager.Instance;
        // The order is relied on below: panels[2] is the completed panel, which ends the end-zone
        // wait and decides the exit code.
        GameObject[] panels = new[] { "gamePlayPanel", "levelPausedPanel", "levelCompletedPanel", "levelFailedPanel" }
            .Select(field => Get<GameObject>(game, field)).ToArray();
        RCC_Settings settings = Get<RCC_Settings>(game, "_Settings");
        Text hits = Get<Text>(game, "carHitText");
        // Cash at level start, the baseline that the saved cash must exceed for a zero exit code.
        int cash = SaveManager.Instance.state.cash;
        Console.WriteLine($"Level started: {Shown(panels)}; steering wheel {settings.useSteeringWheelForSteering}, " +
                          $"accelerometer {settings.useAccelerometerForSteering}; hits {hits.text}; cash {cash}");

        // The prefab from BuildCar is an asset and is left out of Host.Live, so this finds a copy
        // placed in the scene.
        GameObject car = GameObject.FindGameObjectWithTag("Player");
        // Child 0 is the Arrow that BuildCar adds. Host.Clone copies children in order, so the
        // placed copy keeps it first.
        ArrowManager arrow = car.transform.GetChild(0).GetComponent<ArrowManager>();
        Image fill = GameObject.FindGameObjectWithTag("FillBarImage").GetComponent<Image>();
        Transform path = Object.FindObjectOfType<WayPointManager>().transform;
        for (int i = 0; i < path.childCount; i++)
        {
            DriveTo(car, path.GetChild(i).position);
            Console.WriteLine($"At waypoint {i} {car.transform.position}: arrow heading {arrow.transform.rotation.eulerAngles.y:0}, " +
                              $"current waypoint {Get<int>(arrow, "currentPoint")}; hits {hits.text}");
            if (i == 0)
            {
                // Done only once, after the first waypoint, to show the panels and the time scale
                // that pausing and resuming each leave.
                game.LevelPaused();
                Console.WriteLine($"Paused: {Shown(panels)}; time scale {Time.timeScale}");
                game.Resume();
                Console.WriteLine($"Resumed: {Shown(panels)}; time scale {Time.timeScale}");
            }
        }

        DriveTo(car, Object.FindObjectOfType<EndPoint>().transform.position);
        // Allows up to 200 frames, 20 seconds at FrameTime, for the completed panel to show, and
        // stops early once it does.
        for (int frame = 0; frame < 200 && !panels[2].activeSelf; frame++)
        {
            Host.Frame(FrameTime);
        }

        // Read back from PlayerPrefs rather than from SaveManager, so the check passes only if the
        // cash was written to the save string.
        int saved = PlayerPrefs.GetString("save").Deserialize<SaveState>().cash;
        Console.WriteLine($"In the end zone: fill {fill.fillAmount:0.00}; {Shown(panels)}; cash {cash} -> {saved} saved");
        return panels[2].activeSelf && saved > cash ? 0 : 1;
    }

    /// <summary>
    /// The build settings: the menu is scene 0, the game scene 1.
    /// </summary>
    public static void Register()
    {
        // Host.Load runs each builder after destroying the previous scene's objects. Awake and
        // OnEnable reach the new objects only after the builder returns.
        Host.AddScene(0, BuildMenu);
        Host.AddScene(1, BuildGame);
    }

    /// <summary>
    /// Host wakes objects in creation order, so SaveManager gets Awake before the sound, menu and
    /// loader scripts.
    /// </summary>
    public static void BuildMenu()
    {
        new GameObject("SaveManager").AddComponent<SaveManager>();
        GameObject sounds = new GameObject("SoundsManager");
        Set(sounds.AddComponent<SoundsManager>(), "audioSource", sounds.AddComponent<AudioSource>());
        MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        menu.homePanel = new GameObject("Home");
        menu.settingsPanel = new GameObject("Settings");
        // The slider and the three controller buttons sit under the settings panel. Home and
        // Settings are top-level objects, whose activeSelf Shown reports.
        menu.volumeSlider = Ui<Slider>("Volume", menu.settingsPanel);
        menu.SteeringButton = Outlined("Steering", menu.settingsPanel);
        menu.ArrowButton = Outlined("Arrows", menu.settingsPanel);
        menu.GyroButton = Outlined("Gyro", menu.settingsPanel);
        Loader loader = new GameObject("Loader").AddComponent<Loader>();
        GameObject panel = new GameObject("Loading");
        Set(loader, "loaderPanel", panel.transform);
        Set(loader, "fillbar", Ui<Image>("Bar", panel));
        Set(loader, "loadingText", Ui<Text>("Text", panel));
    }

    /// <summary>
    /// GameManager is created first, so it is the first behaviour Host wakes in scene 1.
    /// </summary>
    public static void BuildGame()
    {
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        GameObject gamePlay = new GameObject("GamePlay");
        Set(game, "gamePlayPanel", gamePlay);
        Set(game, "levelPausedPanel", new GameObject("Paused"));
        Set(game, "levelCompletedPanel", new GameObject("Completed"));
        Set(game, "levelFailedPanel", new GameObject("Failed"));
        Set(game, "carHitText", Ui<Text>("Hits", gamePlay));
        Set(game, "_Settings", ScriptableObject.CreateInstance<RCC_Settings>());
        CarList carList = ScriptableObject.CreateInstance<CarList>();
        carList.cars.Add(new Car { carGameObject = BuildCar() });
        Set(game, "carList", carList);
        game.levelManager.levelsObject = ScriptableObject.CreateInstance<LevelsScriptableObject>();
        game.levelManager.levelsObject.levels.Add(BuildLevel("Level 1", Vector3.zero, 1f));
        // Level 2 starts at x = 100 with side -1, so its path turns toward negative x.
        game.levelManager.levelsObject.levels.Add(BuildLevel("Level 2", new Vector3(100f, 0f, 0f), -1f));
        // The tag lets Main find this image through FindGameObjectWithTag.
        Ui<Image>("EndBar", gamePlay).gameObject.tag = "FillBarImage";
    }

    /// <summary>
    /// Only fields declared on the target's own type are found, since GetField with these flags
    /// skips private fields of base classes. An unknown name leaves info null and throws. A string
    /// going into an enum field is parsed first; for example, "YAxis" becomes that member of the
    /// field's enum.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        info.SetValue(target, value is string name && info.FieldType.IsEnum ? Enum.Parse(info.FieldType, name) : value);
    }

    /// <summary>
    /// Unboxing needs the exact type, so Get&lt;int&gt; throws InvalidCastException on a field of
    /// any other type.
    /// </summary>
    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// The car prefab, with a guide arrow above it that turns about the Y axis.
    /// </summary>
    private static GameObject BuildCar()
    {
        GameObject car = Host.Prefab("Car");
        car.tag = "Player";
        car.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
        car.AddComponent<PlayerTrigger>();
        car.AddComponent<RCC_CarControllerV3>();
        // The arrow floats 2 units above the car. Set parses "YAxis" into the enum type of
        // rotationAxis.
        Set(Child("Arrow", car, new Vector3(0f, 2f, 0f)).AddComponent<ArrowManager>(), "rotationAxis", "YAxis");
        return car;
    }

    /// <summary>
    /// A level prefab: a path that turns to one side, an obstacle on its first stretch and the end zone
    /// at its last waypoint.
    /// </summary>
    private static Levels BuildLevel(string name, Vector3 origin, float side)
    {
        GameObject level = Host.Prefab(name);
        level.transform.position = origin;
        WayPointManager path = Child("WayPoints", level, origin).AddComponent<WayPointManager>();
        // With side 1 the points are (0,0,20), (20,0,40) and (20,0,70) from the origin; side -1
        // mirrors their x.
        foreach (Vector3 point in new[] { new Vector3(0f, 0f, 20f), new Vector3(20f * side, 0f, 40f), new Vector3(20f * side, 0f, 70f) })
        {
            path.AddWayPoints();
            path.WayPoints()[^1].position = origin + point;
        }

        path.PathRenderer();
        // Car box 2x1x4 against this 1x1x1 trigger: they overlap while |dx| < 1.5 and |dz| < 2.5.
        // A car driving along x = 0 therefore touches it at z = 8 through 12, which gives one
        // OnTriggerEnter followed by OnTriggerStay.
        BoxCollider obstacle = Child("Obstacle", level, origin + new Vector3(0f, 0f, 10f)).AddComponent<BoxCollider>();
        obstacle.isTrigger = true;
        obstacle.gameObject.tag = "Obstacle";
        // The car box overlaps this zone while |dx| < 4 and |dz| < 5 from the last waypoint.
        BoxCollider end = Child("EndPoint", level, origin + new Vector3(20f * side, 0f, 70f)).AddComponent<BoxCollider>();
        end.isTrigger = true;
        end.size = new Vector3(6f, 2f, 6f);
        end.gameObject.AddComponent<EndPoint>();
        return new Levels { levelPrefab = level, playerSpawnPosition = Child("Spawn", level, origin) };
    }

    /// <summary>
    /// The parent is set before the position, so the position given is taken as a world position
    /// and stored as local.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.position = position;
        return child;
    }

    private static T Ui<T>(string name, GameObject panel) where T : Component
    {
        return Child(name, panel, Vector3.zero).AddComponent<T>();
    }

    private static Button Outlined(string name, GameObject panel)
    {
        Button button = Ui<Button>(name, panel);
        button.gameObject.AddComponent<Outline>();
        return button;
    }

    /// <summary>
    /// Drives the car to the target a unit a frame, as the car controller would.
    /// </summary>
    private static void DriveTo(GameObject car, Vector3 target)
    {
        // The car moves one unit a frame and snaps onto the target once it is within 1, so it
        // never overshoots. For example, 20 units takes 20 frames. Because the loop runs only
        // while left > 0, LookRotation never gets a zero vector.
        for (float left = Vector3.Distance(car.transform.position, target); left > 0f; left = Vector3.Distance(car.transform.position, target))
        {
            Vector3 position = car.transform.position;
            car.transform.rotation = Quaternion.LookRotation(target - position);
            car.transform.position = left <= 1f ? target : position + (target - position) * (1f / left);
            Host.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Lists the names of the active panels; with none active, only " shown" is returned.
    /// </summary>
    private static string Shown(params GameObject[] panels)
    {
        return string.Join(", ", panels.Where(p => p.activeSelf).Select(p => p.name)) + " shown";
    }
}
