/*
 * Loads the "Home" scene on the first frame in which the primary mouse button is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolveTec
{
    public class IntroStart : MonoBehaviour 
    {
        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                SceneManager.LoadScene("Home");
            }
        }
    }
}
