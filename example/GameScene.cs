/*
 * Builds the whole game scene in code: it creates each object with SceneKit's Make or Ui, then
 * links the objects together, setting named fields through Set and reading them back through Get.
 * A few shared objects are made once and handed to many components: the fish map, the money text,
 * the fisher, the money group and the game group. The order of creation matters, because later
 * steps look up earlier objects by type with FindObjectOfType. The gift's buff icons are scaled
 * only after FillPlaceholders has run. Prefabs for fish, reward rows and bubbles come from
 * Engine.BuildPrefab lambdas, and resource loads under Fish and FishUI are answered by
 * ArmaturePrefab.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scene as the scene file would hold it: every game component, the shared objects wired
/// once, the prefabs, and blank placeholder art. Popups start at x = 10000.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Host.Load calls this after resetting statics and before Engine.Wake and the first
    /// Engine.Frame, so every link made here is in place before any component gets its first frame.
    /// </summary>
    public static void Build()
    {
        // The camera sits 10 units toward negative z, so it looks at the z = 0 plane where
        // everything else here is placed.
        var camera = Make("Main Camera", null, typeof(Camera));
        camera.transform.position = new Vector3(0, 0, -10);

        // GameSystem comes first so its Awake loads the save before any other script reads it, and
        // the music before the background, which starts the first track.
        var gameSystem = Make("GameSystem", null, typeof(GameSystem)).GetComponent<GameSystem>();
        var music = Make("MusicManager", null, typeof(MusicManager)).GetComponent<MusicManager>();
        var background = Make("BackgroundControl", null, typeof(BackgroundControl)).GetComponent<BackgroundControl>();

        // Several components share the fish map: GameSystem, Fisher, CameraControl and ScaleGroup.
        // It is also the parent of the sea creatures, so moving it moves all of them together.
        var fishMap = Make("FishMap").transform;
        fishMap.position = new Vector3(0, -25, 0);
        gameSystem.TransformFishMap = fishMap;

        // All three canvases are Ui objects at the origin, and they are told apart only by name
        // and by the children attached to them below.
        var canvasMain = Ui("CanvasMain", null, 0, 0, typeof(Canvas));
        var canvasGame = Ui("CanvasGame", null, 0, 0, typeof(Canvas));
        var canvasPopup = Ui("CanvasPopup", null, 0, 0, typeof(Canvas));
        // This one Text is the money display for GameSystem, BackgroundControl and UIManager
        // alike.
        var textMoney = Ui("TextMoney", canvasMain, 0, 800, typeof(Text)).GetComponent<Text>();
        Set(gameSystem, "TextMoney", textMoney);

        // The fisher, its hook (Hook, trigger collider, Fisher's Rigidbody2DHook and hinge) and the
        // group the caught fish hang from.
        var fisher = Make("Fisher", null, typeof(Fisher)).GetComponent<Fisher>();
        fisher.transform.position = new Vector3(0, 2, 0);
        // The hook's Rigidbody2D goes to Fisher, and its trigger collider and Hook script link
        // back to the fisher and the fish group.
        var hook = Make("Hook", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HingeJoint2D), typeof(Hook));
        hook.transform.position = new Vector3(0, -3, 0);
        hook.GetComponent<CircleCollider2D>().isTrigger = true;
        var hookPoint = Make("HookPoint", hook.transform).transform;
        // The fish group gets a Dynamic body with zero gravity scale, so it moves only when a
        // joint or a script drives it, never by falling.
        var fishGroup = Make("GetFishGroup", null, typeof(Rigidbody2D));
        fishGroup.transform.position = new Vector3(0, -6.25f, 0);
        var fishGroupBody = fishGroup.GetComponent<Rigidbody2D>();
        fishGroupBody.bodyType = RigidbodyType2D.Dynamic;
        fishGroupBody.gravityScale = 0;
        var hinge = hook.GetComponent<HingeJoint2D>();
        hinge.connectedBody = fishGroupBody;
        // The hinge from the hook to the fish group starts disabled, which leaves the group loose
        // until Fisher switches it on through HingeJoint2DHook.
        hinge.enabled = false;
        fisher.Rigidbody2DHook = hook.GetComponent<Rigidbody2D>();
        fisher.HingeJoint2DHook = hinge;
        fisher.Rigidbody2DGetFishGroup = fishGroupBody;
        fisher.TransformGetFishGroup = fishGroup.transform;
        fisher.TransformFishMap = fishMap;
        Set(fisher, "TransformHookPoint", hookPoint);
        Set(hook.GetComponent<Hook>(), "Fisher", fisher);
        Set(hook.GetComponent<Hook>(), "TransformGetFishGroup", fishGroup.transform);
        // Four fisher skins are made as children of the fisher. The suffix is empty for i = 0, so
        // the objects are HolyFisher, HolyFisher1, HolyFisher2 and HolyFisher3, and they fill the
        // fields GameObjectHolyFisher… and UnityArmatureComponentFisher… with the same suffixes.
        for (int i = 0; i < 4; i++)
        {
            string suffix = i == 0 ? string.Empty : i.ToString();
            var skin = Make("HolyFisher" + suffix, fisher.transform, typeof(UnityArmatureComponent), typeof(MeshRenderer));
            Set(fisher, "GameObjectHolyFisher" + suffix, skin);
            Set(fisher, "UnityArmatureComponentFisher" + suffix, skin.GetComponent<UnityArmatureComponent>());
        }
        // The drag tip is parked at x = 10000. Host's tap check refuses anything whose anchored x
        // is 5000 or more away, so the tip can't be tapped until it is moved on screen.
        var tipsDragMove = Ui("TipsDragMove", canvasGame, 10000, 0);
        fisher.RectTransformTipsDragMove = tipsDragMove;
        fisher.TrailRendererHand = Make("TrailHand", tipsDragMove, typeof(TrailRenderer)).GetComponent<TrailRenderer>();
        // The hand trail is a child of the drag tip and starts disabled, so it draws nothing until
        // switched on.
        fisher.TrailRendererHand.enabled = false;

        // One reward money group for Fisher, UIManager, both total popups and the total count-up.
        var moneyGroup = Ui("MoneyGroup", canvasMain, 0, 300);
        Set(fisher, "RectTransformMoneyGroup", moneyGroup);
        // The count-up text is a child of the money group, so it moves and scales with the group
        // that Fisher, UIManager and the popups share.
        var totalTween = Make("TotalTween", moneyGroup, typeof(TotalTween)).GetComponent<TotalTween>();
        var textTotal = Ui("TextTotalTween", moneyGroup, 0, 0, typeof(Text));
        Set(totalTween, "TextTotalTween", textTotal.GetComponent<Text>());
        Set(totalTween, "RectTransformTotalTween", textTotal);

        // The game group holds the depth, tick and reward displays, and the same group is given to
        // UIManager as RectTransformGameGroup.
        var gameGroup = Ui("GameGroup", canvasGame);
        Set(fisher, "TextDeep", Ui("TextDeep", gameGroup, 0, 700, typeof(Text)).GetComponent<Text>());
        Set(fisher, "ImageTicks", Ui("ImageTicks", gameGroup, 0, 650, typeof(Image)).GetComponent<Image>());
        Set(fisher, "TextReward", Ui("TextReward", gameGroup, 0, 600, typeof(Text)).GetComponent<Text>());
        Set(fisher, "PrefabRewardElement", RewardElementPrefab());

        var spawner = Make("FishSpawner", null, typeof(FishSpawner)).GetComponent<FishSpawner>();
        // FishSpawner gets the fish prefab built once here; the prefab's parts are set up in
        // FishPrefab below.
        spawner.PrefabFish = FishPrefab();
        // ArmaturePrefab is registered as the builder for the Fish and FishUI resource folders,
        // and each requested name becomes a blank armature object.
        Resources.RegisterPrefabs("Fish", ArmaturePrefab);
        Resources.RegisterPrefabs("FishUI", ArmaturePrefab);

        // The fishing line is a child of the fisher, offset to (1.5, 1), and it shares the hook
        // point with Fisher so both track the same spot on the hook.
        var line = Make("FishingLine", fisher.transform, typeof(LineRenderer), typeof(FishingLine));
        line.transform.localPosition = new Vector3(1.5f, 1, 0);
        Set(line.GetComponent<FishingLine>(), "LineRendererFishingLine", line.GetComponent<LineRenderer>());
        Set(line.GetComponent<FishingLine>(), "TransformHookPoint", hookPoint);

        var cameraControl = Make("CameraControl", null, typeof(CameraControl)).GetComponent<CameraControl>();
        Set(cameraControl, "CameraMain", camera.GetComponent<Camera>());
        Set(cameraControl, "TransformCamera", camera.transform);
        Set(cameraControl, "TransformFishMap", fishMap);
        Set(cameraControl, "Fisher", fisher);
        Set(cameraControl, "TransformHook", hook.transform);

        // The depth scale starts where its labels line up with the map's depths.
        var scaleGroup = Make("ScaleGroup", null, typeof(RectTransform), typeof(ScaleGroup)).GetComponent<ScaleGroup>();
        scaleGroup.transform.position = new Vector3(-7, 22, 0);
        Set(scaleGroup, "RectTransformThis", scaleGroup.transform);
        Set(scaleGroup, "TransformFishMap", fishMap);
        // Five scale elements are made, ScaleElement0 to ScaleElement4, as children of the scale
        // group. Each is linked to its own RectTransform, its GameObject and a child TextScale,
        // and the array keeps the order they were made in.
        Set(scaleGroup, "ScaleElements", Enumerable.Range(0, 5).Select(i =>
        {
            var element = Ui("ScaleElement" + i, scaleGroup.transform, 0, 0, typeof(ScaleElement)).GetComponent<ScaleElement>();
            Set(element, "RectTransformThis", element.transform);
            Set(element, "TextScale", Ui("TextScale", element.transform, 0, 0, typeof(Text)).GetComponent<Text>());
            element.GameObjectThis = element.gameObject;
            return element;
        }).ToArray());

        // BubbleSpawner gets a bubble prefab and the fisher; the bubble's own link is set in
        // BubblePrefab.
        var bubbles = Make("BubbleSpawner", null, typeof(BubbleSpawner)).GetComponent<BubbleSpawner>();
        Set(bubbles, "PrefabBubbleObject", BubblePrefab());
        Set(bubbles, "Fisher", fisher);

        // A few sea creatures whose armatures play only while on screen.
        foreach (var (x, depth) in new[] { (-4f, 40f), (4f, 90f), (-3f, 160f) })
        {
            // Each creature is named after its depth and placed at y = -depth under the fish map.
            // For example, (4, 90) becomes SeaCreature90 at local (4, -90), which is world y =
            // -115 given the map's -25.
            var creature = Make("SeaCreature" + depth, fishMap, typeof(UnityArmatureComponent), typeof(MeshRenderer), typeof(CheckInCamera));
            creature.transform.localPosition = new Vector3(x, -depth, 0);
            Set(creature.GetComponent<CheckInCamera>(), "UnityArmatureComponent", creature.GetComponent<UnityArmatureComponent>());
        }

        Set(background, "CameraControl", cameraControl);
        Set(background, "BackgroundSky", Make("Sky", null, typeof(BackgroundSky)).GetComponent<BackgroundSky>());
        Set(background, "BackgroundCloud", Make("Clouds", null, typeof(BackgroundCloud)).GetComponent<BackgroundCloud>());
        Set(background, "BackgroundMountain", Make("Mountains", null, typeof(BackgroundMountain)).GetComponent<BackgroundMountain>());
        Set(background, "BackgroundWave", Make("Waves", null, typeof(BackgroundWave)).GetComponent<BackgroundWave>());
        Set(background, "TextMoney", textMoney);
        Set(background, "Fisher", fisher);

        // Background music and sound effects use separate AudioSource children of the music
        // manager.
        Set(music, "BGM", Make("BGM", music.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(music, "Sound", Make("Sound", music.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        // Every BGMName value except None gets one BGMData, while every SoundName value gets a
        // SoundData, None included if it exists. Each clip is named after its enum value.
        Set(music, "ListBGM", Enum.GetValues(typeof(BGMName)).Cast<BGMName>().Where(n => n != BGMName.None)
            .Select(n => new BGMData { Name = n, AudioClip = new AudioClip(n.ToString()) }).ToArray());
        Set(music, "ListSound", Enum.GetValues(typeof(SoundName)).Cast<SoundName>()
            .Select(n => new SoundData { Name = n, AudioClip = new AudioClip(n.ToString()) }).ToArray());

        // The main screen: upgrade buttons, settings, album and shop, and the play area.
        var ui = Make("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        var mainGroup = Ui("MainGroup", canvasMain);
        Set(ui, "Fisher", fisher);
        Set(ui, "RectTransformMainGroup", mainGroup);
        Set(ui, "RectTransformMoneyGroup", moneyGroup);
        Set(ui, "RectTransformGameGroup", gameGroup);
        Set(ui, "TextMoney", textMoney);
        Set(ui, "MaterialGrayScale", new Material("GrayScale"));
        Set(ui, "GameObjectTapPlay", Ui("TapPlay", mainGroup, 0, 0, typeof(Image)).gameObject);
        // Three buy buttons are placed at x = -300, 0 and 300, all at y = -700. Each fills five
        // UIManager fields named from the upgrade: for Deep these are GameObjectButtonBuyDeep,
        // ButtonBuyDeep, ImageIconDeep, TextDeep and TextDeepCost.
        foreach (var (upgrade, x) in new[] { ("Deep", -300f), ("Reward", 0f), ("Offline", 300f) })
        {
            var button = Ui("ButtonBuy" + upgrade, mainGroup, x, -700, typeof(Image), typeof(Button));
            Set(ui, "GameObjectButtonBuy" + upgrade, button.gameObject);
            Set(ui, "ButtonBuy" + upgrade, button.GetComponent<Button>());
            Set(ui, "ImageIcon" + upgrade, Ui("ImageIcon" + upgrade, button, 0, 50, typeof(Image)).GetComponent<Image>());
            Set(ui, "Text" + upgrade, Ui("Text" + upgrade, button, 0, 0, typeof(Text)).GetComponent<Text>());
            Set(ui, "Text" + upgrade + "Cost", Ui("Text" + upgrade + "Cost", button, 0, -50, typeof(Text)).GetComponent<Text>());
        }
        // The reward button was stored only by field name, so it is read back through Get. It is
        // cast to RectTransform because Ui made it, and the fish icon is added 80 units above its
        // centre.
        Set(ui, "ImageFishIcon", Ui("ImageFishIcon", (RectTransform)((GameObject)Get(ui, "GameObjectButtonBuyReward")).transform, 0, 80, typeof(Image)).GetComponent<Image>());
        Set(ui, "GameObjectButtonSetting", Ui("ButtonSetting", mainGroup, 450, 850, typeof(Image)).gameObject);
        // The album and shop buttons start parked off screen at x = 10000, and UIManager gets both
        // their GameObject and their RectTransform.
        var albumButton = Ui("ButtonAlbum", mainGroup, 10000, 0, typeof(Image));
        Set(ui, "GameObjectButtonAlbum", albumButton.gameObject);
        Set(ui, "RectTransformButtonAlbum", albumButton);
        var shopButton = Ui("ButtonIAP", mainGroup, 10000, 0, typeof(Image));
        Set(ui, "GameObjectButtonIAP", shopButton.gameObject);
        Set(ui, "RectTransformButtonIAP", shopButton);

        // The ads loading panel is parked on the popup canvas, so it is drawn above the main and
        // game canvases.
        var ads = Make("AdsManager", null, typeof(AdsManager)).GetComponent<AdsManager>();
        Set(ads, "Fisher", fisher);
        Set(ads, "RectTransformLoading", Ui("AdsLoading", canvasPopup, 10000, 0));
        // These managers are created without any links; only their components are added.
        Make("IAPManager", null, typeof(IAPManager));
        Make("NotificationManager", null, typeof(NotificationManager));
        Set(Make("InputKeyControl", null, typeof(InputKeyControl)).GetComponent<InputKeyControl>(), "Fisher", fisher);
        Make("GameEventManager", null, typeof(GameEventManager));
        var timeSkip = Ui("TimeSkip", canvasPopup, 10000, 0, typeof(TimeSkip)).GetComponent<TimeSkip>();
        Set(timeSkip, "RectTransformThis", timeSkip.transform);
        Ui("TipsDoubleClick", canvasGame, 10000, 0, typeof(TipsDoubleClick));

        // The popups, bottom first: the album's card and gift over the album, the rate popup over all.
        foreach (var type in new[] { typeof(PopupTotal), typeof(PopupTotalNoDouble), typeof(PopupOffline), typeof(PopupAlbum),
            typeof(PopupShare), typeof(PopupOpenGift), typeof(PopupTipsTime), typeof(PopupIAP), typeof(PopupSetting),
            typeof(PopupQuit), typeof(PopupRate) })
        {
            // Each popup is its own RectTransform, parked at x = 10000.
            var popup = Ui(type.Name, canvasPopup, 10000, 0, type).GetComponent(type);
            // Each popup's RectTransformThis points to its own transform.
            Set(popup, "RectTransformThis", popup.transform);
            // Fisher and the money group are set only on popup types where FieldOf finds a field
            // with that name, so one loop can serve popups with different fields.
            if (FieldOf(type, "Fisher") != null) Set(popup, "Fisher", fisher);
            if (FieldOf(type, "RectTransformMoneyGroup") != null) Set(popup, "RectTransformMoneyGroup", moneyGroup);
        }
        // The loop only keeps a plain Component, so the share, album and gift popups are found
        // again by type. This works because the loop made exactly one of each.
        var share = UnityEngine.Object.FindObjectOfType<PopupShare>();
        Set(share, "CanvasMain", canvasMain.GetComponent<Canvas>());
        Set(share, "CanvasGame", canvasGame.GetComponent<Canvas>());
        // BuildAlbum has to run after the popup loop, since it needs the PopupAlbum made there.
        BuildAlbum(UnityEngine.Object.FindObjectOfType<PopupAlbum>());
        var gift = UnityEngine.Object.FindObjectOfType<PopupOpenGift>();
        // The gift's check button is a child of the gift, 400 units below its centre.
        var check = Ui("ButtonCheck", gift.transform, 0, -400, typeof(Image));
        Set(gift, "RectTransformButtonCheck", check);
        Set(gift, "GameObjectButtonCheck", check.gameObject);

        // FillPlaceholders is passed the MonoBehaviours that exist at this point, so any component
        // created after this call is not passed to it.
        FillPlaceholders(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>());
        // The perk icons start hidden: the gift grows only the one it grants.
        foreach (var buff in (RectTransform[])Get(gift, "RectTransformsBuff")) buff.localScale = Vector3.zero;
    }

    static void BuildAlbum(PopupAlbum album)
    {
        // The album's ScrollRect and MyScrollSnap sit on one object, and its content is a child
        // named Content.
        var scroll = Ui("ScrollRectAlbum", album.transform, 0, 0, typeof(ScrollRect), typeof(MyScrollSnap));
        scroll.GetComponent<ScrollRect>().content = Ui("Content", scroll);
        Set(album, "ScrollRectAlbum", scroll.GetComponent<ScrollRect>());
        Set(album, "MyScrollSnap", scroll.GetComponent<MyScrollSnap>());
        Set(album, "RectTransformPageDotGroup", Ui("PageDotGroup", album.transform, 0, -600));
        var reward = Ui("ImageGetReward", album.transform, 300, -500, typeof(Image));
        Set(album, "GameObjectImageGetReward", reward.gameObject);
        Set(album, "ImageGetReward", reward.GetComponent<Image>());

        // The templates the album clones and then destroys: a page dot, and a page holding one
        // album element whose Button calls AlbumElement.ShowShare, as the inspector sets it.
        Set(album, "PrefabPageDot", Ui("PageDot", album.transform, 0, 0, typeof(Image)).gameObject);
        // The page template holds one album element. Both stay children of the album, and both are
        // also stored as the prefabs it clones.
        var page = Ui("AlbumGroupElement", album.transform, 0, 0, typeof(AlbumGroupElement));
        var element = Ui("AlbumElement", page, 0, 0, typeof(Image), typeof(Button), typeof(AlbumElement));
        var albumElement = element.GetComponent<AlbumElement>();
        Set(albumElement, "ImageRankBack", element.GetComponent<Image>());
        Set(albumElement, "ImageFish", Ui("ImageFish", element, 0, 0, typeof(Image)).GetComponent<Image>());
        Set(albumElement, "ImageStar", Ui("ImageStar", element, 40, 40, typeof(Image)).GetComponent<Image>());
        Set(albumElement, "MaterialSingleColor", new Material("SingleColor"));
        // The click is added as a persistent listener on the element, so every clone made from
        // this template carries the same ShowShare call.
        element.GetComponent<Button>().onClick.AddPersistentListener(albumElement, "ShowShare");
        Set(page.GetComponent<AlbumGroupElement>(), "RectTransformThis", page);
        Set(page.GetComponent<AlbumGroupElement>(), "PrefabAlbumElement", element.gameObject);
        Set(album, "PrefabAlbumGroupElement", page.gameObject);
    }

    /// <summary>
    /// The fish is a trigger circle of radius 1, so it detects overlaps without pushing other
    /// bodies.
    /// </summary>
    static GameObject FishPrefab() => Engine.BuildPrefab(() =>
    {
        var fish = Make("Fish", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(FishObject));
        fish.GetComponent<CircleCollider2D>().isTrigger = true;
        fish.GetComponent<CircleCollider2D>().radius = 1f;
        var fishObject = fish.GetComponent<FishObject>();
        fishObject.Rigidbody2DFish = fish.GetComponent<Rigidbody2D>();
        fishObject.TransformFish = fish.transform;
        // The golden effect is made with no parent and stored as a prefab field, not as a child of
        // the fish.
        Set(fishObject, "PrefabGoldenEffect", Make("GoldenEffect", null, typeof(SpriteRenderer)));
        return fish;
    });

    /// <summary>Blank placeholder art for Fish/… and FishUI/…: an armature with a mesh renderer.</summary>
    static GameObject ArmaturePrefab(string name) =>
        Make(name, null, typeof(UnityArmatureComponent), typeof(MeshRenderer));

    /// <summary>
    /// Within the reward row, the icon sits at x = -60 and both texts at x = 40, with the rank 40
    /// units below the profit. The row's GameObject is returned as the prefab.
    /// </summary>
    static GameObject RewardElementPrefab() => Engine.BuildPrefab(() =>
    {
        var rect = Ui("RewardElement", null, 0, 0, typeof(RewardElement));
        var element = rect.GetComponent<RewardElement>();
        Set(element, "RectTransformThis", rect);
        Set(element, "ImageIcon", Ui("ImageIcon", rect, -60, 0, typeof(Image)).GetComponent<Image>());
        Set(element, "TextProfit", Ui("TextProfit", rect, 40, 0, typeof(Text)).GetComponent<Text>());
        Set(element, "TextRank", Ui("TextRank", rect, 40, -40, typeof(Text)).GetComponent<Text>());
        return rect.gameObject;
    });

    /// <summary>
    /// The bubble's TransformThis points to its own transform.
    /// </summary>
    static GameObject BubblePrefab() => Engine.BuildPrefab(() =>
    {
        var bubble = Make("Bubble", null, typeof(SpriteRenderer), typeof(BubbleObject));
        Set(bubble.GetComponent<BubbleObject>(), "TransformThis", bubble.transform);
        return bubble;
    });
}
