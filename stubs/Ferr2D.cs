// Stand-in for the Ferr2D terrain plug-in (global Ferr2D_Path, Ferr2DT_PathTerrain): the path terrain keeps
// the points it is given; Build and RecreateCollider take copies of them for the host to read.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The path component a terrain sits on; the game only requires it.</summary>
public class Ferr2D_Path : MonoBehaviour
{
}

public class Ferr2DT_PathTerrain : MonoBehaviour
{
    public Color vertexColor = Color.white;

    /// <summary>The path as AddPoint left it.</summary>
    public List<Vector2> points = new List<Vector2>();

    /// <summary>The points of the last Build and of the last RecreateCollider (null before).</summary>
    public List<Vector2> builtPoints;
    public List<Vector2> colliderPoints;

    public void ClearPoints()
    {
        points.Clear();
    }

    /// <summary>Adds at the end, or before aAtIndex when it is given.</summary>
    public void AddPoint(Vector2 aPt, int aAtIndex = -1)
    {
        if (aAtIndex < 0 || aAtIndex > points.Count)
            points.Add(aPt);
        else
            points.Insert(aAtIndex, aPt);
    }

    public void Build(bool aFullBuild = true)
    {
        builtPoints = new List<Vector2>(points);
    }

    public void RecreateCollider()
    {
        colliderPoints = new List<Vector2>(points);
    }
}
