/*
 * Owns the background music source, sets its volume from the save on Awake and saves each later
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundsManager : Singleton<SoundsManager>
{
    [SerializeField] private AudioSource audioSource;

    private void Awake()
    {
        // Falls back to an AudioSource on the same object.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        audioSource.volume = SaveManager.Instance.state.volume;
    }

    public void SetBgSound(float value)
    {
        audioSource.volume = value;
        SaveManager.Instance.state.volume = value;
        SaveManager.Instance.Save();
    }
}
