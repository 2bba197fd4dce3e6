/*
 * An asset listing playable levels, each a prefab plus the object whose position and rotation the
 * player's car spawns at.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Levels Object", menuName = "Levels/Create Levels Object")]
public class LevelsScriptableObject : ScriptableObject
{
    public List<Levels> levels = new List<Levels>();
}

[Serializable]
public class Levels
{
    public GameObject levelPrefab;
    [Space()]
    public GameObject playerSpawnPosition;
}
