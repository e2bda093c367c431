/*
 * Each LateUpdateDo recomputes the camera background from the camera's height, so deeper positions
 * give darker red and green.
 */
using UnityEngine;

public class SeaColor : UpdateMono
{
    [SerializeField]
    private Camera CameraMain;
    [SerializeField]
    private Transform TransformCamera;

    private float FixY;

    private void Start()
    {
        SingletonMono<UpdateManager>.Instance.AddMono(this);
        // FixY is set once from the first frame's delta time times 10, and every later frame uses
        // that same factor.
        FixY = Time.deltaTime * 10;
    }

    public override void LateUpdateDo()
    {
        float cameraY = TransformCamera.position.y;

        // Worked example: with FixY 0.2 and camera y of -100, red is (190 - 20) / 255 ≈ 0.67 and
        // green is (225 - 20) / 255 ≈ 0.80.
        float changeR = (190f + cameraY * FixY)/ 255;
        float changeG = (225f + cameraY * FixY) / 255;

        float changeB = CameraMain.backgroundColor.b;

        // Blue is recomputed only while red or green is still positive. Deeper than that, blue
        // keeps its last value.
        if(changeR > 0 || changeG > 0)
        {
            changeB = (255f + cameraY * FixY) / 255;
        }

       
        CameraMain.backgroundColor = new Color(changeR, changeG, changeB);
        Debug.Log(CameraMain.backgroundColor);
    }
}
