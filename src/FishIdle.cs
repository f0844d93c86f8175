/*
 * Idle reactions for a fish: attacks and sightings switch the AI into Seeking or Fleeing with the
 * other creature as target, mostly decided by comparing rigidbody masses.
 */
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// Behaviours needed for fish creatures
    /// </summary>
    public class FishIdle : CreatureBehaviour
    {
        public void OnAttacked(Attack attack)
        {
            // Hostile fish chase whoever attacked them, and any other personality flees from the
            // attacker.
            if (ai.personality == Personality.Hostile)
            {
                ai.SetState(CreatureState.Seeking, attack.creature);
            }
            else
            {
                ai.SetState(CreatureState.Fleeing, attack.creature);
            }
        }

        public override void OnHostileInVision(Creature targetCreature)
        {
            // Only a strictly heavier hostile causes flight; a lighter or equal one is ignored.
            if(ai.cRigidBody2D.mass < targetCreature.cRigidBody2D.mass)
            {
                ai.SetState(CreatureState.Fleeing, targetCreature);
            }
        }

        public override void OnNeutralInVision(Creature target)
        {
            // The fish turns away from a heavier neutral and toward a lighter or equal one, then
            // moves forward with a zero interval.
            if (ai.cRigidBody2D.mass < target.cRigidBody2D.mass)
            {
                CreatureAction.RotateAway(ai, ai.cTransform.position, target.cTransform.position);

            }
            else
            {
                CreatureAction.RotateToward(ai, ai.cTransform.position, target.cTransform.position);
            }

            CreatureAction.MoveForward(ai, 0);
        }

        public override void OnFreindlyInVision(Creature targetCreature)
        {
            ai.SetState(CreatureState.Seeking, targetCreature);
        }

        public override void OnPlayerInVision(Player player)
        {
            // The tease emote runs before the mass test; a lighter fish then flees, and an equal
            // or heavier one seeks.
            player.randomTeaseEmote(20);
            if (ai.cRigidBody2D.mass < player.cRigidBody2D.mass)
            {
                ai.SetState(CreatureState.Fleeing, player);
            }else
            {
                ai.SetState(CreatureState.Seeking, player);
            }
        }
    }
}
