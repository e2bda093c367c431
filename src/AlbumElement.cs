/*
 * Shows one fish slot of an album page. SetData stores the id, loads the icon from Resources under
 * Album/, then styles the slot from the player's save. Owned fish draw normally, unowned ones use
 * a single-colour material, and a golden catch shows the star. The Check methods can be run again
 * to refresh the slot after the save changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumElement : MonoBehaviour
{
    [SerializeField]
    private Image ImageRankBack;
    [SerializeField]
    private Image ImageFish;
    [SerializeField]
    private Image ImageStar;
    [SerializeField]
    private Material MaterialSingleColor;

    private string ID = string.Empty;

    private void Start()
    {

    }
    public void ShowShare()
    {
        // Sharing needs an id set by SetData and a fish the player owns; otherwise the click does
        // nothing and plays no sound.
        if (string.IsNullOrEmpty(this.ID) == true) return;
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains(this.ID) == false) return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        SingletonMono<PopupShare>.Instance.ShowPopup(this.ID);
    }
    public void SetData(string id)
    {
        this.ID = id;
        this.ImageFish.sprite = Resources.Load<Sprite>("Album/" + SingletonTable<FishTable, FishData>.Instance.SmallIcon(this.ID));
        this.ImageFish.SetNativeSize();
        this.CheckShowHave();
        this.CheckShowStar();
    }
    public void CheckShowHave()
    {
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains(this.ID) == true)
        {
            // A null material falls back to the Image's default, which undoes the single-colour
            // look.
            this.ImageFish.material = null;
        }
        else
        {
            this.ImageFish.material = this.MaterialSingleColor;
        }
    }
    public void CheckShowStar()
    {
        if (Singleton<PlayerDataSystem>.Instance.GetHaveGoldenList().Contains(this.ID) == true)
        {
            this.ImageStar.color = Color.white;
        }
        else
        {
            this.ImageStar.color = Color.clear;
        }
    }
    private void ShowRank()
    {
        var color = Color.white;
        // Ranks outside these three cases keep the back plate white.
        switch (SingletonTable<FishTable, FishData>.Instance.Rank(this.ID))
        {
            case (int)Rank.平民:
                ColorUtility.TryParseHtmlString("#e8b854", out color);
                break;
            case (int)Rank.稀有:
                ColorUtility.TryParseHtmlString("#6c74bf", out color);
                break;
            case (int)Rank.史詩:
                ColorUtility.TryParseHtmlString("#9e75b2", out color);
                break;
        }
        this.ImageRankBack.color = color;
    }
}
