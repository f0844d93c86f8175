using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// The moves a creature can make, shared by the player's input and the AIs. Facing is the
    /// transform's right; turns are about z.
    /// </summary>
    public static class CreatureAction
    {
        /// <summary>
        /// Pushes the creature along its facing with its movement speed. The interval is the time
        /// until the creature acts again; it does not change the push.
        /// </summary>
        public static void MoveForward(Creature creature, float interval = 0)
        {
            creature.cRigidBody2D.AddForce(creature.cTransform.right * creature.movementSpeed.GetValue(), ForceMode2D.Impulse);
        }

        /// <summary>
        /// Turns counter-clockwise, towards the creature's up side.
        /// </summary>
        public static void RotateForward(Creature creature)
        {
            Rotate(creature, creature.rotateSpeed.GetValue());
        }

        public static void RotateBackward(Creature creature)
        {
            Rotate(creature, -creature.rotateSpeed.GetValue());
        }

        public static void FlipHorizontally(Creature creature)
        {
            Rotate(creature, 180);
        }

        public static void RotateToward(Creature creature, Vector3 from, Vector3 to)
        {
            TurnTo(creature, to - from);
        }

        public static void RotateAway(Creature creature, Vector3 from, Vector3 to)
        {
            TurnTo(creature, from - to);
        }

        /// <summary>
        /// Turns the short way round towards the direction, by at most the rotate speed.
        /// </summary>
        static void TurnTo(Creature creature, Vector3 direction)
        {
            Vector3 facing = creature.cTransform.right;
            float angle = (Mathf.Atan2(direction.y, direction.x) - Mathf.Atan2(facing.y, facing.x)) * Mathf.Rad2Deg;

            if (angle > 180)
                angle -= 360;
            else if (angle < -180)
                angle += 360;

            float step = creature.rotateSpeed.GetValue();
            Rotate(creature, Mathf.Clamp(angle, -step, step));
        }

        static void Rotate(Creature creature, float angle)
        {
            creature.cTransform.rotation = Quaternion.Euler(0, 0, angle) * creature.cTransform.rotation;
        }
    }
}
