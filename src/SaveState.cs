/// <summary>
/// Player progress and settings, stored as XML in PlayerPrefs by SaveManager; new saves start with
/// these defaults.
/// </summary>
public class SaveState
{
    public int cash = 5000;
    public float volume = 0.5f;
    public int unlockedCar;
    public int activeCar;
    public int currentLevel;
    public int completedLevel;
    public int controllerID;
    
}
