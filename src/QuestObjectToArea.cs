/*
 * Completes when the key GameObject, and no other object, enters this quest's trigger.
 */
using UnityEngine;

namespace SolveTec
{
    public class QuestObjectToArea : Quest
    {   
        public GameObject key;

        private void OnTriggerEnter2D(Collider2D collision)
        {            
            if (collision.gameObject == key)
            {                
                IsCompleted = true;
            }
        }
    }
}
