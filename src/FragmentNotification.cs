/*
 * On each enable, colours one image for each fragment already collected for quest 2, when that
 * quest is a collect quest, punching them in turn 0.2 s apart. A fragment's orderNumber is used
 * directly as the index into images, so the list needs an entry for every order number in use.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    public class FragmentNotification : MonoBehaviour
    {
        public List<Image> images;

        public Color completedColor;

        private void OnEnable()
        {
            StartCoroutine(UpdateDisplay());
        }

        public IEnumerator UpdateDisplay()
        {
            if (LevelManager.Instance.quest2 != null && LevelManager.Instance.quest2 is QuestCollect && (LevelManager.Instance.quest2 as QuestCollect).collectedFragments != null)
            {
                foreach (Collectable pickup in (LevelManager.Instance.quest2 as QuestCollect).collectedFragments)
                {
                    
                    images[pickup.orderNumber].color = completedColor;
                    images[pickup.orderNumber].rectTransform.DOPunchScale(new Vector3(0.2f,0.2f), 0.3f, 3, 1f);
                    yield return new WaitForSeconds(.2f);
                }
            }
        }
    }
}
