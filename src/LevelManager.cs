/*
 * Instantiates the prefab of the chosen level from the assigned levels asset; the index must be
 * within the list.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class LevelManager
{
    [Header("Levels Object")] 
    public LevelsScriptableObject levelsObject;

    public void SpawnLevel(int levelNumber)
    {
        UnityEngine.Object.Instantiate(levelsObject.levels[levelNumber].levelPrefab);
    }
}
