/// <summary>
/// Read-only lookups over the loaded fish table. Each accessor returns one column of the row for an
/// id, or a zero, false or empty default when the id is absent, so a missing id reads like a row of
/// zeros. GetRareCount and GetEpicCount count the ListID rows whose Rank is 1 or 2. They cache the
/// result, with -1 meaning not yet counted, so later table changes are not reflected. The Appear
/// flags are true only when the stored value equals 1.
/// </summary>
public class FishTable : SingletonTable<FishTable, FishData>
{
    int RareCount = -1;
    int EpicCount = -1;

    public int GetRareCount()
    {
        if (this.RareCount != -1) return this.RareCount;
        this.RareCount = 0;
        for (int i = 0; i < this.ListID.Count; i++)
        {
            if (this.TableData[this.ListID[i]].Rank == 1)
            {
                this.RareCount++;
            }
        }
        return this.RareCount;
    }
    public int GetEpicCount()
    {
        if (this.EpicCount != -1) return this.EpicCount;
        this.EpicCount = 0;
        for (int i = 0; i < this.ListID.Count; i++)
        {
            if (this.TableData[this.ListID[i]].Rank == 2)
            {
                this.EpicCount++;
            }
        }
        return this.EpicCount;
    }
    public string Name(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return string.Empty;
        return this.TableData[id].Name;
    }
    public float Size(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].Size;
    }
    public string NameLocal(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return string.Empty;
        return this.TableData[id].NameLocal;
    }
    public string InfoLocal(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return string.Empty;
        return this.TableData[id].InfoLocal;
    }
    public string SmallIcon(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return string.Empty;
        return this.TableData[id].SmallIcon;
    }
    public byte Rank(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0;
        return this.TableData[id].Rank;
    }
    public float Rate(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].Rate;
    }
    public long Profit(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0;
        return this.TableData[id].Profit;
    }
    public float DeepMin(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].DeepMin;
    }
    public float DeepMax(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].DeepMax;
    }
    public bool AppearMorning(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return false;
        return (this.TableData[id].AppearMorning == 1) ? true : false;
    }
    public bool AppearEvening(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return false;
        return (this.TableData[id].AppearEvening == 1) ? true : false;
    }
    public bool AppearNight(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return false;
        return (this.TableData[id].AppearNight == 1) ? true : false;
    }
    public int AppearCount(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0;
        return this.TableData[id].AppearCount;
    }
    public int MaxCount(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0;
        return this.TableData[id].MaxCount;
    }
    public int CD(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0;
        return this.TableData[id].CD;
    }
    public float Speed(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].Speed;
    }
    public float PivotX(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].PivotX;
    }
    public float PivotY(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].PivotY;
    }
    public float HookUpAngle(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].HookUpAngle;
    }
    public byte Path(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0;
        return this.TableData[id].Path;
    }
    public float PictureScale(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].PictureScale;
    }
    public float GameScale(string id)
    {
        if (this.TableData.ContainsKey(id) == false) return 0.0f;
        return this.TableData[id].GameScale;
    }
}
