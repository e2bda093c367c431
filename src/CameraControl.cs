/*
 * Moves the main camera after each update and tints its background by the fish map's height. The
 * camera follows the hook during a throw and rests at the origin otherwise. ColorCheck caps every
 * channel at ColorDefault, which is also the starting background color.
 */
using UnityEngine;

public class CameraControl : UpdateMono
{
    [SerializeField]
    private Camera CameraMain;
    [SerializeField]
    private Transform TransformCamera;

    [SerializeField]
    private Transform TransformFishMap;

    [SerializeField]
    private Fisher Fisher;

    [SerializeField]
    private Transform TransformHook;

    public Color ColorDefault = Color.white;

    private float FixY;

    private void Start()
    {
        SingletonMono<UpdateManager>.Instance.AddMono(this);
        CameraMain.backgroundColor = ColorDefault;
        FixY = Time.deltaTime * 50f;
    }

    public override void LateUpdateDo()
    {
        // Idle and the three result states hold the camera still. Every other state places it 3
        // units above the hook at z = -10.
        if (Fisher.NowState != FishingNowState.Idle
            && Fisher.NowState != FishingNowState.Total
            && Fisher.NowState != FishingNowState.TotalPlayFishAward
            && Fisher.NowState != FishingNowState.TotalShowNewFish)
        {
            TransformCamera.position = (TransformHook.position.y + 3f) * Vector3.up + -10f * Vector3.forward;
        }
        else
        {
            TransformCamera.position = -10f * Vector3.forward;
        }

        float mapY = TransformFishMap.position.y;
        // The color darkens as the fish map moves up. With FixY = 1 (a 0.02 s first frame times
        // 50) and mapY = 100, r = 90/255 and g = 125/255. FixY is sampled once in Start, so it
        // depends on the length of the first frame.
        float r = (190f - mapY * FixY) / 255f;
        float g = (225f - mapY * FixY) / 255f;
        float b = CameraMain.backgroundColor.b;

        // Blue is recomputed only while red or green is still above zero. Once both drop to zero
        // or below, blue keeps last frame's value, which is about 30/255 when FixY is 1.
        if (r > 0f || g > 0f)
        {
            b = (255f - mapY * FixY) / 255f;
        }
        CameraMain.backgroundColor = ColorCheck(new Color(r, g, b));
    }

    /// <summary>
    /// Only upper limits are applied, so a low or negative map y that would push a channel past
    /// ColorDefault is cut back.
    /// </summary>
    private Color ColorCheck(Color color)
    {
        if (color.r > ColorDefault.r)
        {
            color.r = ColorDefault.r;
        }
        if (color.g > ColorDefault.g)
        {
            color.g = ColorDefault.g;
        }
        if (color.b > ColorDefault.b)
        {
            color.b = ColorDefault.b;
        }
        return color;
    }
}
