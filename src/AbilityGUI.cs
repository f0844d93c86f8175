/*
 * Drives one ability button's display. Each frame it reads the bound touch axis and fires the
 * ability, then draws the cooldown fill and plays a pop once charge passes the cooldown threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ControlFreak2;
using DG.Tweening;

namespace SolveTec
{
	public class AbilityGUI: MonoBehaviour
	{
		public Image iconImage;
		public Image cooldownImage;

		public Color unavailableColor;
		public Color availableColor;

		public AbilityCooldown abilityCooldown;
		public TouchButton touchButton;

		string bindingName;
		public bool available = true;

		void Update() {

			OnInput();
		}

		void Start() {
			
			// Caches the axis name of the button's first press binding, which is the name OnInput
			// polls on every frame.
			this.bindingName = touchButton.pressBinding.GetAxisElem(0).axisName;
		}

		void LateUpdate() {

			// Fill is the charge as a share of the total: a charge of 3 with a total of 6 gives a
			// half-filled image.
			this.cooldownImage.fillAmount = abilityCooldown.charge / abilityCooldown.GetTotalCooldownTime();
			
			if (this.available == false && this.abilityCooldown.charge > this.abilityCooldown.GetCooldown()) {

				this.cooldownImage.color = this.availableColor;
				this.iconImage.rectTransform.DOPunchScale(new Vector3(0.8f, 0.8f, 0.8f), 0.33f, 2, 1);
				this.available = true;
			}
		}

		public void OnInput() {

			if (CF2Input.GetAxisRaw(this.bindingName) == 1.0f) {
				abilityCooldown.UseAbility();
			}
		}
	}
}
