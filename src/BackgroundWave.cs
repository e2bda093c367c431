/*
 * Swaps the wave art to match the time of day when the base class's morning, evening or night
 * setter is called. The four renderers form two pairs. Each setter gives both _1 renderers the
 * first sprite for that period and both _2 renderers the second, so the two pairs show the same
 * art after every call. Start does nothing, so the renderers keep their scene sprites until one of
 * the three setters runs.
 */
using UnityEngine;

public class BackgroundWave : GameBackground
{
    [SerializeField]
    private SpriteRenderer SpriteRendererWave1_1;
    [SerializeField]
    private SpriteRenderer SpriteRendererWave1_2;
    [SerializeField]
    private SpriteRenderer SpriteRendererWave2_1;
    [SerializeField]
    private SpriteRenderer SpriteRendererWave2_2;

    [SerializeField]
    private Sprite SpriteWaveMorning_1;
    [SerializeField]
    private Sprite SpriteWaveMorning_2;
    [SerializeField]
    private Sprite SpriteWaveEvening_1;
    [SerializeField]
    private Sprite SpriteWaveEvening_2;
    [SerializeField]
    private Sprite SpriteWaveNight_1;
    [SerializeField]
    private Sprite SpriteWaveNight_2;

    private void Start()
    {
        
    }

    public override void SetBackgroundMorning()
    {
        SpriteRendererWave1_1.sprite = SpriteWaveMorning_1;
        SpriteRendererWave1_2.sprite = SpriteWaveMorning_2;
        SpriteRendererWave2_1.sprite = SpriteWaveMorning_1;
        SpriteRendererWave2_2.sprite = SpriteWaveMorning_2;
    }

    public override void SetBackgroundEvening()
    {
        SpriteRendererWave1_1.sprite = SpriteWaveEvening_1;
        SpriteRendererWave1_2.sprite = SpriteWaveEvening_2;
        SpriteRendererWave2_1.sprite = SpriteWaveEvening_1;
        SpriteRendererWave2_2.sprite = SpriteWaveEvening_2;
    }

    public override void SetBackgroundNight()
    {
        SpriteRendererWave1_1.sprite = SpriteWaveNight_1;
        SpriteRendererWave1_2.sprite = SpriteWaveNight_2;
        SpriteRendererWave2_1.sprite = SpriteWaveNight_1;
        SpriteRendererWave2_2.sprite = SpriteWaveNight_2;
    }
}
