using UnityEngine;

public class CBallCamera : WCamera

{

    public CBallCamera() : base(null)

    {

        gameObject.name = "游戏相机";

        camera.orthographic = true;

        camera.nearClipPlane = 0.3f;

        camera.farClipPlane = 20;

 

        float aspectRatio = (float)Screen.width / (float)Screen.height;

        float viewWidth = 7;

        // Orthographic size is half the visible height, so dividing the 7-unit width by the aspect
        // ratio fixes the view width. At 9:16 (0.5625) this gives 7 / 0.5625 / 2 + 0.2 ≈ 6.42.
        camera.orthographicSize = viewWidth / aspectRatio / 2 + 0.2f;

        // Placed at z = -1 so objects at z = 0 fall inside the 0.3 to 20 clip range.
        camera.transform.position = new Vector3(0, 0, -1);

        camera.backgroundColor = new Color(15f / 255f, 15f / 255f, 15f / 255f, 1);

        // This is every layer bit set except bit 5 (UI, value 32) and bit 31 (WDefine.Layer_Hide),
        // so those layers are not drawn by this camera.
        camera.cullingMask = 2147483615;

        camera.tag = "MainCamera";

    }

}
