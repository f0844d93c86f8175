/*
 * Abstract base for anything that can finish a level: setting GoalCompleted to true raises the
 * shared static OnGoalCompleted with the Player the subclass stored, while setting false stays
 * silent.
 */
using UnityEngine;

namespace SolveTec
{
    public abstract class Goal : MonoBehaviour
    {
        public Player player;
        [SerializeField] private bool goalCompleted = false;
        public delegate void GoalComplete(Player player);
        public static event GoalComplete OnGoalCompleted;
        public bool GoalCompleted
        {
            get
            {
                return goalCompleted;
            }
            set
            {
                goalCompleted = value;
                if (goalCompleted)
                    OnGoalCompleted?.Invoke(player);
            }
        }
    }
}
