/*
 * Switches the sky sprite per period and toggles the star object and the four cloud-group objects.
 * Morning and evening show clouds and hide stars, and night does the reverse. Unlike
 * BackgroundCloud, it switches whole GameObjects on and off.
 */
using UnityEngine;

public class BackgroundSky : GameBackground
{
    [SerializeField]
    private SpriteRenderer SpriteRendererSky;
    [SerializeField]
    private GameObject GameObjectStar;
    [SerializeField]
    private GameObject GameObjectCloud1Group;
    [SerializeField]
    private GameObject GameObjectCloud2Group;
    [SerializeField]
    private GameObject GameObjectCloud3Group;
    [SerializeField]
    private GameObject GameObjectCloud4Group;

    [SerializeField]
    private Sprite SpriteSkyMorning;
    [SerializeField]
    private Sprite SpriteSkyEvening;
    [SerializeField]
    private Sprite SpriteSkyNight;

    private void Start()
    {
        
    }

    public override void SetBackgroundMorning()
    {
        SpriteRendererSky.sprite = SpriteSkyMorning;
        GameObjectStar.SetActive(false);
        ActiveCloud(true);
    }

    public override void SetBackgroundEvening()
    {
        SpriteRendererSky.sprite = SpriteSkyEvening;
        GameObjectStar.SetActive(false);
        ActiveCloud(true);
    }

    public override void SetBackgroundNight()
    {
        SpriteRendererSky.sprite = SpriteSkyNight;
        // Stars and cloud groups are always set in opposite states, so they never show together.
        GameObjectStar.SetActive(true);
        ActiveCloud(false);
    }

    /// <summary>
    /// Applies one flag to all four groups, so they can't be shown separately.
    /// </summary>
    private void ActiveCloud(bool active)
    {
        GameObjectCloud1Group.SetActive(active);
        GameObjectCloud2Group.SetActive(active);
        GameObjectCloud3Group.SetActive(active);
        GameObjectCloud4Group.SetActive(active);
    }
}
