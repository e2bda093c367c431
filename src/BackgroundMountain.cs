/*
 * Sets the mountain sprites for each time of day from three four-slot arrays, one per period.
 * Unlike the clouds, night has its own sprite set rather than clearing the renderers. Six
 * renderers share four slots: the first four map one-to-one, and the last two reuse slot 0. All
 * three overrides follow the same mapping, so changing it means editing each one.
 */
using UnityEngine;

public class BackgroundMountain : GameBackground
{
    [SerializeField]
    private SpriteRenderer SpriteRendererMountain1;
    [SerializeField]
    private SpriteRenderer SpriteRendererMountain2;
    [SerializeField]
    private SpriteRenderer SpriteRendererMountain3;
    [SerializeField]
    private SpriteRenderer SpriteRendererMountain4;
    [SerializeField]
    private SpriteRenderer SpriteRendererMountain5;
    [SerializeField]
    private SpriteRenderer SpriteRendererMountain6;

    /// <summary>
    /// Every setter reads indices 0 to 3, so all three arrays need four assigned entries.
    /// </summary>
    [SerializeField]
    private Sprite[] SpritesMountainMorning = new Sprite[4];
    [SerializeField]
    private Sprite[] SpritesMountainEvening = new Sprite[4];
    [SerializeField]
    private Sprite[] SpritesMountainNight = new Sprite[4];

    private void Start()
    {

    }

    public override void SetBackgroundMorning()
    {
        SpriteRendererMountain1.sprite = SpritesMountainMorning[0];
        SpriteRendererMountain2.sprite = SpritesMountainMorning[1];
        SpriteRendererMountain3.sprite = SpritesMountainMorning[2];
        SpriteRendererMountain4.sprite = SpritesMountainMorning[3];
        // Mountains 5 and 6 show the same sprite as Mountain1 in every period.
        SpriteRendererMountain5.sprite = SpritesMountainMorning[0];
        SpriteRendererMountain6.sprite = SpritesMountainMorning[0];
    }

    public override void SetBackgroundEvening()
    {
        SpriteRendererMountain1.sprite = SpritesMountainEvening[0];
        SpriteRendererMountain2.sprite = SpritesMountainEvening[1];
        SpriteRendererMountain3.sprite = SpritesMountainEvening[2];
        SpriteRendererMountain4.sprite = SpritesMountainEvening[3];
        SpriteRendererMountain5.sprite = SpritesMountainEvening[0];
        SpriteRendererMountain6.sprite = SpritesMountainEvening[0];
    }

    public override void SetBackgroundNight()
    {
        SpriteRendererMountain1.sprite = SpritesMountainNight[0];
        SpriteRendererMountain2.sprite = SpritesMountainNight[1];
        SpriteRendererMountain3.sprite = SpritesMountainNight[2];
        SpriteRendererMountain4.sprite = SpritesMountainNight[3];
        SpriteRendererMountain5.sprite = SpritesMountainNight[0];
        SpriteRendererMountain6.sprite = SpritesMountainNight[0];
    }
}
