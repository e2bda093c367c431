/*
 * Checks an input field's text against RequiredPattern and shows the child object named
 * "Incorrect" while the text does not match. Awake builds the regex and subscribes to changes;
 * Start runs the first check on the initial text.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(InputField))]
	public class ValidatedInputField : MonoBehaviour {
		public string RequiredPattern;

		Regex regex;
		InputField inputField;

		GameObject incorrect;

		public bool IsValid() {
			// IsMatch succeeds when the pattern matches anywhere in the text, unless the pattern
			// is anchored.
			return regex.IsMatch(inputField.text);
		}

		public string text {
			get { return inputField.text; }
			set { inputField.text = value; }
		}

		void Awake() {
			regex = new Regex(RequiredPattern);

			inputField = GetComponent<InputField>();
			incorrect = transform.Find("Incorrect").gameObject;

			inputField.onValueChanged.AddListener(OnValueChanged);
		}

		void Start() {
			OnValueChanged(inputField.text);
		}

		void OnValueChanged(string value) {
			incorrect.SetActive(!IsValid());
		}
	}
}
