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
        /// Shows the banner for duration seconds; a second quest inside that time starts the
        /// time again.
        /// </summary>
        public void QuestCompleteEffect(Quest quest) {

          container.SetActive(true);
          particleEffect.Play();
          questName.text = quest.questName;

          CancelInvoke("DeActivate");
          Invoke("DeActivate", duration);
        }

        void DeActivate() {
          container.SetActive(false);
        }
    }
}
