/*
 * Persists a toggle's state in PlayerPrefs under a key from SampleUtils.UniqueName, loading it in
 * Awake and saving on every change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(Toggle))]
	public class RememberValueToggle : MonoBehaviour {
		Toggle toggle;

		string uniqueName;

		void Awake() {
			toggle = GetComponent<Toggle>();

			uniqueName = SampleUtils.UniqueName(transform);

			// use the current state as a default
			toggle.isOn = PlayerPrefs.GetInt(uniqueName, (toggle.isOn ? 1 : 0)) == 0 ? false : true;

			toggle.onValueChanged.AddListener(OnValueChanged);
		}

		void OnValueChanged(bool value) {
			PlayerPrefs.SetInt(uniqueName, value ? 1 : 0);
		}
	}
}
