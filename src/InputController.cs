/*
 * Turns player input into creature actions each frame. Update handles Escape as a pause toggle and
 * reads the touch joystick. While the primary button or touch is held, the joystick rotates the
 * player every frame and moves it forward when Cooldown allows. Cooldown lets the first press act
 * at once, then repeats while held at most once per cooldown interval. FixPlayerRotation flips the
 * vertical scale so the sprite is not drawn upside down when rotated past vertical.
 */
using UnityEngine;
using ControlFreak2;

namespace SolveTec
{
    [RequireComponent(typeof(Player))]
    public class InputController : MonoBehaviour 
    {
        public float cooldown = 0.15f;
        public AudioClip clickSFX;
        public TouchJoystick joystick;

        /// <summary>
        /// hasReleased is true until an action fires and is set again when the button is let go;
        /// escapeReleased does the same for Escape so a held key toggles pause only once.
        /// </summary>
        bool hasReleased = true;
        bool escapeReleased = true;
        bool forwardReleased;
        bool switchReleased;
        public Player player;
        float timeSinceAction;

        void OnEnable()
        {
            // RequireComponent guarantees a Player on the same object.
            if (player == null)
                player = GetComponent<Player>();
        }

        void Start()
        {
            if (joystick == null)
                joystick = FindObjectOfType<TouchJoystick>();
        }

        void Update()
        {
            OnEscapeInput();
            OnJoystickInput();
        }

        public void OnEscapeInput()
        {
            if (CF2Input.GetKey(KeyCode.Escape))
            {
                if (escapeReleased)
                {
                    escapeReleased = false;

                    // Only Active and Paused toggle; Escape in any other state does nothing,
                    // though the key must still be released before it counts again.
                    switch (GameManager.State)
                    {
                        case GameState.Active:
                            GameManager.State = GameState.Paused;
                            break;
                        case GameState.Paused:
                            GameManager.State = GameState.Active;
                            break;
                    }
                }
            }
            else
            {
                escapeReleased = true;
            }
        }

        /// <summary>
        /// Time is only added while this is called, i.e. while input is held. With cooldown 0.15 at
        /// 60 fps (about 0.0167 s a frame), a held button moves about every ninth or tenth frame
        /// after the first.
        /// </summary>
        public bool Cooldown()
        {
            timeSinceAction += Time.deltaTime;
            if (hasReleased || timeSinceAction > cooldown)
            {
                timeSinceAction = 0;
                return true;
            }
            return false;
        }

        void OnTouchInput()
        {
            if (CF2Input.touchCount > 0)
            {
                if (Cooldown())
                {
                    hasReleased = false;
                    InputRig.Touch t = CF2Input.touches[0];
                    RotateTowards(t.position);
                    CreatureAction.MoveForward(player);
                }
            }
            else
            {
                hasReleased = true;
            }
        }

        void OnMouseInput()
        {
            if (CF2Input.GetMouseButton(0))
            {
                RotateTowards(CF2Input.mousePosition);
                if (Cooldown())
                {
                    hasReleased = false;
                    FixPlayerRotation();
                    CreatureAction.MoveForward(player);
                }
            }
            else
            {
                hasReleased = true;
            }
        }

        void OnJoystickInput()
        {
            // GetMouseButton(0) is the held signal and the joystick gives the direction; rotation
            // is applied every held frame even when Cooldown blocks the move.
            if (CF2Input.GetMouseButton(0))
            {
                player.cTransform.rotation = Quaternion.Euler(0f, 0f, Angle(joystick.GetVector()));
                if (Cooldown())
                {
                    hasReleased = false;
                    FixPlayerRotation();
                    CreatureAction.MoveForward(player);
                }
            }
            else
            {
                hasReleased = true;
            }
        }

        /// <summary>
        /// Returns degrees for a z rotation; for negative x it adds 360 to Atan2, e.g. (-1,-1)
        /// gives -135 + 360 = 225 and (-1,1) gives 495, which Euler treats as 135. A zero vector
        /// gives 0.
        /// </summary>
        float Angle(Vector2 vector)
        {
            if (vector.x < 0)
            {
                return 360 - (Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg * -1);
            }
            else
            {
                return Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
            }
        }

        void RotateTowards(Vector3 position)
        {
            // Screen-space position of the player, compared with the touch or mouse screen
            // position.
            var worldPos = Camera.main.WorldToScreenPoint(player.cTransform.localPosition);
            var dif = (Vector2)position - new Vector2(worldPos.x, worldPos.y);
            // Angle at which the transform's right axis points at the input position.
            var angle = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
            player.cTransform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        public void FixPlayerRotation()
        {
            // Dot with down is positive when the up axis tilts below horizontal, e.g. a z rotation
            // of 180 gives up (0,-1) and a negative y scale; exactly horizontal leaves the scale
            // unchanged.
            if (Vector3.Dot(player.cTransform.up, Vector3.down) > 0)
            {
                if (player.cTransform.localScale.y > 0) 
                {
                    player.cTransform.localScale = new Vector3(player.cTransform.localScale.x, Mathf.Abs(player.cTransform.localScale.y) * -1, player.cTransform.localScale.z);
                }
            }
            else if (Vector3.Dot(player.cTransform.up, Vector3.up) > 0)
            {
                if (player.cTransform.localScale.y < 0) 
                {
                    player.cTransform.localScale = new Vector3(player.cTransform.localScale.x, Mathf.Abs(player.cTransform.localScale.y) * 1, player.cTransform.localScale.z);
                }
            }
        }

        public void MoveForward()
        {
            CreatureAction.MoveForward(player);
        }

        public void RotateBackward()
        {
            CreatureAction.RotateBackward(player);
        }

        public void RotateForward()
        {
            CreatureAction.RotateForward(player);
        }

        public void FlipHorizontally()
        {
            CreatureAction.FlipHorizontally(player);
        }

    }

}
