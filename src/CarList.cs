/*
 * An asset list of car prefabs; GameManager spawns the entry at the saved activeCar index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Car
{
    public GameObject carGameObject;
}

[CreateAssetMenu(fileName = "Cars", menuName = "Create Car List")]
public class CarList : ScriptableObject
{
    public List<Car> cars = new List<Car>();
}
