/*
 * Registers with UpdateManager and gives each scale element two numbers derived from its index. In
 * LateUpdateDo it keeps the group's world y on the fish map's y while holding its own x and
 * zeroing z.
 */
using UnityEngine;

public class ScaleGroup : UpdateMono {
    #region Serialize Field
    [SerializeField]
    private RectTransform RectTransformThis = default;
    [SerializeField]
    private Transform TransformFishMap = default;
    [SerializeField]
    private ScaleElement[] ScaleElements = default;
    #endregion

    #region Basic Function
    private void Start() {
        SingletonMono<UpdateManager>.Instance.AddMono(this);
        this.SetElements();
    }

    private void SetElements() {
        for (int i = 0; i < this.ScaleElements.Length; i++) {
            // Element i gets (-28 - 50i, 50(i + 1)). Index 0 gets (-28, 50) and index 2 gets
            // (-128, 150).
            this.ScaleElements[i].SetData(-28 - (i * 50), (i + 1) * 50);
        }
    }
    #endregion

    #region Override Function
    public override void LateUpdateDo() {
        this.RectTransformThis.position = Vector3.right * this.RectTransformThis.position.x + Vector3.up * this.TransformFishMap.position.y + Vector3.forward * 0f;
        // This second step zeroes the anchored z while keeping anchored x and y.
        this.RectTransformThis.anchoredPosition3D = Vector3.right * this.RectTransformThis.anchoredPosition3D.x + Vector3.up * this.RectTransformThis.anchoredPosition3D.y + Vector3.forward * 0f;
    }
    #endregion
}
