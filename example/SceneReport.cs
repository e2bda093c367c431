/*
 * Renders the running scene as a block of text so that runs can be compared. Show finds the game's
 * objects with FindObjectOfType and reads their private fields through SceneKit.Get. It writes a
 * line for money and audio, one for the fisher's labels and looks, one for each upgrade, one for
 * positions, and one for counts of fish and creatures, then a line for each open popup. Show hands
 * over to SampleScene.Show when the scene has no GameSystem. Objects are hidden by moving them far
 * along x, so "shown" and "open" both rest on OnScreen. Every field name passed to Get must exist;
 * a missing one gives null, and the cast or read after it throws.
 */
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
    /// <summary>
    /// Gives the first active object of the type, or null.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// The argument must be a Text, and the result is its content in quotes.
    /// </summary>
    static string Label(object text) => "\"" + ((Text)text).text + "\"";

    /// <summary>
    /// Always uses two decimals and a dot whatever the machine's locale, so 3.14159 gives "3.14".
    /// </summary>
    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// Hidden UI sits at x = 10000 (see TipsDoubleClick.Hide), so any object whose anchored x is
    /// within 5000 of zero counts as shown. The component must sit on a RectTransform.
    /// </summary>
    public static bool OnScreen(Component c) => System.Math.Abs(((RectTransform)c.transform).anchoredPosition.x) < 5000;

    public static string Show()
    {
        if (Find<GameSystem>() == null) return SampleScene.Show();
        var game = Find<GameSystem>();
        var fisher = Find<Fisher>();
        var ui = Find<UIManager>();
        var music = (AudioSource)Get(Find<MusicManager>(), "BGM");
        var report = new StringBuilder();
        // The label text can lag behind the saved amount while a gain counts up, so both are
        // printed.
        report.AppendLine("== " + F(Time.time) + " s: money " + Label(Get(game, "TextMoney")) + " (saved " + game.NowMoneyText() + ")"
            + " | state " + fisher.NowState + " | period " + Find<BackgroundControl>().Now
            + " | music " + (music.clip == null ? "none" : music.clip.name) + (music.mute ? " (muted)" : string.Empty)
            + (music.volume < 1f ? " at volume " + F(music.volume) : string.Empty)
            + " | sounds " + (((AudioSource)Get(Find<MusicManager>(), "Sound")).mute ? "muted" : "on"));
        // The skin is the first suffix whose GameObjectHolyFisher object is active, and PadLeft
        // turns the empty suffix into "0". First throws when none of the four is active. The cat
        // value is -1 when no cat object is active.
        report.AppendLine("   depth " + Label(Get(fisher, "TextDeep")) + " | catch " + Label(Get(fisher, "TextReward"))
            + " | drag tip " + (OnScreen(fisher.RectTransformTipsDragMove) ? "shown" : "hidden")
            + " | double-tap tip " + (OnScreen(TipsDoubleClick.Instance) ? "shown" : "hidden")
            + " | skin " + new[] { "", "1", "2", "3" }.First(s => ((GameObject)Get(fisher, "GameObjectHolyFisher" + s)).activeSelf).PadLeft(1, '0')
            + " | boat " + ((SpriteRenderer)Get(fisher, "SpriteRendererBoatFront")).sprite.name + " | hook " + ((SpriteRenderer)Get(fisher, "SpriteRendererHook")).sprite.name
            + " | cat " + System.Array.FindIndex((GameObject[])Get(fisher, "GameObjectsCat"), c => c.activeSelf));
        // Each upgrade name builds its field names: "Deep" reads ButtonBuyDeep, TextDeep and
        // TextDeepCost.
        foreach (var upgrade in new[] { "Deep", "Reward", "Offline" })
        {
            var button = (Button)Get(ui, "ButtonBuy" + upgrade);
            report.AppendLine("   buy " + upgrade.ToLowerInvariant() + " " + Label(Get(ui, "Text" + upgrade)) + " cost " + Label(Get(ui, "Text" + upgrade + "Cost"))
                + (button.interactable ? " (can buy)" : " (grey)"));
        }
        var camera = Camera.main;
        var line = Find<FishingLine>();
        report.AppendLine("   hook " + fisher.Rigidbody2DHook.position + " | camera y " + F(camera.transform.position.y) + " colour " + camera.backgroundColor
            + " | map y " + F(game.TransformFishMap.position.y) + " | scale y " + F(Find<ScaleGroup>().transform.position.y)
            + " | line end " + ((LineRenderer)Get(line, "LineRendererFishingLine")).GetPosition(1) + " hook point " + ((Transform)Get(line, "TransformHookPoint")).position);
        var fish = Object.FindObjectsOfType<FishObject>();
        var creatures = Object.FindObjectsOfType<CheckInCamera>();
        // Fish are grouped by state in enum order, for example "fish 3 (Idle 2, HookUp 1)".
        report.AppendLine("   fish " + fish.Length + " (" + string.Join(", ", fish.GroupBy(f => f.NowState).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count()))
            + "), golden " + fish.Count(f => f.IsGolden) + " | reward labels " + Object.FindObjectsOfType<RewardElement>().Length + " | bubbles " + Object.FindObjectsOfType<BubbleObject>().Length
            + " | creatures playing " + creatures.Count(c => ((UnityArmatureComponent)Get(c, "UnityArmatureComponent")).animation.isPlaying) + "/" + creatures.Length
            + " | sky " + ((SpriteRenderer)Get(Find<BackgroundSky>(), "SpriteRendererSky")).sprite?.name);
        if (OnScreen(Find<TimeSkip>())) report.AppendLine("   time-skip overlay on screen");
        var moneyGroup = (RectTransform)Get(fisher, "RectTransformMoneyGroup");
        // The reward group is listed only when it is on screen and holds at least one active text
        // that is not empty.
        if (OnScreen(moneyGroup) && Texts(moneyGroup).Any())
        {
            report.AppendLine("   reward group: " + string.Join(", ", Texts(moneyGroup)));
        }
        foreach (var popup in OpenPopups())
        {
            // Only non-public instance fields are read, which is where the popups keep their
            // parts.
            var fields = popup.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // A field named GameObjectButtonClose is listed as "ButtonClose", with " (hidden)"
            // added while its object is inactive.
            var buttons = fields.Where(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("GameObjectButton"))
                .Select(f => f.Name.Substring("GameObject".Length) + (((GameObject)f.GetValue(popup)).activeSelf ? string.Empty : " (hidden)"));
            // Only Image fields with a sprite are listed, as the field name followed by the
            // sprite's name.
            var icons = fields.Where(f => f.FieldType == typeof(Image) && ((Image)f.GetValue(popup)).sprite != null)
                .Select(f => f.Name + " " + ((Image)f.GetValue(popup)).sprite.name);
            report.AppendLine("   popup " + popup.GetType().Name + ": " + string.Join(", ", Texts(popup.transform).Concat(buttons).Concat(icons)));
            if (popup is PopupAlbum album) report.AppendLine(Album(album));
            // A buff counts as shown when its x scale is above zero; the indices of those buffs
            // are listed, for example "0 2".
            if (popup is PopupOpenGift gift) report.AppendLine("      gift " + ((Image)Get(gift, "ImageItem")).sprite?.name + ", buffs shown "
                + string.Join(" ", ((RectTransform[])Get(gift, "RectTransformsBuff")).Select((b, i) => b.localScale.x > 0 ? i.ToString() : null).Where(b => b != null)));
        }
        // TrimEnd removes the newline left by the last AppendLine.
        return report.ToString().TrimEnd();
    }

    /// <summary>The popups on screen, bottom first, as they stack on the popup canvas.</summary>
    public static IEnumerable<MonoBehaviour> OpenPopups() =>
        Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Namespace == null && m.GetType().Name.StartsWith("Popup") && OnScreen(m))
            .OrderBy(m => m.transform.parent == null ? 0 : System.Array.IndexOf(Enumerable.Range(0, m.transform.parent.childCount).Select(m.transform.parent.GetChild).ToArray(), m.transform));

    /// <summary>
    /// Pages are printed counting from 1. The red dot is FindIndex + 1, so 0 means no dot is red.
    /// Only the album elements under the current page's child of the content are listed.
    /// </summary>
    static string Album(PopupAlbum album)
    {
        int page = ((MyScrollSnap)Get(album, "MyScrollSnap")).NowPage;
        var dots = (List<Image>)Get(album, "ImagesPageDot");
        var elements = ((ScrollRect)Get(album, "ScrollRectAlbum")).content.GetChild(page).GetComponentsInTree<AlbumElement>();
        return "      page " + (page + 1) + " of " + dots.Count + ", red dot " + (dots.FindIndex(d => d.color == Color.red) + 1)
            + ", gift " + ((Image)Get(album, "ImageGetReward")).sprite?.name + ": "
            + string.Join(", ", elements.Select(e => Get(e, "ID") + (((Image)Get(e, "ImageFish")).material == null ? " colour" : " silhouette")
                + (((Image)Get(e, "ImageStar")).color == Color.white ? " star" : string.Empty)));
    }

    /// <summary>
    /// Inactive or empty texts are skipped, and each text that remains is written as its object's
    /// name followed by its quoted content.
    /// </summary>
    static IEnumerable<string> Texts(Transform root) =>
        root.GetComponentsInTree<Text>().Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0).Select(t => t.name + " " + Label(t));

    /// <summary>
    /// Goes depth first: the root's own components come first, then each child's subtree in child
    /// order. Unlike GetComponentsInChildren without includeInactive, this walk also visits
    /// inactive objects.
    /// </summary>
    public static IEnumerable<T> GetComponentsInTree<T>(this Transform root)
    {
        foreach (var own in root.GetComponents<T>()) yield return own;
        for (int i = 0; i < root.childCount; i++)
        {
            foreach (var found in root.GetChild(i).GetComponentsInTree<T>()) yield return found;
        }
    }
}
