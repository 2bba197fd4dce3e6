/*
 * Drives the game's menu and level scenes frame by frame and checks what the player sees and what
 * is saved. The constructor calls Program.Register and deletes all prefs, so no save carries over
 * from an earlier test; the assembly attribute in SaveTests stops tests running in parallel over
 * that shared store. Menu loads scene 0 and returns its MenuManager, while Level loads scene 1,
 * steps one frame through Host.Frame and only then reads GameManager.Instance. Run steps more
 * frames of the same size, and Panels reports the four GameManager panels in a fixed order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs 4 to 14, through the scenes that example/ builds.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every Host.Frame call here passes this step, so a frame count times 0.1 gives the seconds a
    /// test waits, e.g. Run(35) is 3.5 seconds.
    /// </summary>
    private const float FrameTime = 0.1f;

    public GameTests()
    {
        Program.Register();
        PlayerPrefs.DeleteAll();
    }

    private static GameObject Car => GameObject.FindGameObjectWithTag("Player");

    /// <summary>
    /// Reads the save back from prefs on each use, so asserts see what was written to the store.
    /// </summary>
    private static SaveState Saved => PlayerPrefs.GetString("save").Deserialize<SaveState>();

    private static MenuManager Menu()
    {
        SceneManager.LoadScene(0);
        return Object.FindObjectOfType<MenuManager>();
    }

    private static GameManager Level()
    {
        SceneManager.LoadScene(1);
        // One frame runs before Instance is read; tests that must change something before the
        // level's first frame load scene 1 themselves instead.
        Host.Frame(FrameTime);
        return GameManager.Instance;
    }

    private static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Which of gameplay, paused, completed and failed are shown.
    /// </summary>
    private static bool[] Panels(GameManager game)
    {
        // Index 0 is gameplay, 1 paused, 2 completed and 3 failed, which the Panels(game)[2] and
        // [3] checks rely on.
        return new[] { "gamePlayPanel", "levelPausedPanel", "levelCompletedPanel", "levelFailedPanel" }
            .Select(field => Program.Get<GameObject>(game, field).activeSelf).ToArray();
    }

    [Fact]
    public void MenuStartsOnHomeAndSettingsAndBackSwapThePanels()
    {
        MenuManager menu = Menu();
        Assert.True(menu.homePanel.activeSelf && !menu.settingsPanel.activeSelf);
        menu.Settings();
        Assert.True(!menu.homePanel.activeSelf && menu.settingsPanel.activeSelf);
        menu.Back();
        Assert.True(menu.homePanel.activeSelf && !menu.settingsPanel.activeSelf);
    }

    [Fact]
    public void SavedVolumeIsAppliedAndEachStepReachesMusicAndSave()
    {
        // The save is written before the menu loads, so slider and music must take 0.3 from it.
        PlayerPrefs.SetString("save", new SaveState { volume = 0.3f }.Serialize());
        MenuManager menu = Menu();
        AudioSource music = Object.FindObjectOfType<AudioSource>();
        Assert.Equal(0.3f, menu.volumeSlider.value);
        Assert.Equal(0.3f, music.volume);
        // One step up turns 0.3 into 0.4, so a step is 0.1; the checks allow 4 decimal places
        // because float sums such as 0.3 + 0.1 are not exact.
        menu.VolumeUp();
        Assert.Equal(0.4f, music.volume, 4);
        Assert.Equal(0.4f, Saved.volume, 4);
        // Two steps down from 0.4 give 0.2, and the slider follows as well as the music.
        menu.VolumeDown();
        menu.VolumeDown();
        Assert.Equal(0.2f, menu.volumeSlider.value, 4);
        Assert.Equal(0.2f, Saved.volume, 4);
    }

    [Fact]
    public void VolumeStepsStopAtOneAndZero()
    {
        MenuManager menu = Menu();
        // A fresh save holds 0.5 volume, so eight steps of 0.1 would reach 1.3 without a cap; the
        // exact 1 shows the steps stop at one.
        for (int i = 0; i < 8; i++)
        {
            menu.VolumeUp();
        }

        Assert.Equal(1f, Saved.volume);
        // Twelve steps down from 1 would reach -0.2, so the exact 0 in both save and music shows
        // the floor.
        for (int i = 0; i < 12; i++)
        {
            menu.VolumeDown();
        }

        Assert.Equal(0f, Saved.volume);
        Assert.Equal(0f, Object.FindObjectOfType<AudioSource>().volume);
    }

    [Fact]
    public void ChosenControllerIsSavedOutlinedAndAppliedAtLevelStart()
    {
        MenuManager menu = Menu();
        menu.SetController(1);
        Assert.Equal(1, Saved.controllerID);
        // Only the Arrow button's Outline is enabled, in the order steering, arrow, gyro.
        Assert.Equal(new[] { false, true, false }, new[] { menu.SteeringButton, menu.ArrowButton, menu.GyroButton }.Select(b => b.GetComponent<Outline>().enabled));
        RCC_Settings settings = Program.Get<RCC_Settings>(Level(), "_Settings");
        // Controller 1 leaves both the steering wheel and the accelerometer flag off at level
        // start.
        Assert.False(settings.useSteeringWheelForSteering || settings.useAccelerometerForSteering);
    }

    [Theory]
    [InlineData(0, true, false)]
    [InlineData(2, false, true)]
    public void EachControllerIdSetsItsSteeringFlags(int id, bool wheel, bool accelerometer)
    {
        // The id is saved before Level loads: 0 must set only the steering wheel flag and 2 only
        // the accelerometer flag.
        PlayerPrefs.SetString("save", new SaveState { controllerID = id }.Serialize());
        RCC_Settings settings = Program.Get<RCC_Settings>(Level(), "_Settings");
        Assert.Equal(wheel, settings.useSteeringWheelForSteering);
        Assert.Equal(accelerometer, settings.useAccelerometerForSteering);
    }

    [Fact]
    public void LoaderShowsProgressAndTheNewSceneReplacesTheMenu()
    {
        Menu();
        Loader loader = Object.FindObjectOfType<Loader>();
        Image bar = Program.Get<Image>(loader, "fillbar");
        Text text = Program.Get<Text>(loader, "loadingText");
        loader.Load(1);
        // The loader panel must show at once, before any frame is stepped.
        Assert.True(Program.Get<Transform>(loader, "loaderPanel").gameObject.activeSelf);
        float last = -1f;
        // Runs until loader == null holds after a frame; each pass needs the fill to rise
        // strictly, fewer than 10 frames in all, and the text to be the fill times 100 with a
        // percent sign, e.g. 0.5 shows "50%".
        for (int frame = 0; loader != null; frame++)
        {
            Assert.True(frame < 10 && bar.fillAmount > last);
            Assert.Equal(bar.fillAmount * 100f + "%", text.text);
            last = bar.fillAmount;
            Host.Frame(FrameTime);
        }

        // The last fill seen while the Loader was still there must be exactly 1.
        Assert.Equal(1f, last);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        Assert.Null(Object.FindObjectOfType<MenuManager>());
    }

    [Fact]
    public void LevelStartSpawnsALevelAndTheCarAtItsSpawnPointWithGameplayShown()
    {
        GameManager game = Level();
        // currentLevel indexes the level list, so prefab and spawn point come from the same Levels
        // entry.
        Levels level = game.levelManager.levelsObject.levels[Program.Get<int>(game, "currentLevel")];
        // The waypoint path's parent sits where the level prefab is, showing that prefab was
        // spawned.
        Assert.Equal(level.levelPrefab.transform.position, Object.FindObjectOfType<WayPointManager>().transform.parent.position);
        Assert.Equal(level.playerSpawnPosition.transform.position, Car.transform.position);
        Assert.Equal(new[] { true, false, false, false }, Panels(game));
        Assert.Equal("0 / 3", Program.Get<Text>(game, "carHitText").text);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRunsItAgain()
    {
        GameManager game = Level();
        // Pausing sets Time.timeScale to 0 and shows only the paused panel; Resume sets it back to
        // 1.
        game.LevelPaused();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { false, true, false, false }, Panels(game));
        game.Resume();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { true, false, false, false }, Panels(game));
    }

    [Fact]
    public void WaitingInTheEndZoneFillsTheBarAndPaysTheRewardOnce()
    {
        GameManager game = Level();
        Image bar = GameObject.FindGameObjectWithTag("FillBarImage").GetComponent<Image>();
        Car.transform.position = Object.FindObjectOfType<EndPoint>().transform.position;
        // After 3.5 seconds in the zone the bar is only partly filled, between 0.05 and 0.2, and
        // the level is not yet complete.
        Run(35);
        Assert.InRange(bar.fillAmount, 0.05f, 0.2f);
        Assert.False(Panels(game)[2]);
        // At 8.5 seconds only the completed panel shows.
        Run(50);
        Assert.Equal(new[] { false, false, true, false }, Panels(game));
        // A fresh save starts at 5000 cash, so 15000 five seconds later means the 10000 reward was
        // added a single time.
        Run(50);
        Assert.Equal(15000, Saved.cash);
    }

    [Fact]
    public void LeavingTheEndZoneFirstResetsTheTimersAndTheBar()
    {
        GameManager game = Level();
        Image bar = GameObject.FindGameObjectWithTag("FillBarImage").GetComponent<Image>();
        Vector3 end = Object.FindObjectOfType<EndPoint>().transform.position;
        Car.transform.position = end;
        Run(40);
        // After 4 seconds inside, the car is moved 20 units back along z for one frame.
        Car.transform.position = end - new Vector3(0f, 0f, 20f);
        Run(1);
        Assert.Equal(0f, bar.fillAmount);
        Car.transform.position = end;
        // Three seconds back inside still leaves the bar at 0, so the wait before filling
        // restarted instead of keeping the first 4 seconds, which would already have filled it.
        Run(30);
        Assert.Equal(0f, bar.fillAmount);
        // Nine seconds after coming back the level completes.
        Run(60);
        Assert.True(Panels(game)[2]);
    }

    [Fact]
    public void EachObstacleHitCountsAndReachingTheTotalFailsTheLevel()
    {
        GameManager game = Level();
        Text hits = Program.Get<Text>(game, "carHitText");
        Vector3 obstacle = GameObject.FindGameObjectWithTag("Obstacle").transform.position;
        // Each round holds the car on the obstacle for two frames, then 8 units away for one, so
        // each round counts as one separate hit: 1 / 3, 2 / 3, 3 / 3.
        for (int hit = 1; hit <= 3; hit++)
        {
            Assert.False(Panels(game)[3]);
            Car.transform.position = obstacle;
            Run(2);
            Car.transform.position = obstacle - new Vector3(0f, 0f, 8f);
            Run(1);
            Assert.Equal(hit + " / 3", hits.text);
        }

        // The third hit reaches the limit and shows only the failed panel.
        Assert.Equal(new[] { false, false, false, true }, Panels(game));
    }

    [Fact]
    public void ArrowTurnsToTheNextWaypointMovesOnWithinDistanceAndStaysOnTheLast()
    {
        Level();
        ArrowManager arrow = Object.FindObjectOfType<ArrowManager>();
        Transform path = Object.FindObjectOfType<WayPointManager>().transform;
        // Four seconds on waypoint 0 should move the arrow's target to index 1.
        Car.transform.position = path.GetChild(0).position;
        Run(40);
        Assert.Equal(1, Program.Get<int>(arrow, "currentPoint"));
        // The arrow's forward must lie flat and point along the direction to waypoint 1, compared
        // as the ratio of x to z to 3 decimal places.
        Vector3 forward = arrow.transform.rotation * new Vector3(0f, 0f, 1f);
        Vector3 toNext = path.GetChild(1).position - arrow.transform.position;
        Assert.Equal(0f, forward.y, 3);
        Assert.Equal(toNext.x / toNext.z, forward.x / forward.z, 3);

        // Visiting waypoints 1 and 2 for one second each leaves the index at 2 rather than
        // stepping past it.
        Car.transform.position = path.GetChild(1).position;
        Run(10);
        Car.transform.position = path.GetChild(2).position;
        Run(10);
        Assert.Equal(2, Program.Get<int>(arrow, "currentPoint"));
    }

    [Fact]
    public void ArrowOnTheXAxisOnlyPitches()
    {
        // No frame runs yet, so rotationAxis can be set on the first car entry's child
        // ArrowManager before the level starts.
        SceneManager.LoadScene(1);
        CarList cars = Program.Get<CarList>(Object.FindObjectOfType<GameManager>(), "carList");
        Program.Set(cars.cars[0].carGameObject.transform.GetChild(0).GetComponent<ArrowManager>(), "rotationAxis", "XAxis");
        Host.Frame(FrameTime);
        Car.transform.position = Object.FindObjectOfType<WayPointManager>().transform.GetChild(0).position;
        Run(40);
        Vector3 forward = Object.FindObjectOfType<ArrowManager>().transform.rotation * new Vector3(0f, 0f, 1f);
        // With XAxis the forward has no x part and tips downward, y below -0.01.
        Assert.Equal(0f, forward.x, 3);
        Assert.True(forward.y < -0.01f);
    }

    [Fact]
    public void AddedWaypointSitsAtTheManagerAndRedrawsThePathAndRemoveTakesTheLastOff()
    {
        Level();
        WayPointManager manager = Object.FindObjectOfType<WayPointManager>();
        // Moving the manager to (5, 0, 5) makes the added waypoint's position show where it was
        // placed.
        manager.transform.position = new Vector3(5f, 0f, 5f);
        int count = manager.WayPoints().Count;
        manager.AddWayPoints();
        Transform added = manager.WayPoints()[count];
        Assert.Same(manager.transform, added.parent);
        Assert.Equal(manager.transform.position, added.position);
        Assert.False(manager.IsArrayEmpty());
        Assert.Same(manager.WayPoints()[0], manager.CurrentPoint());
        LineRenderer line = manager.GetComponent<LineRenderer>();
        // The LineRenderer must list every waypoint position in order.
        Assert.Equal(manager.WayPoints().Select(w => w.position), Enumerable.Range(0, line.positionCount).Select(line.GetPosition));

        // The recorded gizmo lists are cleared so only this OnDrawGizmos call counts.
        Gizmos.drawnLines.Clear();
        Gizmos.drawnSpheres.Clear();
        manager.gameObject.SendMessage("OnDrawGizmos");
        // One line per waypoint, the first joining the last waypoint back to the first, and a
        // sphere of radius 0.3 on each.
        Assert.Equal(count + 1, Gizmos.drawnLines.Count);
        Assert.Equal((added.position, manager.WayPoints()[0].position), Gizmos.drawnLines[0]);
        Assert.Equal(manager.WayPoints().Select(w => (w.position, 0.3f)), Gizmos.drawnSpheres);

        // Removing the last waypoint takes it out of the list and the hierarchy, after which its
        // Transform compares equal to null.
        manager.RemoveWayPoint();
        Assert.Equal(count, manager.WayPoints().Count);
        Assert.Equal(count, manager.transform.childCount);
        Assert.True(added == null);

        WayPointManager path = new GameObject("Path").AddComponent<WayPointManager>();
        for (int i = 0; i < 3; i++)
        {
            path.AddWayPoints();
        }

        Transform first = path.WayPoints()[0];
        // Removing index 0 of three destroys that waypoint and leaves two line positions.
        path.RemoveWayPointAtIndex(0);
        Assert.True(first == null);
        Assert.Equal(2, path.GetComponent<LineRenderer>().positionCount);
        // Taking the last off leaves one waypoint, the path's only child.
        path.RemoveWayPoint();
        Assert.Equal(path.WayPoints(), new[] { path.transform.GetChild(0) });
    }

    [Fact]
    public void SpawnLevelSpawnsThatLevelsPrefab()
    {
        SceneManager.LoadScene(1);
        LevelManager levels = Object.FindObjectOfType<GameManager>().levelManager;
        // Called straight after loading with no frame stepped; level 1's prefab must be where the
        // path's parent is.
        levels.SpawnLevel(1);
        Assert.Equal(levels.levelsObject.levels[1].levelPrefab.transform.position, Object.FindObjectOfType<WayPointManager>().transform.parent.position);
    }
}
