/*
 * Shows how many units remain for one of the level's three quests, chosen by the inherited
 * questNumber, and fills an image as progress is made. Init copies the target count from the
 * matching quest on LevelManager. The static quest events then update the count. When the quest
 * completes, the counter text is hidden, the animator is triggered, and both handlers unsubscribe
 * so later events are ignored.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SolveTec
{
    public class CounterDisplay : QuestDisplay
    {
        public TextMeshProUGUI counterText;
        public Image fillImage, startImage;
        public Sprite starfishSprite;
        public Animator animator;
        public AudioClip changeSFX;
        void Start()
        {
            Init();
            Quest.OnQuestProgressed += UpdateDisplay;
            Quest.OnQuestCompleted += CompleteDisplay;
        }

        void OnDestroy()
        {
            Quest.OnQuestProgressed -= UpdateDisplay;
            Quest.OnQuestCompleted -= CompleteDisplay;
        }

        public void Init()
        {
            // A questNumber outside 1 to 3 leaves the text as set in the editor, but the colours
            // below are still applied.
            switch (questNumber)
            {
                case 1:
                    counterText.text = LevelManager.Instance.quest1.untilComplete.ToString(); break;
                case 2:
                    counterText.text = LevelManager.Instance.quest2.untilComplete.ToString(); break;
                case 3:
                    counterText.text = LevelManager.Instance.quest3.untilComplete.ToString(); break;
            }
            startImage.color = startColor;
            fillImage.color = completedColor;
        }

        public void CompleteDisplay(Quest quest)
        {
            if (quest.questNumber == this.questNumber)
            {
                if (counterText != null)
                {
                    counterText.enabled = false;
                }

                if (animator != null)
                {
                    animator.SetTrigger("QuestCompleted");
                }
                // Because of this early unsubscription, the removal in OnDestroy is a harmless
                // no-op.
                Quest.OnQuestProgressed -= UpdateDisplay;
                Quest.OnQuestCompleted -= CompleteDisplay;
            }
        }

        public void UpdateDisplay(Quest quest)
        {
            if (quest.questNumber == this.questNumber)
            {
                if (!quest.IsCompleted)
                {
                    // For example, 3 done out of 10 shows 7 remaining.
                    counterText.text = (quest.untilComplete - quest.Progress).ToString();
                    fillImage.fillAmount = quest.Progress / quest.untilComplete;
                }
            }
        }

        public void ChangeToStar()
        {
            fillImage.sprite = starfishSprite;
            startImage.gameObject.SetActive(false);
            SoundManager.PlayRandomSfx(changeSFX);
        }
    }
}
