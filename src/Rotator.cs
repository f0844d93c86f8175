/*
 * Rocks the object about the z axis between -angle and +angle degrees as a sine of time, swinging
 * faster as rotationSpeed rises.
 */
using UnityEngine;

namespace SolveTec
{
    public class Rotator : MonoBehaviour
    {
        public float angle;
        public float rotationSpeed = 10;

        void Update()
        {
            transform.rotation = Quaternion.Euler(0, 0, angle * Mathf.Sin(Time.time * rotationSpeed));
        }
    }
}
