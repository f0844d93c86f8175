/*
 * A speech bubble shown during a Dialog. Enabling it fills in its Animator from the same object if
 * none is assigned and raises OnBubblePopup, and DisableBubble hides it again.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;

namespace SolveTec
{
    public class BubbleExpression : MonoBehaviour
    {        
        public Animator animator;
        public UnityEvent OnBubblePopup;

        public int sequence;
        public bool isPlayerBubble;
        public bool specialExpression;

        private void OnEnable()
        {
            if(animator == null)
            {
                animator = GetComponent<Animator>();
            }
            // This fires on every enable, so showing the bubble again raises the event again.
            if(OnBubblePopup != null)
            {
                OnBubblePopup.Invoke();
            }
        }

        public void DisableBubble()
        {
            gameObject.SetActive(false);
        }
    }
}
