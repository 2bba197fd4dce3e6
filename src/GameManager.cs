/*
 * Runs a play session. Start restores normal time, applies the saved controller choice to the RCC
 * settings, spawns a random level with the saved car at that level's spawn point, shows only the
 * gameplay panel and fills in the hit counter. The pause, complete, fail and resume methods each
 * show one of the four panels and hide the rest. Only pause and resume change the time scale, and
 * only completion pays the cash reward and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
    [Header("UI")] [SerializeField] private GameObject gamePlayPanel;
    [SerializeField] private GameObject levelPausedPanel, levelCompletedPanel, levelFailedPanel;
    [SerializeField] private Text carHitText;

    [SerializeField] private RCC_Settings _Settings;

    [SerializeField] CarList carList;

    [Header("Level Complete Rewards")] [SerializeField]
    private int rewardCash = 10000;

    private int currentLevel;
    public LevelManager levelManager = new LevelManager();

    public ShowAds showAds;

    private void Start()
    {
        //reset time on start
        Time.timeScale = 1;
        PlayerControllerSettings();
        SpawnPlayerAndLevel();
        gamePlayPanel.SetActive(true);
        levelPausedPanel.SetActive(false);
        levelCompletedPanel.SetActive(false);
        levelFailedPanel.SetActive(false);
        PlayerTrigger playerTrigger = FindObjectOfType<PlayerTrigger>();
        SetCarHitText(playerTrigger.TotalCollision(), playerTrigger.CollisionDetected());
    }

    /// <summary>
    /// Shows hits over total, so 2 hits out of 7 reads "2 / 7"; callers pass total first.
    /// </summary>
    public void SetCarHitText(int total, int hits)
    {
        carHitText.text = hits + " / " + total;
    }

    /// <summary>
    /// These IDs match MenuManager's buttons: 0 uses the steering wheel, 1 uses neither the wheel
    /// nor tilt, and 2 uses the accelerometer; any other ID leaves the settings as they were.
    /// </summary>
    void PlayerControllerSettings()
    {
        switch (SaveManager.Instance.state.controllerID)
        {
            case 0:
                _Settings.useSteeringWheelForSteering = true;
                _Settings.useAccelerometerForSteering = false;
                break;
            case 1:
                _Settings.useSteeringWheelForSteering = false;
                _Settings.useAccelerometerForSteering = false;
                break;
            case 2:
                _Settings.useAccelerometerForSteering = true;
                _Settings.useSteeringWheelForSteering = false;
                break;
        }
    }

    void SpawnPlayerAndLevel()
    {
        // The int overload of Random.Range excludes the upper bound, so with 3 levels it picks 0,
        // 1 or 2; the level list must not be empty.
        currentLevel = Random.Range(0, levelManager.levelsObject.levels.Count);
        //save manager get active car
        int activeCar = SaveManager.Instance.state.activeCar;
        levelManager.SpawnLevel(currentLevel);
        GameObject playerSpawnPosition = levelManager.levelsObject.levels[currentLevel].playerSpawnPosition;
        // The car takes both the position and the rotation of the level's spawn object.
        Instantiate(carList.cars[activeCar].carGameObject, playerSpawnPosition.transform.position,
            playerSpawnPosition.transform.rotation);
    }

    public void LevelPaused()
    {
        Time.timeScale = 0f;
        levelPausedPanel.SetActive(true);
        gamePlayPanel.SetActive(false);
        levelCompletedPanel.SetActive(false);
        levelFailedPanel.SetActive(false);
    }

    public void LevelCompleted()
    {
        levelCompletedPanel.SetActive(true);
        gamePlayPanel.SetActive(false);
        levelPausedPanel.SetActive(false);
        levelFailedPanel.SetActive(false);
        // Each call adds the reward again and saves, so with the default reward 5000 cash becomes
        // 15000.
        SaveManager.Instance.state.cash += rewardCash;
        SaveManager.Instance.Save();
    }

    public void LevelFailed()
    {
        levelFailedPanel.SetActive(true);
        gamePlayPanel.SetActive(false);
        levelPausedPanel.SetActive(false);
        levelCompletedPanel.SetActive(false);
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        gamePlayPanel.SetActive(true);
        levelPausedPanel.SetActive(false);
        levelCompletedPanel.SetActive(false);
        levelFailedPanel.SetActive(false);
    }
}
