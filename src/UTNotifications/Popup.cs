/*
 * Builds menu rows. Each AddItem call clones ItemPrefab as a child, writes the label into its
 * first child Text and adds the action to its first child Button's click event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	public class Popup : MonoBehaviour {
		public GameObject ItemPrefab;

		public void AddItem(string label, UnityEngine.Events.UnityAction action) {
			GameObject item = Instantiate(ItemPrefab, transform, false);
			var itemText = item.GetComponentInChildren<Text>();
			itemText.text = label;

			var button = item.GetComponentInChildren<Button>();
			button.onClick.AddListener(action);
		}
	}
}
