/*
 * Spawns every item prefab at a destroyed object's position and tweens each over one second to its
 * drop point, playing a drop sound per item.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;


namespace SolveTec
{
    public class ItemContainer : MonoBehaviour 
    {
        public List<GameObject> items;
        public AudioClip dropClip;
        public bool useRandomPosition;
        public float randomRange = 3;

        public void DropItems(Destructible destroyedObject)
        {
            foreach (GameObject item in items)
            {
                Vector3 dropPos;
                // Offsets each axis by up to randomRange either way, e.g. range 3 from (10,5)
                // lands in x 7 to 13 and y 2 to 8; z becomes 0.
                if (useRandomPosition)
                    dropPos = new Vector3(destroyedObject.cTransform.position.x + Random.Range(randomRange * -1, randomRange),
                                          destroyedObject.cTransform.position.y + Random.Range(randomRange * -1, randomRange));
                else
                    dropPos = destroyedObject.cTransform.position;

                GameObject droppedItem = Instantiate(item, destroyedObject.cTransform.position, Quaternion.identity);

                droppedItem.transform.DOMove(dropPos, 1);
                SoundManager.PlayRandomSfx(dropClip);
            }
        }
    }   
}
