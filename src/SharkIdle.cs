/*
 * Idle state for a shark that reacts only to the player. Seeing the player, or being attacked by
 * one, starts Seeking along with a player emote, while an attack from anything else makes it flee.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class SharkIdle : CreatureBehaviour
    {
        public void OnAttacked(Attack attack)
        {
            // Attacks are ignored while the AI is Disabled.
            if (ai.GetState() != CreatureState.Disabled)
            {
                //indicate whether was attack by player
                if (attack.creature is Player)
                {
                    (attack.creature as Player).randomTeaseEmote(33);
                    ai.SetState(CreatureState.Seeking, attack.creature);
                }
                else
                {
                    ai.SetState(CreatureState.Fleeing, attack.creature);
                }
            }
        }
        /// <summary>
        /// Overrides the base scan without the hasVision check. Cached non-player creatures are
        /// logged and skipped, and the first player found ends the scan.
        /// </summary>
        public override void BehaviorAction()
        {
            //only look out for player
            foreach(Transform visibleTarget in ai.GetVisibleTargets())
            {
                Creature creature = visibleTarget.GetComponent<Creature>();
                if (creature != null && creature.cached)
                {
                    Debug.Log(creature.personality);
                    switch (creature.personality)
                    {
                        case Personality.Player:
                            OnPlayerInVision(creature as Player);
                            return; 
                    }
                }

            }
        }

        public override void OnPlayerInVision(Player player)
        {
            ai.SetState(CreatureState.Seeking, player);
            player.randomNegativeEmote(100);
        }

    }
}
