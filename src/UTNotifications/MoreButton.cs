/*
 * Toggles a popup menu. The first click instantiates PopupPrefab under the parent Canvas and adds
 * one Popup item for each MenuItems entry; the next click destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(Button))]
	public class MoreButton : MonoBehaviour {
		public struct PopupMenuItem {
			public readonly string label;
			public readonly UnityEngine.Events.UnityAction action;

			public PopupMenuItem(string label, UnityEngine.Events.UnityAction action) {
				this.label = label;
				this.action = action;
			}
		}

		public GameObject PopupPrefab;
		public PopupMenuItem[] MenuItems;

		GameObject popup;

		public static MoreButton FindInstance() {
			return FindObjectOfType<MoreButton>();
		}

		void Start() {
			var button = GetComponent<Button>();
			button.onClick.AddListener(OnClick);
		}

		void OnClick() {
			if (popup != null) {
				Destroy(popup);
				popup = null;
				return;
			}

			// Passing false keeps the prefab's local position and scale relative to the canvas
			// instead of its world placement.
			popup = Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);
			var popupComponent = popup.GetComponent<Popup>();
			foreach (var item in MenuItems) {
				popupComponent.AddItem(item.label, item.action);
			}
		}
	}
}
