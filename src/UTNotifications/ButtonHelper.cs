/*
 * Grays a button's child Text while the Button is not interactable and restores the text's
 * starting color when it becomes interactable again. Update compares with the last seen state, so
 * the color is written only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(Button))]
	public class ButtonHelper : MonoBehaviour {
		Button button;
		Text text;

		Color initialColor;

		public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);

		bool lastInteractable = true;

		void Start() {
			button = GetComponent<Button>();
			text = transform.GetComponentInChildren<Text>();
			initialColor = text.color;
		}

		void Update() {
			// Update text color
			if (lastInteractable != button.interactable) {
				lastInteractable = button.interactable;
				text.color = lastInteractable ? initialColor : DisabledColor;
			}
		}
	}
}
