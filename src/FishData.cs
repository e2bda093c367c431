/// <summary>
/// One row of the fish table (Resources/Table/FishTable). Rank is 0 common, 1 rare, 2 epic; Rate is
/// the golden chance in percent; CD is the rare and epic cooldown in minutes.
/// </summary>
public class FishData
{
    public string ID;
    public string Name;
    public string NameLocal;
    public string InfoLocal;
    public string SmallIcon;
    public float Size;
    public float Rate;
    public float DeepMin;
    public float DeepMax;
    public float Speed;
    public float PivotX;
    public float PivotY;
    public float HookUpAngle;
    public float PictureScale;
    public float GameScale;
    public byte Rank;
    public byte Path;
    public long Profit;
    public int AppearMorning;
    public int AppearEvening;
    public int AppearNight;
    public int AppearCount;
    public int MaxCount;
    public int CD;
}
