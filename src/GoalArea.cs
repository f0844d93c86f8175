/*
 * A trigger goal: when a collider tagged Player enters while the game is Active, it stores that
 * Player and marks the goal complete; otherwise it only logs.
 */
namespace SolveTec
{
    public class GoalArea : Goal
    {
        private void OnTriggerEnter2D(UnityEngine.Collider2D collision)
        {
            if (collision.tag == "Player")
            {
                player = collision.GetComponent<Player>();
                if (player != null && GameManager.State == GameState.Active)
                {
                    GoalCompleted = true;
                }
                else
                    UnityEngine.Debug.Log("OnTriggerEnter2D: Player is null");
            }
        }
    }
}
