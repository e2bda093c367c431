using UnityEngine;

namespace UTNotifications {
	public static class SampleUtils {
		/// <summary>
		/// The transform's path of names from the root, e.g. "Canvas/Panel/Field", so each field
		/// remembers its own value.
		/// </summary>
		public static string UniqueName(Transform transform) {
			if (transform.parent == null) {
				return transform.name;
			}
			return UniqueName(transform.parent) + "/" + transform.name;
		}
	}
}
