/*
 * Keeps its object inactive until Manager reports that it is initialized, then reactivates the
 * object and unsubscribes. If Manager is already initialized in Start, nothing changes.
 */
using UnityEngine;

namespace UTNotifications {
	public class WaitForInitialized : MonoBehaviour {
		void Start() {
			// Hide the UI until the manager is initialized
			if (!Manager.Instance.Initialized) {
				Manager.Instance.OnInitialized += OnInitialized;
				gameObject.SetActive(false);
			}
		}

		void OnDestroy() {
			// The null check avoids touching the manager when it no longer exists at teardown.
			if (Manager.Instance != null) {
				Manager.Instance.OnInitialized -= OnInitialized;
			}
		}

		void OnInitialized() {
			gameObject.SetActive(true);
			Manager.Instance.OnInitialized -= OnInitialized;
		}
	}
}
