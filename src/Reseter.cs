using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "Reset", menuName = "Create Reset Object")]
public class Reseter : ScriptableObject
{
    /// <summary>
    /// Wipes every PlayerPrefs key, then Load writes a new default save because the key is gone.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        //make sure the save file is created again
        SaveManager.Instance.Load();
    }
}
