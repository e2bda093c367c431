/*
 * Builds a single panel that exercises the UTNotifications sample controls, and reports their
 * state as text. Field creates each validated input together with a hidden-by-name Incorrect
 * child. The schedule button depends on the two fields Field returns. Show finds each control
 * again by component type and reads its state; it depends on the names and the static WaitingPanel
 * that Build sets, so it must run after Build.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using static SceneKit;

/// <summary>
/// The UTNotifications sample UI's controls on one panel: a schedule button whose text colour
/// follows interactable and which needs both validated fields, a more-button with a popup of items,
/// a remembered field and toggle, and a panel that waits for the notifications manager.
/// </summary>
public static class SampleScene
{
    /// <summary>
    /// Set by Build and read by Show without a null check; it is the one object Show reaches
    /// through a field, not by searching the scene.
    /// </summary>
    static GameObject WaitingPanel;

    public static void Build()
    {
        var canvas = Ui("SampleCanvas", null, 0, 0, typeof(Canvas));
        var panel = Ui("Panel", canvas);

        // The id field accepts one or more digits and starts as 42, and the minutes field accepts
        // one to three digits and starts as 5. Both start valid, while a value such as 1000 would
        // fail the minutes pattern.
        var id = Field("FieldId", panel, "^[0-9]+$", "42");
        var minutes = Field("FieldMinutes", panel, "^[0-9]{1,3}$", "5");

        // ValidatedInputDependent gets both fields, which links the schedule button to the two
        // validated inputs.
        var schedule = Ui("ButtonSchedule", panel, 0, -300, typeof(Button), typeof(ButtonHelper), typeof(ValidatedInputDependent));
        Ui("Text", schedule, 0, 0, typeof(Text)).GetComponent<Text>().text = "Schedule";
        schedule.GetComponent<ValidatedInputDependent>().ValidatedInputFields = new[] { id, minutes };

        // Each popup item is a Button with a Text child, and Show reads that child's text when it
        // lists an open popup.
        var itemPrefab = Engine.BuildPrefab(() =>
        {
            var item = Ui("Item", null, 0, 0, typeof(Button));
            Ui("Text", item, 0, 0, typeof(Text));
            return item.gameObject;
        });
        var popupPrefab = Engine.BuildPrefab(() => Ui("Popup", null, 0, 0, typeof(Popup)).gameObject);
        // ItemPrefab is set on the built popup prefab itself, so every popup MoreButton creates
        // from it gets the item template.
        popupPrefab.GetComponent<Popup>().ItemPrefab = itemPrefab;
        var more = Ui("MoreButton", panel, 400, 800, typeof(Button), typeof(MoreButton)).GetComponent<MoreButton>();
        Ui("Text", more.transform, 0, 0, typeof(Text)).GetComponent<Text>().text = "...";
        more.PopupPrefab = popupPrefab;
        // The second item schedules from UnbiasedTime's current time, so a clock offset set
        // through Host also moves when it fires.
        more.MenuItems = new[]
        {
            new MoreButton.PopupMenuItem("Cancel all", () => Manager.Instance.CancelAllNotifications()),
            new MoreButton.PopupMenuItem("Schedule in 1 h", () => Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddHours(1), "Sample", "One hour", 7)),
        };

        var title = Ui("FieldTitle", panel, 0, 300, typeof(InputField), typeof(RememberValueInputField));
        title.GetComponent<InputField>().text = "Hello";
        Ui("ToggleRepeat", panel, 0, 200, typeof(Toggle), typeof(RememberValueToggle));

        // The waiting panel is a child of the canvas rather than the panel, so its state does not
        // depend on the panel's.
        WaitingPanel = Ui("WaitingPanel", canvas, 0, -600, typeof(WaitForInitialized)).gameObject;
        Ui("Text", WaitingPanel.transform, 0, 0, typeof(Text)).GetComponent<Text>().text = "Notifications ready";
    }

    static ValidatedInputField Field(string name, RectTransform panel, string pattern, string text)
    {
        // FieldId is placed at y = 100 and any other name at y = 0.
        var field = Ui(name, panel, 0, name == "FieldId" ? 100 : 0, typeof(InputField), typeof(ValidatedInputField));
        field.GetComponent<InputField>().text = text;
        field.GetComponent<ValidatedInputField>().RequiredPattern = pattern;
        // Show finds this child by the name Incorrect and reports whether it is active, so
        // renaming it breaks Show's lookup.
        Make("Incorrect", field, typeof(Text)).GetComponent<Text>().text = "Incorrect";
        return field.GetComponent<ValidatedInputField>();
    }

    public static string Show()
    {
        var report = new StringBuilder("== " + Time.time.ToString("0.00") + " s: sample panel");
        var schedule = GameObject.FindObjectOfType<ValidatedInputDependent>();
        report.Append("\n   ButtonSchedule " + (schedule.GetComponent<Button>().interactable ? "interactable" : "not interactable")
            + ", text colour " + schedule.GetComponentInChildren<Text>().color);
        foreach (var field in GameObject.FindObjectsOfType<ValidatedInputField>())
        {
            // A field is reported as valid whenever its Incorrect child is inactive.
            report.Append("\n   " + field.name + " \"" + field.text + "\"" + (field.transform.Find("Incorrect").gameObject.activeSelf ? " Incorrect shown" : " valid"));
        }
        report.Append("\n   FieldTitle \"" + GameObject.FindObjectOfType<RememberValueInputField>().GetComponent<InputField>().text + "\""
            + " | ToggleRepeat " + (GameObject.FindObjectOfType<RememberValueToggle>().GetComponent<Toggle>().isOn ? "on" : "off"));
        var popup = GameObject.FindObjectOfType<Popup>();
        // No Popup in the scene means the menu is closed; otherwise the texts of every item in the
        // popup's tree are listed in quotes.
        report.Append("\n   more popup " + (popup == null ? "closed" : "open: " + string.Join(", ", popup.transform.GetComponentsInTree<Text>().Select(t => "\"" + t.text + "\""))));
        report.Append("\n   WaitingPanel " + (WaitingPanel.activeSelf ? "shown" : "hidden")
            + " | notifications " + (Manager.Instance.Initialized ? "initialized" : "not initialized"));
        return report.ToString();
    }
}
