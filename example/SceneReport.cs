using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// What the player would see, as text: money, fisher state, depth and catch labels, the upgrade
/// buttons, the scene around the hook, and each open popup with its texts.
/// </summary>
public static class SceneReport
{
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    static string Label(object text) => "\"" + ((Text)text).text + "\"";

    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    static bool OnScreen(Component c) => System.Math.Abs(((RectTransform)c.transform).anchoredPosition.x) < 5000;

    public static string Show()
    {
        if (Find<GameSystem>() == null) return SampleScene.Show();
        var game = Find<GameSystem>();
        var fisher = Find<Fisher>();
        var ui = Find<UIManager>();
        var music = (AudioSource)Get(Find<MusicManager>(), "BGM");
        var report = new StringBuilder();
        report.AppendLine("== " + F(Time.time) + " s: money " + Label(Get(game, "TextMoney")) + " (saved " + game.NowMomneyText() + ")"
            + " | state " + fisher.NowState + " | period " + Find<BackgroundControl>().Now
            + " | music " + (music.clip == null ? "none" : music.clip.name) + (music.mute ? " (muted)" : string.Empty)
            + " | sounds " + (((AudioSource)Get(Find<MusicManager>(), "Sound")).mute ? "muted" : "on"));
        report.AppendLine("   depth " + Label(Get(fisher, "TextDeep")) + " | catch " + Label(Get(fisher, "TextReward"))
            + " | drag tip " + (OnScreen(fisher.RectTransformTipsDragMove) ? "shown" : "hidden")
            + " | double-tap tip " + (OnScreen(TipsDoubleClick.Instance) ? "shown" : "hidden")
            + " | skin " + new[] { "", "1", "2", "3" }.First(s => ((GameObject)Get(fisher, "GameObjectHolyFisher" + s)).activeSelf).PadLeft(1, '0'));
        foreach (var upgrade in new[] { "Deep", "Reward", "Offline" })
        {
            var button = (Button)Get(ui, "ButtonBuy" + upgrade);
            report.AppendLine("   buy " + upgrade.ToLowerInvariant() + " " + Label(Get(ui, "Text" + upgrade)) + " cost " + Label(Get(ui, "Text" + upgrade + "Cost"))
                + (button.interactable ? " (can buy)" : " (grey)"));
        }
        var camera = Camera.main;
        var line = Find<FishingLine>();
        report.AppendLine("   camera y " + F(camera.transform.position.y) + " colour " + camera.backgroundColor
            + " | map y " + F(game.TransformFishMap.position.y) + " | scale y " + F(Find<ScaleGroup>().transform.position.y)
            + " | line end " + ((LineRenderer)Get(line, "LineRendererFishingLine")).GetPosition(1) + " hook point " + ((Transform)Get(line, "TransformHookPoint")).position);
        var fish = Object.FindObjectsOfType<FishObject>();
        var creatures = Object.FindObjectsOfType<CheckInCamera>();
        report.AppendLine("   fish " + fish.Length + " (" + string.Join(", ", fish.GroupBy(f => f.NowState).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count()))
            + "), golden " + fish.Count(f => f.IsGolden) + " | bubbles " + Object.FindObjectsOfType<BubbleObject>().Length
            + " | creatures playing " + creatures.Count(c => ((UnityArmatureComponent)Get(c, "UnityArmatureComponent")).animation.isPlaying) + "/" + creatures.Length
            + " | sky " + ((SpriteRenderer)Get(Find<BackgroundSky>(), "SpriteRendererSky")).sprite?.name);
        var moneyGroup = (RectTransform)Get(fisher, "RectTransformMoneyGroup");
        if (OnScreen(moneyGroup))
        {
            report.AppendLine("   reward group: " + string.Join(", ", Texts(moneyGroup)));
        }
        foreach (var popup in Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name.StartsWith("Popup") || m is TimeSkip))
        {
            if (!OnScreen(popup)) continue;
            var buttons = popup.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("GameObjectButton"))
                .Select(f => f.Name.Substring("GameObject".Length) + (((GameObject)f.GetValue(popup)).activeSelf ? string.Empty : " (hidden)"));
            report.AppendLine("   popup " + popup.GetType().Name + ": " + string.Join(", ", Texts(popup.transform).Concat(buttons)));
        }
        return report.ToString().TrimEnd();
    }

    static IEnumerable<string> Texts(Transform root) =>
        root.GetComponentsInTree<Text>().Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0).Select(t => t.name + " " + Label(t));

    public static IEnumerable<T> GetComponentsInTree<T>(this Transform root)
    {
        foreach (var own in root.GetComponents<T>()) yield return own;
        for (int i = 0; i < root.childCount; i++)
        {
            foreach (var found in root.GetChild(i).GetComponentsInTree<T>()) yield return found;
        }
    }
}
