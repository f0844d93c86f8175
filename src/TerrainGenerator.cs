/*
 * Builds a random Ferr2D terrain path at Start. The points are cleared, vertCount points are added
 * in three runs, and then the terrain mesh and its collider are rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Ferr2D_Path), typeof(Ferr2DT_PathTerrain))]
public class TerrainGenerator : MonoBehaviour
{
    Ferr2DT_PathTerrain terrain;
    public int vertCount = 10;
    public float vertSpacing = 2f;
    public float heightVariance = 4f;
    public List<GameObject> coralsActive;

    void Start()
    {
        terrain = GetComponent<Ferr2DT_PathTerrain>();
        BuildTerrain();
    }

    void BuildTerrain()
    {
        float x = 0f;
        float y = 0f;

        terrain.ClearPoints();
        for (int i = 0; i < vertCount; i++)
        {
            // With vertCount 10, points 0–3 step right by vertSpacing and rise randomly. Points
            // 4–6 drop by vertSpacing and drift right by up to heightVariance. Points 7–9 step
            // left and rise randomly.
            if (i <= vertCount/3)
            {
                x += vertSpacing;
                y += Random.Range(0f, heightVariance);
                Vector2 vert = new Vector2(x, y);
                terrain.AddPoint(vert);
            }
            else if (i <= (vertCount/3) * 2)
            {
                x += Random.Range(0f, heightVariance);
                y -= vertSpacing;
                Vector2 vert = new Vector2(x, y);
                terrain.AddPoint(vert);
            }
            else if(i <= vertCount)
            {
                x -= vertSpacing;
                y += Random.Range(0f, heightVariance);
                Vector2 vert = new Vector2(x, y);
                terrain.AddPoint(vert);
            }
        }
        terrain.Build(false);
        terrain.RecreateCollider();
    }
}
