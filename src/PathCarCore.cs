/*
 * Holds the spawn data for car routes. Each PathCar has a start transform and a list of PointPath
 * entries, each a turn point and an end point. GetPath hands them out in round-robin order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PathCar
{
    public Transform StartPoint;
    public List<PointPath> ListPoint = new List<PointPath>();

    /// <summary>
    /// Static, so one counter is shared by every PathCar. Each call on any path advances it, and it
    /// wraps to 0 at the list length of the path being asked.
    /// </summary>
    static int idP=-1;

    public static void Reset()
    {
        idP = -1;
    }

    public PointPath GetPath()
    {
        idP++;
        if (idP >= ListPoint.Count)
        {
            idP = 0;
        }

        return ListPoint[idP];
    }
}

[System.Serializable]
public class PointPath
{
    public Transform Point;
    public Transform End;
}

public class PathCarCore : MonoBehaviour {

	void Start ()
    {
		
	}
	
	
	void Update () {
		
	}
}
