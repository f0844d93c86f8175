using UnityEngine;

namespace SolveTec
{
    public class SkipButton : MonoBehaviour
    {
        public Dialog dialog;
        
        // Start is called before the first frame update
        void Start()
        {
            // The dialog is looked up on Start, so one made later is not found.
            dialog = FindObjectOfType<Dialog>();
        }

        public void SkipDialog()
        {
            if(dialog != null)
            {
                dialog.CompleteDialog();
            }
        }
    }
}
