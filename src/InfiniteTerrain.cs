using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Extends a path terrain to the right so that it never ends in front of the player. lastPoint
    /// and secondLastPoint are the terrain's last two points in world space; set them where the
    /// terrain starts.
    /// </summary>
    public class InfiniteTerrain : MonoBehaviour
    {
        public Ferr2DT_PathTerrain terrain;
        public Vector3 lastPoint, secondLastPoint;
        public float vertSpacing = 2f;
        public float heightVariance = 2f;
        public float aheadDistance = 40f;

        private void Awake()
        {
            if (terrain == null)
                terrain = GetComponent<Ferr2DT_PathTerrain>();
        }

        private void Update()
        {
            if (Player.currentPlayer == null)
                return;

            bool added = false;
            while (lastPoint.x < Player.currentPlayer.cTransform.position.x + aheadDistance)
            {
                Vector3 point = lastPoint + new Vector3(vertSpacing, Random.Range(-heightVariance, heightVariance), 0f);
                // Path points are local to the terrain.
                terrain.AddPoint(point - transform.position);
                secondLastPoint = lastPoint;
                lastPoint = point;
                added = true;
            }

            if (added)
            {
                terrain.Build(false);
                terrain.RecreateCollider();
            }
        }
    }
}
