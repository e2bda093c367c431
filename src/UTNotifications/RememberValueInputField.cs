/*
 * Persists an input field's text in PlayerPrefs under a key made by SampleUtils.UniqueName. The
 * saved text is loaded in Awake and overwritten each time editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(InputField))]
	public class RememberValueInputField : MonoBehaviour {
		InputField inputField;

		string uniqueName;

		void Awake() {
			inputField = GetComponent<InputField>();

			uniqueName = SampleUtils.UniqueName(transform);

			// use the current text as a default
			inputField.text = PlayerPrefs.GetString(uniqueName, inputField.text);

			inputField.onEndEdit.AddListener(OnEndEdit);
		}

		void OnEndEdit(string value) {
			PlayerPrefs.SetString(uniqueName, value);
		}
	}
}
