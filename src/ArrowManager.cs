/*
 * Turns this object toward a path of waypoints, on the chosen axes only, and moves on to the next
 * waypoint once it is close enough. Start collects the children of a waypoint parent in sibling
 * order, turns the inspector axis choice into one set flag, and schedules UpdatePoint on a fixed
 * interval. On each tick, NextPoint may advance the index and LookAt then eases the rotation
 * toward that point. The index stops at the last child, so the arrow keeps facing the final
 * waypoint.
 */
using UnityEngine;

public class ArrowManager : MonoBehaviour
{
    [SerializeField] private RotationType rotationAxis;
    /// <summary>
    /// Chooses which Euler components of the look rotation are applied; the others are set to zero
    /// rather than kept from the current rotation.
    /// </summary>
    enum RotationType
    {
        XAxis,
        YAxis,
        ZAxis,
        XYAxis,
        YZAxis,
        XZAxis,
        XYZAxis
    };

    /// <summary>
    /// Turn rate per second, so larger values turn faster; at 5 each update covers a quarter of the
    /// remaining angle.
    /// </summary>
    [Space, SerializeField] private float rotationSpeed = 5f;

    /// <summary>
    /// The repeat period in Start and the Lerp factor in LookAt both use this value, so changing it
    /// changes both how often and how far each step turns.
    /// </summary>
    private const float updateInterval = 0.05f;

    [SerializeField] private Transform wayPointManager;

    /// <summary>
    /// Distance in world units at or below which the arrow moves on to the next waypoint.
    /// </summary>
    [Tooltip("Next Point Distance Update"), SerializeField]
    private float distance = 5f;

    [SerializeField] private GameObject arrowObject;

    [SerializeField] private int currentPoint = 0;
    private Transform[] wayPoints;

    private Vector3 myPosition = Vector3.zero;
    private Vector3 nextPosition = Vector3.zero;
    /// <summary>
    /// For each enum value, SelectedRotationType sets the matching flag and clears the rest; LookAt
    /// applies the first flag it finds set.
    /// </summary>
    private bool xAxis, yAxis, zAxis, xyAxis, yzAxis, xzAxis, xyzAxis;

    private void Start()
    {
        GrabWayPoints();
        SelectedRotationType();
        myPosition = transform.position;
        nextPosition = wayPoints[currentPoint].position;
        // Updates every 0.05 seconds instead of every frame, so the Lerp scales by that interval.
        InvokeRepeating(nameof(UpdatePoint), 0f, updateInterval);
    }

    /// <summary>
    /// Advancing first means a waypoint reached on this tick is already the one aimed at.
    /// </summary>
    private void UpdatePoint()
    {
        NextPoint();
        LookAt(wayPoints[currentPoint]);
    }

    /// <summary>
    /// Takes only direct children of the parent, not grandchildren; when no parent is assigned, it
    /// uses the transform of a WayPointManager found in the scene.
    /// </summary>
    void GrabWayPoints()
    {
        if (wayPointManager == null)
        {
            wayPointManager = FindObjectOfType<WayPointManager>().transform;
            if (wayPointManager == null)
            {
                return;
            }
        }

        wayPoints = new Transform[wayPointManager.childCount];
        for (int i = 0; i < wayPoints.Length; i++)
        {
            wayPoints[i] = wayPointManager.GetChild(i);
        }
    }

    void NextPoint()
    {
        nextPosition = wayPoints[currentPoint].position;
        myPosition = transform.position;

        // Moves at most one point per tick, and the second test keeps the index from passing the
        // end: with 4 points it stops at 3.
        if (Vector3.Distance(myPosition, nextPosition) <= distance && currentPoint != wayPoints.Length - 1)
        {
            currentPoint++;
        }
    }

    void LookAt(Transform current)
    {
        // LookRotation gives a rotation whose forward axis points at the target; its Euler angles
        // are then filtered by the selected axes.
        Vector3 direction = current.position - transform.position;
        Vector3 angles = Quaternion.LookRotation(direction).eulerAngles;
        if (xAxis)
        {
            // A fixed Lerp factor closes the same fraction of the remaining angle on each tick, so
            // turning slows near the target; Lerp clamps the factor, so a rotationSpeed of 20 or
            // more gives 1 and snaps straight to the target.
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(angles.x, 0, 0),
                rotationSpeed * updateInterval);
        }
        else if (yAxis)
        {
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(0, angles.y, 0),
                rotationSpeed * updateInterval);
        }
        else if (zAxis)
        {
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(0, 0, angles.z),
                rotationSpeed * updateInterval);
        }
        else if (xyAxis)
        {
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(angles.x, angles.y, 0),
                rotationSpeed * updateInterval);
        }
        else if (yzAxis)
        {
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(0, angles.y, angles.z),
                rotationSpeed * updateInterval);
        }
        else if (xzAxis)
        {
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(angles.x, 0, angles.z),
                rotationSpeed * updateInterval);
        }
        else if (xyzAxis)
        {
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.Euler(angles.x, angles.y, angles.z),
                rotationSpeed * updateInterval);
        }
    }

    /// <summary>
    /// Runs only from Start, so changing rotationAxis after Start does not change the flags.
    /// </summary>
    void SelectedRotationType()
    {
        if (rotationAxis == RotationType.XAxis)
        {
            xAxis = true;
            yAxis = zAxis = xyAxis = yzAxis = xzAxis = xyzAxis = false;
        }

        if (rotationAxis == RotationType.YAxis)
        {
            yAxis = true;
            xAxis = zAxis = xyAxis = yzAxis = xzAxis = xyzAxis = false;
        }

        if (rotationAxis == RotationType.ZAxis)
        {
            zAxis = true;
            xAxis = yAxis = xyAxis = yzAxis = xzAxis = xyzAxis = false;
        }

        if (rotationAxis == RotationType.XYAxis)
        {
            xyAxis = true;
            xAxis = yAxis = zAxis = yzAxis = xzAxis = xyzAxis = false;
        }

        if (rotationAxis == RotationType.YZAxis)
        {
            yzAxis = true;
            xAxis = yAxis = zAxis = xyAxis = xzAxis = xyzAxis = false;
        }
        if (rotationAxis == RotationType.XZAxis)
        {
            xzAxis = true;
            xAxis = yAxis = zAxis = xyAxis = yzAxis = xyzAxis = false;
        }

        if (rotationAxis == RotationType.XYZAxis)
        {
            xyzAxis = true;
            xAxis = yAxis = zAxis = xyAxis = yzAxis = xzAxis = false;
        }
    }
}
