using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs in edit mode so the path line and gizmos refresh while waypoints are being placed.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(LineRenderer))]
public class WayPointManager : Singleton<WayPointManager>
{
   public LevelWayPoints levelWayPoints = new LevelWayPoints();
    private string lastAddedGameObjectName = string.Empty;


    private LineRenderer trail;
    [SerializeField] private Color gizmosColor = Color.white;
    private RCC_CarControllerV3 player;


    private void OnEnable()
    {
        player = FindObjectOfType<RCC_CarControllerV3>();
        PathRenderer();
    }

    void LateUpdate()
    {
    }

    public void AddWayPoints()
    {
        levelWayPoints.AddWayPoint(this.transform);
        PathRenderer();
    }

    /// <summary>
    /// Renderer the path based on the waypoints listed
    /// for numbers of waypoints
    /// </summary>
    public void PathRenderer()
    {
        // Needs at least two points to draw a line; with fewer, the line is cleared.
        trail = GetComponent<LineRenderer>();
        trail.positionCount = 0;
        if (levelWayPoints.GetWayPoints().Count > 1)
        {
            List<Transform> wp = levelWayPoints.GetWayPoints();
            trail.positionCount = wp.Count;
            for (int i = 0; i < wp.Count; i++)
            {
                trail.SetPosition(i, wp[i].position);
            }
        }
    }

    public void RemoveWayPointAtIndex(int index)
    {
        GameObject wayPoint = levelWayPoints.GetWayPointAtIndex(index).gameObject;
        levelWayPoints.RemoveWayPointAtIndex(index);
        DestroyImmediate(wayPoint);
        PathRenderer();
    }

    /// <summary>
    /// The list entry is removed first, so LastWayPointIndex then points at the child that is now
    /// outside the list, which is destroyed.
    /// </summary>
    public void RemoveWayPoint()
    {
        levelWayPoints.RemoveWayPoint(this.transform);
        // catch errors where thhere are no more nodes
        if (transform.childCount <= 0)
        {
            Debug.LogError("All Waypoints has been deleted!");
            return;
        }

        //destroy object withcurent last node
        DestroyImmediate(transform.GetChild(levelWayPoints.LastWayPointIndex()).gameObject);
        PathRenderer();
    }

    public List<Transform> WayPoints()
    {
        return levelWayPoints.GetWayPoints();
    }

    public bool IsArrayEmpty()
    {
        return levelWayPoints.IsArrayEmpty();
    }
    /// <summary>
    /// This function will return the current og the first latest way point yuo have added.
    /// </summary>
    public Transform CurrentPoint()
    {
        return levelWayPoints.GetWayPointAtIndex(0);
    }

    private void OnDrawGizmos()
    {
        if (levelWayPoints.GetWayPoints().Count <= 0)
        {
            return;
        }

        var wayPoints = WayPoints();
        for (int i = 0; i < wayPoints.Count; i++)
        {
            Vector3 current = wayPoints[i].position;
            // With a single waypoint the line is drawn from world origin.
            Vector3 previous = Vector3.zero;
            if (i > 0)
            {
                previous = wayPoints[i - 1].position;
            }
            else if (i == 0 && wayPoints.Count > 1)
            {
                previous = wayPoints[wayPoints.Count - 1].position;
            }
            
            Gizmos.DrawLine(previous, current);
            Gizmos.DrawWireSphere(current, 0.3f);
        }
    }
}
