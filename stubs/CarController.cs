// Stand-in for the third-party car controller package (RCC), which no registry serves. Only what the
// game's scripts touch: the settings asset with its two steering flags, and an empty controller; the
// host moves the car as the driving would.
using UnityEngine;

public class RCC_Settings : ScriptableObject
{
    public bool useSteeringWheelForSteering;
    public bool useAccelerometerForSteering;
}

public class RCC_CarControllerV3 : MonoBehaviour { }
