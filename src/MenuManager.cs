/*
 * Sets up the main menu. On Awake it restores normal time, shows the home panel, hides settings,
 * and applies the saved volume and controller choice. Settings and Back swap those two panels. The
 * volume buttons step the slider by 0.1, the controller buttons store the chosen ID, and both
 * write through SaveManager at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public GameObject menuPanel, homePanel, settingsPanel;

    [Header("Settings")]
    public Slider volumeSlider;
    [Space] 
     public Button SteeringButton,ArrowButton,GyroButton;


    private void Awake()
    {
        //reset the time back to 1 because i call pauses
        Time.timeScale = 1;
        //Make sure theres only one instance of the menu panel present
        if (menuPanel != null && !menuPanel.activeInHierarchy)
        {
            Instantiate(menuPanel);
        }

        if (homePanel != null)
        {
            homePanel.SetActive(true);
        }

        if (settingsPanel != null)
        {
            settingsPanel.SetActive(false);
        }

        // SetVolume also saves, so opening the menu rewrites the save with the value just read.
        SetVolume(SaveManager.Instance.state.volume);
        SetControllerSprite(SaveManager.Instance.state.controllerID);
    }

    public void Settings()
    {
        settingsPanel.SetActive(true);
        homePanel.SetActive(false);
    }

    public void Back()
    {
        homePanel.SetActive(true);
        settingsPanel.SetActive(false);
    }

    /// <summary>
    /// The outline marks the selected controller; IDs 0 to 2 are the ones GameManager maps to
    /// steering settings, and any other ID leaves the outlines unchanged.
    /// </summary>
    void SetControllerSprite(int index)
    {
        switch (index)
        {
            case 0:
                SteeringButton.GetComponent<Outline>().enabled = true;
                ArrowButton.GetComponent<Outline>().enabled = false;
                GyroButton.GetComponent<Outline>().enabled = false;
                break;
            case 1:
                SteeringButton.GetComponent<Outline>().enabled = false;
                ArrowButton.GetComponent<Outline>().enabled = true;
                GyroButton.GetComponent<Outline>().enabled = false;
                break;
            case 2:
                SteeringButton.GetComponent<Outline>().enabled = false;
                ArrowButton.GetComponent<Outline>().enabled = false;
                GyroButton.GetComponent<Outline>().enabled = true;
                break;
        }
    }

    public void SetController(int controllerID)
    {
        //set controller
        SaveManager.Instance.state.controllerID = controllerID;
        SaveManager.Instance.Save();
        SetControllerSprite(controllerID);
    }


    public void VolumeUp()
    {
        // The test runs before the step, so a value of 0.95 is still raised by 0.1.
        if (volumeSlider.value < 1f)
        {
            volumeSlider.value += 0.1f;
        }

        SetVolume(volumeSlider.value);
    }

    public void VolumeDown()
    {
        if (volumeSlider.value > 0f)
        {
            volumeSlider.value -= 0.1f;
        }

        SetVolume(volumeSlider.value);
    }

    /// <summary>
    /// Updates the slider, the music source and the saved state; SoundsManager.SetBgSound saves as
    /// well.
    /// </summary>
    void SetVolume(float value)
    {
        volumeSlider.value = value;
        SoundsManager.Instance.SetBgSound(value);
        SaveManager.Instance.state.volume = value;
        SaveManager.Instance.Save();
    }
}
