/*
 * Checks how SaveManager and Reseter keep, reload and wipe the save in PlayerPrefs, and the cash
 * and car-ownership rules. The constructor deletes all prefs so each test starts with no save, and
 * NewRun adds a SaveManager to a new GameObject to stand for a fresh launch. The assembly
 * attribute turns off parallel runs for every test class, since all of them share one prefs store.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Jobs 1 to 3: keep progress, reset progress, car purchase rules.
/// </summary>
public class SaveTests
{
    public SaveTests()
    {
        PlayerPrefs.DeleteAll();
    }

    private static SaveManager NewRun()
    {
        return new GameObject("SaveManager").AddComponent<SaveManager>();
    }

    [Fact]
    public void FirstRunWritesDefaultSaveAndSavedStateComesBackNextRun()
    {
        // With no save yet, adding a SaveManager writes a default save of 5000 cash and 0.5
        // volume.
        SaveManager first = NewRun();
        Assert.True(PlayerPrefs.HasKey("save"));
        Assert.Equal(5000, first.state.cash);
        Assert.Equal(0.5f, first.state.volume);

        first.state.cash = 1234;
        first.state.controllerID = 2;
        first.Save();
        // Nulling state before Load shows the values come back from the stored string.
        first.state = null;
        first.Load();
        Assert.Equal(1234, first.state.cash);

        SaveManager next = NewRun();
        Assert.Equal(1234, next.state.cash);
        Assert.Equal(2, next.state.controllerID);
    }

    [Fact]
    public void LoadRejectsBrokenSaveAndDocumentTypes()
    {
        SaveManager saveManager = NewRun();
        // A cut-off document and one with a DOCTYPE declaration must each make Load throw
        // InvalidOperationException instead of loading.
        PlayerPrefs.SetString("save", "<SaveState><cash>1");
        Assert.Throws<InvalidOperationException>(() => saveManager.Load());

        PlayerPrefs.SetString("save", "<!DOCTYPE SaveState [<!ENTITY e \"9\">]><SaveState><cash>&e;</cash></SaveState>");
        Assert.Throws<InvalidOperationException>(() => saveManager.Load());
    }

    [Fact]
    public void ReseterWipesPrefsAndWritesFreshSaveWhileSaveManagerResetOnlyWipes()
    {
        SaveManager.Instance.state.cash = 1;
        SaveManager.Instance.Save();
        PlayerPrefs.SetString("other", "kept?");

        // Reseter clears every key, even unrelated ones, then leaves a fresh save at 5000 cash,
        // while SaveManager.Reset only deletes the save.
        ScriptableObject.CreateInstance<Reseter>().Reset();
        Assert.False(PlayerPrefs.HasKey("other"));
        Assert.True(PlayerPrefs.HasKey("save"));
        Assert.Equal(5000, SaveManager.Instance.state.cash);

        SaveManager.Instance.Reset();
        Assert.False(PlayerPrefs.HasKey("save"));
    }

    [Fact]
    public void CarIsPurchasableOnlyWhenCashCoversCostAndOnlyUnlockedCarsAreOwned()
    {
        SaveManager saveManager = NewRun();
        // A cost equal to the 5000 cash is allowed and one more is not, so cash must be at least
        // the cost.
        Assert.True(saveManager.IsCarPurchasable(5000));
        Assert.False(saveManager.IsCarPurchasable(5001));

        // Unlocking out of order, 3 then 0, owns just those ids; 2 between them and 4 after stay
        // unowned.
        saveManager.UnlockCar(3);
        saveManager.UnlockCar(0);
        Assert.True(saveManager.IsCarOwned(3));
        Assert.True(saveManager.IsCarOwned(0));
        Assert.False(saveManager.IsCarOwned(2));
        Assert.False(saveManager.IsCarOwned(4));
    }
}
