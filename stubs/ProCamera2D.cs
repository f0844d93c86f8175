// Stand-in for the ProCamera2D camera plug-in (Com.LuisPedroFonseca.ProCamera2D): the camera follows the
// centre of its targets each LateUpdate, kept within its numeric boundaries; shakes and transitions are
// recorded for the host to read.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>The move over duration is not eased in: the target counts at once.</summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        public void AddCameraTargets(IList<Transform> targetsTransforms, float targetsInfluenceH = 1f, float targetsInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            foreach (var t in targetsTransforms)
                AddCameraTarget(t, targetsInfluenceH, targetsInfluenceV, duration, targetOffset);
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            CameraTargets.Clear();
        }

        void LateUpdate()
        {
            // Each axis is the influence-weighted centre of the live targets.
            float x = 0, y = 0, wx = 0, wy = 0;
            foreach (var target in CameraTargets)
            {
                if (target.TargetTransform == null)
                    continue;
                Vector3 p = target.TargetTransform.position;
                x += (p.x + target.TargetOffset.x) * target.TargetInfluenceH;
                y += (p.y + target.TargetOffset.y) * target.TargetInfluenceV;
                wx += target.TargetInfluenceH;
                wy += target.TargetInfluenceV;
            }
            if (wx <= 0 && wy <= 0)
                return;

            Vector3 position = transform.position;
            if (wx > 0)
                position.x = x / wx;
            if (wy > 0)
                position.y = y / wy;
            var boundaries = GetComponent<ProCamera2DNumericBoundaries>();
            if (boundaries != null && boundaries.enabled)
                position.x = Mathf.Max(boundaries.LeftBoundary, Mathf.Min(boundaries.RightBoundary, position.x));
            transform.position = position;
        }
    }

    /// <summary>Keeps the camera's centre between LeftBoundary and RightBoundary (none by default).</summary>
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float LeftBoundary = float.NegativeInfinity;
        public float RightBoundary = float.PositiveInfinity;
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        static ProCamera2DShake instance;

        /// <summary>Shakes so far.</summary>
        public static int ShakeCount { get; private set; }

        /// <summary>The shake in the scene; one is added to the main camera (or a new object) if none.</summary>
        public static ProCamera2DShake Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<ProCamera2DShake>();
                if (instance == null)
                {
                    var cam = Camera.main;
                    instance = (cam != null ? cam.gameObject : new GameObject("ProCamera2DShake")).AddComponent<ProCamera2DShake>();
                }
                return instance;
            }
        }

        public void Shake()
        {
            Shake(-1);
        }

        public void Shake(int presetIndex)
        {
            ShakeCount++;
        }

        internal static void ResetStatics()
        {
            instance = null;
            ShakeCount = 0;
        }
    }

    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        /// <summary>TransitionExit calls so far.</summary>
        public static int ExitCount { get; private set; }

        public void TransitionExit()
        {
            ExitCount++;
        }

        internal static void ResetStatics()
        {
            ExitCount = 0;
        }
    }
}
