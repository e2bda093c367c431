/*
 * Keeps a button interactable only while every listed ValidatedInputField matches, checking each
 * frame; an empty list counts as valid. When AllowWhenPushDisabled is set and neither Firebase nor
 * Amazon push is enabled, the component disables itself and leaves the button as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(Button))]
	public class ValidatedInputDependent : MonoBehaviour {
		public bool AllowWhenPushDisabled;

		public ValidatedInputField[] ValidatedInputFields;

		Button button;

		void Start() {
			if (AllowWhenPushDisabled && !PushNotificationsEnabled()) {
				enabled = false;
				return;
			}

			button = GetComponent<Button>();
		}

		void Update() {
			bool allValid = true;
			foreach (var i in ValidatedInputFields) {
				if (!i.IsValid()) {
					allValid = false;
					break;
				}
			}
			button.interactable = allValid;
		}

		bool PushNotificationsEnabled() {
			return Settings.Instance.PushNotificationsEnabledFirebase || Settings.Instance.PushNotificationsEnabledAmazon;
		}
	}
}
