/*
 * Draws a line through a fixed list of transforms. A coroutine refreshes every vertex position
 * every updateRate seconds (default 0.05) for the lifetime of the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    public class LineConnector : MonoBehaviour
    {
        public LineRenderer line;
        public List<Transform> transforms;
        public float updateRate = .05f;

        // Start is called before the first frame update
        void Start()
        {
            line.positionCount = transforms.Count;
            StartCoroutine(ConnectLines());
        }

        public IEnumerator ConnectLines()
        {
            while (true)
            {
                yield return new WaitForSeconds(updateRate);
                // A new array is built on each tick and filled in list order, so the line joins
                // the transforms in that order.
                var vectors = new Vector3[transforms.Count];
                var count = 0;
                foreach(var transform in transforms)
                {
                    vectors[count] = transform.position;
                    count++;
                }

                line.SetPositions(vectors);
            }
        }
    }
}
