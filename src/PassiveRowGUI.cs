/*
 * Drives one row of an upgrade screen for a single stat type. It loads the player's owned passives
 * of that type, prices the next one by compounding a multiplier once per owned passive, and
 * handles buying it (evolve points are spent unless the game is purchased, and adapts are checked)
 * and removing the highest-priced one. Plain rows draw filled and dimmed icon slots plus a
 * computed stat value, while ability rows show a locked or unlocked panel and three level icons.
 * UpdateRow is the refresh entry point: it runs on enable, on PlayerStats.OnPassiveStatUpdated,
 * and after each add or remove.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolveTec
{
    public class PassiveRowGUI : MonoBehaviour
    {
        public Transform iconContainer;
        public GameObject iconPrefab;
        public GameObject cost;

        public Achievement achievement;
        public AudioClip onClickSound;
        public AudioClip onFailSound;

        public Player player;

        public string statType;

        public TextMeshProUGUI nextPriceLabel, nextEvolvePriceLabel;
        public TextMeshProUGUI infoText;

        public Button addButton;

        /// <summary>
        /// Caps how many passives of this type can be bought, and sets how many icon slots
        /// UpdateValuesColumn draws.
        /// </summary>
        public int maxCount = 5;
        public float startCost = 200f;
        public float startEvolveCost = 1f;
        /// <summary>
        /// Applied once per owned passive when pricing the next one; see GetNextPassiveStatCost.
        /// </summary>
        public float multiplier = 1.5f;

        public List<PassiveStat> statList;

        [Header("Ability")]
        public bool isAbility = false;
        public Ability abilityLevel1, abilityLevel2, abilityLevel3;

        public Color defaultBackgroundColor;
        public Color unavailableColor;
        public Image backgroundImage;
        public Image border;

        public Image icon1, icon2, icon3;
        public GameObject lockedPanel, unlockedPanel;
        private bool becameLocked = false;

        public TextMeshProUGUI nameText;

        public delegate void InsufficientAdapts();
        /// <summary>
        /// Raised by AddButtonClick when available adapts are below the next price.
        /// </summary>
        public static event InsufficientAdapts OnInsufficientAdapts;

        public delegate void PassiveAdded();
        public static event PassiveAdded OnPassiveAdded;

        private void Awake()
        {
            if (player == null)
            {
                // Falls back to a scene search when no player was assigned in the inspector.
                player = FindObjectOfType<Player>();
            }
        }

        private void OnEnable()
        {
            becameLocked = false;
            UpdateRow();
            PlayerStats.OnPassiveStatUpdated += UpdateRow;

            if (isAbility)
            {
                // Sprites are assigned only here on enable; later refreshes change only the icon
                // tints.
                SetAbilityIcons();
            }
        }

        private void OnDisable()
        {
            PlayerStats.OnPassiveStatUpdated -= UpdateRow;
        }

        public void UpdateRow()
        {
            // statList is replaced on every refresh, and every column method reads it, so they
            // must run after this line.
            statList = PlayerStats.GetPassiveStats(statType);
            UpdateButtonsColumn();

            if (isAbility)
            {
                UpdateAbilityDisplay();
            }
            else
            {
                UpdateValuesColumn();
                UpdateInfoColumn();
            }
        }

        public void UpdateAbilityDisplay()
        {
            // A locked ability disables the add button. The unlocked branch leaves interactable as
            // UpdateButtonsColumn already set it earlier in UpdateRow.
            if (Singleton<GameSettings>.Instance.HasAbility(statType))
            {
                unlockedPanel.SetActive(true);
                lockedPanel.SetActive(false);
                border.color = defaultBackgroundColor;
                backgroundImage.color = defaultBackgroundColor;

                // With count owned levels, getAbility(count) is the next level to buy: 0 shows
                // level 1 details, 2 shows level 3, and 3 or more returns null, so the texts keep
                // their previous value.
                activateIcons(statList.Count);
                if(getAbility(statList.Count) != null)
                {
                    infoText.text = getAbility(statList.Count).detail;
                    nameText.text = getAbility(statList.Count).skillName;
                    if(statList.Count >= maxCount)
                    {
                        cost.SetActive(false);
                    }
                }  
            }
            else
            {
                unlockedPanel.SetActive(false);
                lockedPanel.SetActive(true);
                border.color = unavailableColor;
                backgroundImage.color = unavailableColor;
                addButton.interactable = false;
            }
        }

        private void SetAbilityIcons()
        {
            icon1.sprite = abilityLevel1.sprite;
            icon2.sprite = abilityLevel2.sprite;
            icon3.sprite = abilityLevel3.sprite;
        }

        /// <summary>
        /// Owned levels are tinted white, the next level yellow, and later ones a translucent
        /// black. For example, 1 shows white, yellow, dark; 0 shows yellow, dark, dark; 3 or more
        /// shows all white.
        /// </summary>
        public void activateIcons(int numberOfIcons)
        {
            if (numberOfIcons > 0)
            {
                icon1.color = Color.white;
            }
            else
            {
                icon1.color = Color.yellow;
            }

            if(numberOfIcons > 1)
            {
                icon2.color = Color.white;
            }else if(numberOfIcons > 0) {
                icon2.color = Color.yellow;
            }
            else
            {
                icon2.color = new Color32(0, 0, 0, 50);
            }

            if(numberOfIcons > 2)
            {
                icon3.color = Color.white;
            }
            else if(numberOfIcons > 1)
            {
                icon3.color = Color.yellow;
            }
            else
            {
                icon3.color = new Color32(0, 0, 0, 50);
            }
        }

        public Ability getAbility(int level)
        {
            // Takes a zero-based level, and any value outside 0 to 2 yields null.
            switch (level)
            {
                case 0:
                    return abilityLevel1;
                case 1:
                    return abilityLevel2;
                case 2:
                    return abilityLevel3;
                default:
                    return null;
            }
        }

        public void UpdateButtonsColumn()
        {
            // Both prices come from the same owned count. With startCost 200, startEvolveCost 1,
            // multiplier 1.5 and two owned, this gives 450 and 2 (2.25 truncated).
            int priceOfNextPassive = GetNextPassiveStatCost(startCost);
            int priceOfNextEvolvePassive = GetNextPassiveStatCost(startEvolveCost);

            // At the cap, the price labels are hidden rather than updated, so they keep their last
            // text.
            if (statList.Count >= maxCount)
            {
                cost.SetActive(false);
                addButton.interactable = false;
            }
            else
            {
                cost.SetActive(true);
                addButton.interactable = true;
                nextPriceLabel.text = string.Format("{0}", priceOfNextPassive);
                nextEvolvePriceLabel.text = string.Format("{0}", priceOfNextEvolvePassive);
            }
        }

        public void UpdateValuesColumn()
        {
            foreach (Transform child in iconContainer)
            {
                // Destroy is deferred to the end of the frame, so iterating the container while
                // queuing removals does not skip children.
                Destroy(child.gameObject);
            }

            int itemsCount = statList.Count();
            for (int i = 0; i < maxCount; i++)
            {
                GameObject icon = Instantiate(iconPrefab, iconContainer);
                // Decrementing before the test leaves the first count icons in the prefab colour
                // and dims the rest. For example, with 2 owned and maxCount 5, icons 3 to 5 are
                // dimmed.
                itemsCount--;
                if (itemsCount < 0)
                {
                    icon.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                }
            }
        }

        public void UpdateInfoColumn()
        {
            int count = statList.Count();
            string info = string.Empty;
            // A statType matching no case leaves info empty, which clears the label.
            switch (statType)
            {
                case "Life":
                    // Shows a base of 3 plus one life per owned passive.
                    info = string.Format("{0}: {1}", statType, 3 + count);
                    break;
                case "Attack":
                    info = string.Format("{0}: {1}", statType, 1 + (player.damageMultiplier * count));
                    break;
                case "Speed":
                    // The speed gain is shown as a fraction of base movement speed, which the P2
                    // format multiplies by 100. For example, count 2, speedMultiplier 0.5 and base
                    // 5 give 0.2, shown as 20.00 percent in the current culture's format.
                    info = string.Format("{0}: {1:P2}\nTime: +{2}", statType, ((float)(count * player.speedMultiplier) / player.movementSpeed.GetBaseValue()), count * player.timeMultiplier);
                    break;
                case "Size":
                    info = string.Format("{0}: {1}%", statType, player.sizeMultiplier * count);
                    break;
                case "Ability":
                    info = string.Format("{0}: {1}%", statType, count * 10);
                    break;  
            }

            infoText.text = info;
        }

        public PassiveStat GetLastPassiveStat()
        {
            // Picks the entry with the highest price, or the default value when the list is empty.
            return statList.OrderByDescending(x => x.price).FirstOrDefault();
        }

        public int GetNextPassiveStatCost(float startValue)
        {
            // Only the number of entries matters: the result is startValue times multiplier to the
            // power of the count, cast to int, which truncates toward zero.
            foreach (PassiveStat passive in statList)
            {
                startValue *= multiplier;
            }
            return (int)startValue;
        }

        public void AddButtonClick()
        {
            // Both prices are computed before anything is spent, from the list as it stands before
            // the purchase.
            int evolves = GetNextPassiveStatCost(startEvolveCost);
            int adapts = GetNextPassiveStatCost(startCost);
            // When the game is purchased, no evolve points are needed and only the adapts check
            // applies. Otherwise both checks must pass, and evolves are subtracted only after the
            // adapts check, so a failed purchase spends nothing. No adapts are deducted in this
            // method.
            if(!Singleton<GameSettings>.Instance.IsPurchased())
            {
                if (Singleton<GameSettings>.Instance.CanConsumeEvolves(evolves))
                {
                    if (PlayerStats.GetAvailableAdapts() < adapts)
                    {
                        if (OnInsufficientAdapts != null)
                        {
                            OnInsufficientAdapts();
                        }
                        SoundManager.PlaySingle(onFailSound);
                        return;
                    }
                    Singleton<GameSettings>.Instance.EvolvePoints -= evolves;
                }
                else
                {
                    SoundManager.PlaySingle(onFailSound);
                    return;
                }
            }
            else
            {
                if (PlayerStats.GetAvailableAdapts() < adapts)
                {
                    SoundManager.PlaySingle(onFailSound);
                    if (OnInsufficientAdapts != null)
                    {
                        OnInsufficientAdapts();
                    }
                    return;
                }
            }

            SoundManager.PlaySingle(onClickSound);

            PassiveStat stat;
            if (isAbility)
            {
                // The first ability bought becomes the secondary ability, but only when the stored
                // value equals the empty string.
                if(Singleton<GameSettings>.Instance.SecondaryAbility == string.Empty)
                {
                    Singleton<GameSettings>.Instance.SecondaryAbility = statType;
                }
                // Recomputed from the pre-add list, so these equal the prices checked above.
                stat = new PassiveStat { type = statType, price = GetNextPassiveStatCost(startCost), evolvePrice = GetNextPassiveStatCost(startEvolveCost)};
            }
            else
            {
                stat = new PassiveStat { type = statType, price = GetNextPassiveStatCost(startCost), evolvePrice = GetNextPassiveStatCost(startEvolveCost)};
            }

            PlayerStats.AddPassiveStat(stat);
            // Reloading the list here means the achievement below receives the new count.
            UpdateRow();

            if(achievement != null)
            {
                if (!achievement.IsCompleted())
                {
                    // Reports the new total owned of this type as progress, and only while the
                    // achievement is incomplete.
                    achievement.UpdateAchievement(statList.Count, false);
                }
            }


            if (OnPassiveAdded != null)
            {
                OnPassiveAdded();
            }
        }

        public void RemoveButtonClick()
        {
            Debug.Log(GetLastPassiveStat());
            // Removes the highest-priced entry. No evolve points are refunded here.
            PlayerStats.RemovePassiveStat(GetLastPassiveStat());
            UpdateRow();
        }
    }
}
