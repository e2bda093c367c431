/*
 * Pops up a floating reward label for one caught fish. SetData parents the label, fills in the
 * icon, rank word and profit, then uses DOTween to move it upward, fade it out and destroy it.
 * Start plays the money sound and turns the profit text white when the background is at night.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardElement : MonoBehaviour
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageIcon;
    [SerializeField]
    private Text TextProfit;
    [SerializeField]
    private Text TextRank;

    private string ID = string.Empty;

    private void Start()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.MoneyAdd);
        if (SingletonMono<BackgroundControl>.Instance.Now == RealWorldTime.Night)
        {
            this.TextProfit.color = Color.white;
        }
    }
    public void SetData(string id, bool isGolden, RectTransform rectTransformParent)
    {
        this.ID = id;

        this.RectTransformThis.SetParent(rectTransformParent, false);
        // Starts 100 units below the parent's anchor; the tween below lifts it 400 units to y 300
        // over half a second.
        this.RectTransformThis.anchoredPosition = Vector2.up * -100.0f;
        this.ImageIcon.sprite = Resources.Load<Sprite>("FishGet/" + SingletonTable<FishTable, FishData>.Instance.SmallIcon(this.ID));
        this.ImageIcon.SetNativeSize();
        switch (SingletonTable<FishTable, FishData>.Instance.Rank(this.ID))
        {
            case (int)Rank.稀有:
                this.TextRank.text = " rare";
                this.TextRank.color = new Color(0.211764708f, 0.28627452f, 1f, 1f);
                break;
            case (int)Rank.史詩:
                this.TextRank.text = " epic";
                this.TextRank.color = new Color(0.7019608f, 0.07058824f, 0.99607843f, 1f);
                break;
        }
        // Golden replaces the rank word and colour set above. A Rank.平民 fish that is not golden
        // keeps the prefab's rank text.
        if (isGolden == true)
        {
            this.TextRank.text = " golden";
            this.TextRank.color = Color.yellow;
            this.ImageIcon.color = Color.yellow;
        }

        var profitValue = SingletonTable<FishTable, FishData>.Instance.Profit(this.ID);
        if (PlayerPrefsManager.IsAlwaysDouble == true) profitValue = profitValue * 2;
        // The two doublings stack: a profit of 50 with both set shows +DigitMoney(200).
        if (isGolden == true) profitValue = profitValue * 2;
        this.TextProfit.text = "+" + SingletonMono<GameSystem>.Instance.DigitMoney(profitValue);

        this.RectTransformThis.DOAnchorPosY(this.RectTransformThis.anchoredPosition.y + 400.0f, 0.5f).OnComplete(this.AfterFinishMove);
    }
    private void AfterFinishMove()
    {
        this.TextProfit.DOFade(0.0f, 0.3f);
        this.TextRank.DOFade(0.0f, 0.3f);
        // Only the icon's fade carries the callback. All three fades last 0.3 s, so the object is
        // destroyed as they end.
        this.ImageIcon.DOFade(0.0f, 0.3f).OnComplete(this.AfterFinishColor);
    }
    private void AfterFinishColor()
    {
        Destroy(this.gameObject);
    }
}
