/*
 * Swaps the cloud sprites to match the time of day. Eight renderers form four pairs: each plain
 * renderer and its "_1" partner always get the same sprite. Morning and evening pick from matching
 * four-slot arrays, while night clears every renderer instead of using a night set. The controller
 * calls the three overrides, and nothing else in the class keeps state.
 */
using UnityEngine;

public class BackgroundCloud : GameBackground
{
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud1;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud1_1;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud2;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud2_1;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud3;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud3_1;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud4;
    [SerializeField]
    private SpriteRenderer SpriteRendererCloud4_1;

    /// <summary>
    /// Slot i feeds cloud pair i+1 (slot 0 goes to Cloud1 and Cloud1_1), so each array needs at
    /// least four entries assigned or the setters throw IndexOutOfRangeException.
    /// </summary>
    [SerializeField]
    private Sprite[] SpritesCloudMorning = new Sprite[4];
    [SerializeField]
    private Sprite[] SpritesCloudEvening = new Sprite[4];

    private void Start()
    {
        
    }

    public override void SetBackgroundMorning()
    {
        SpriteRendererCloud1.sprite = SpritesCloudMorning[0];
        SpriteRendererCloud2.sprite = SpritesCloudMorning[1];
        SpriteRendererCloud3.sprite = SpritesCloudMorning[2];
        SpriteRendererCloud4.sprite = SpritesCloudMorning[3];

        // The partners repeat the indices used above, so a pair can never show different sprites.
        SpriteRendererCloud1_1.sprite = SpritesCloudMorning[0];
        SpriteRendererCloud2_1.sprite = SpritesCloudMorning[1];
        SpriteRendererCloud3_1.sprite = SpritesCloudMorning[2];
        SpriteRendererCloud4_1.sprite = SpritesCloudMorning[3];
    }

    public override void SetBackgroundEvening()
    {
        SpriteRendererCloud1.sprite = SpritesCloudEvening[0];
        SpriteRendererCloud2.sprite = SpritesCloudEvening[1];
        SpriteRendererCloud3.sprite = SpritesCloudEvening[2];
        SpriteRendererCloud4.sprite = SpritesCloudEvening[3];

        SpriteRendererCloud1_1.sprite = SpritesCloudEvening[0];
        SpriteRendererCloud2_1.sprite = SpritesCloudEvening[1];
        SpriteRendererCloud3_1.sprite = SpritesCloudEvening[2];
        SpriteRendererCloud4_1.sprite = SpritesCloudEvening[3];
    }

    public override void SetBackgroundNight()
    {
        // A null sprite makes a SpriteRenderer draw nothing, so at night the clouds vanish while
        // their objects stay active.
        SpriteRendererCloud1.sprite = null;
        SpriteRendererCloud2.sprite = null;
        SpriteRendererCloud3.sprite = null;
        SpriteRendererCloud4.sprite = null;
        
        SpriteRendererCloud1_1.sprite = null;
        SpriteRendererCloud2_1.sprite = null;
        SpriteRendererCloud3_1.sprite = null;
        SpriteRendererCloud4_1.sprite = null;
    }
}
