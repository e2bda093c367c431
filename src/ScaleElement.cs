/*
 * Places a depth marker label at a world height and writes the depth as a negative metre count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleElement : MonoBehaviour
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Text TextScale;

    public GameObject GameObjectThis;

    private void Start()
    {
    }
    public void SetData(float worldPosY, int meter)
    {
        // Keeps world x, takes the given y and sets world z to 0.
        this.RectTransformThis.position = (this.RectTransformThis.position.x * Vector3.right + worldPosY * Vector3.up);
        this.RectTransformThis.anchoredPosition3D = (Vector3.right * 0.0f) + (Vector3.up * this.RectTransformThis.anchoredPosition3D.y) + (Vector3.forward * 0.0f);
        // A meter of 30 reads -30m.
        this.TextScale.text = "-" + meter + "m";
    }
}
