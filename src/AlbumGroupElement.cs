/*
 * Builds one album page of up to eight AlbumElement clones from a prefab template, taking fish ids
 * from the table's ListID in order. After the save changes it can refresh all of them.
 */
using UnityEngine;

public class AlbumGroupElement : MonoBehaviour
{
    [SerializeField]
    private RectTransform RectTransformThis;

    [SerializeField]
    private GameObject PrefabAlbumElement;

    private AlbumElement[] AlbumElements;
    private int Page;

    private void Start()
    {
    }
    public void SetData(int page)
    {
        this.Page = page;

        // Page 2 takes indices 16 to 23; with 20 ids, max clips to 20 and four slots are made.
        int min = 8 * this.Page;
        int max = min + 8;
        if (max >= SingletonTable<FishTable, FishData>.Instance.ListID.Count) max = SingletonTable<FishTable, FishData>.Instance.ListID.Count;

        this.AlbumElements = new AlbumElement[max - min];
        for (int i = min; i < max; i++)
        {
            this.AlbumElements[i - min] = this.CloneAlbumElement(SingletonTable<FishTable, FishData>.Instance.ListID[i]);
        }

        // The template is destroyed once the clones exist, so the group has no template for
        // another SetData.
        Destroy(this.PrefabAlbumElement);
    }
    private AlbumElement CloneAlbumElement(string id)
    {
        var newGo = Instantiate(this.PrefabAlbumElement, this.RectTransformThis);
        var element = newGo.GetComponent<AlbumElement>();
        element.SetData(id);
        return element;
    }

    public void RunShowHave()
    {
        for (int i = 0; i < this.AlbumElements.Length; i++)
        {
            this.AlbumElements[i].CheckShowHave();
            this.AlbumElements[i].CheckShowStar();
        }
    }
}
