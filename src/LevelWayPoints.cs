/*
 * Keeps an ordered, serialized list of waypoint transforms and creates new waypoint objects under
 * a given parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelWayPoints
{
    [SerializeField] private List<Transform> wayPoints = new List<Transform>();
    private string lastAddedGameObjectName = string.Empty;

    public void AddWayPoint(Transform parent)
    {
        // The name comes from the count before adding, so the first waypoint is "WayPoint 0";
        // after removing an earlier entry, a new name can repeat an existing one.
        GameObject gameObject = new GameObject("WayPoint " + wayPoints.Count);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = Vector3.zero;
        wayPoints.Add(gameObject.transform);
    }

    public void RemoveWayPointAtIndex(int index)
    {
        if (wayPoints.Contains(wayPoints[index]))
        {
            wayPoints.RemoveAt(index);
        }
    }
    /// <summary>
    /// Drops only the last list entry and leaves its GameObject in the scene.
    /// </summary>
    public void RemoveWayPoint(Transform parent)
    {
        if (wayPoints.Count > 0)
        {
            wayPoints.RemoveAt(wayPoints.Count - 1);
        }
    }

    /// <summary>
    /// Returns the entry count itself, so three waypoints give 3 and an empty list gives 0.
    /// </summary>
    public int LastWayPointIndex()
    {
        if (wayPoints.Count > 0)
        {
            return wayPoints.Count;
        }

        return 0;
    }


    public bool IsArrayEmpty()
    {
        if (wayPoints.Count <= 0)
        {
            return true;
        }

        return false;
    }
    
    public Transform GetWayPointAtIndex(int index)
    {
        if (wayPoints.Count <= 0)
        {
            return null;
        }

        return wayPoints[index];
    }

    /// <summary>
    /// Returns the live list, so a caller that modifies it changes this object's waypoints.
    /// </summary>
    public List<Transform> GetWayPoints()
    {
        return wayPoints;
    }
}
