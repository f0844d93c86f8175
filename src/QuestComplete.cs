using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    public class QuestComplete : MonoBehaviour
    {
        public ParticleSystem particleEffect;
        public Image starFish;
        public Text questName;
        public GameObject container;
        public float duration;

        // Start is called before the first frame update
        void Start()
        {
            Quest.OnQuestCompleted += QuestCompleteEffect;
        }

        void OnDestroy()
        {
            Quest.OnQuestCompleted -= QuestCompleteEffect;
        }

        /// <summary>
        /// Shows the banner for duration seconds; a second quest inside that time leaves the first
        /// Invoke pending, which hides the banner early.
        /// </summary>
        public void QuestCompleteEffect(Quest qb) {

          container.SetActive(true);
          particleEffect.Play();
          questName.text = qb.questName;

          Invoke("DeActivate", duration);
        }

        void DeActivate() {
          container.SetActive(false);
        }
    }
}
