/*
 * Base for pooled visual effects. GetPool lazily builds an ObjectPooler from this object. Each
 * enable schedules an automatic deactivation after displayDuration when that value is nonzero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace SolveTec
{
    public abstract class Effect : MonoBehaviour
    {
        public float displayDuration;
        public string cgName;

        public ObjectPooler pool;

        public void StopEffect()
        {
            gameObject.SetActive(false);
        }

        public ObjectPooler GetPool(Transform parentTransform = null)
        {
            // parentTransform only matters on the first call; after that the cached pool is
            // returned unchanged.
            if (pool == null)
                pool = ObjectPooler.CreatePool(gameObject, cgName, parentTransform);

            return pool;
        }

        public virtual void OnEnable()
        {
            // Unity stops coroutines when the object is deactivated, so an early StopEffect
            // cancels the pending disable and the next enable starts a fresh one.
            if (displayDuration != 0)
                StartCoroutine(SetDisable());
        }

        IEnumerator SetDisable()
        {
            yield return new WaitForSeconds(displayDuration);
            gameObject.SetActive(false);
        }
    }
}
