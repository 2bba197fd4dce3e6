/*
 * Holds the player's SaveState and stores it as XML under the PlayerPrefs key "save", loading it
 * or creating a new one on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveManager : Singleton<SaveManager>
{
    public SaveState state;

    private void Awake()
    {
        Load();
    }

    public void Save()
    {
        PlayerPrefs.SetString("save", state.Serialize());
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("save"))
        {
            state = PlayerPrefs.GetString("save").Deserialize<SaveState>();
        }
        else
        {
            Debug.Log("No save file found, creating new one");
            state = new SaveState();
            Save();
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key but leaves the in-memory state as it is until Load runs.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
    }

    public bool IsCarPurchasable(int cost)
    {
        if (state.cash >= cost)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsCarOwned(int index)
    {
        // Each car is one bit of unlockedCar, so index 3 tests the bit worth 8; C# masks the shift
        // count to five bits, so index 32 tests bit 0 again.
        return (state.unlockedCar & (1 << index)) != 0;
    }

    /// <summary>
    /// Changes memory only; Save must be called to persist the change.
    /// </summary>
    public void UnlockCar(int index)
    {
        state.unlockedCar |= (1 << index);
    }
}
