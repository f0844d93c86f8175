using UnityEngine;

/// <summary>
/// Holds only a squareSize setting, 100 by default, and has no behavior.
/// </summary>
public class WorldGenerator : MonoBehaviour
{
    public int squareSize = 100;
}
