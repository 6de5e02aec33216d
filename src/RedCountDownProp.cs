/*
 * Pooled UI widget that sits over a world point on a canvas, showing a draining countdown fill and
 * a short hit pulse with a mask. The constructor fetches the images and parents the background
 * under the given transform. It converts the world position to canvas-local space via the screen.
 * The background and content images are public fields.
 */
using UnityEngine;

using UnityEngine.UI;

using DG.Tweening;

 

public class RedCountDownProp : WPoolUIComponent

{

    public Image _imgBg;

    public Image _imgContent;

    Image imgMask;

    public RedCountDownProp(Transform parent, Vector2 worldPosition, Camera worldCamera, Canvas curCanvas) : base("RedCountDownProp", parent)

    {

        _imgBg = GetComponentInNode<Image>("RedCountDownProp");

        _imgContent = GetComponentInNode<Image>("CountDownContent");

        _imgBg.transform.SetParent(parent);

        _imgBg.transform.localScale = Vector3.one;

        _imgBg.rectTransform.localRotation = Quaternion.identity;

        imgMask = GetComponentInNode<Image>("CountDownMask");

        Vector2 canvasPos;

        // Goes from world to screen with worldCamera, then to the canvas rect's local space with
        // the canvas's own camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(curCanvas.transform as RectTransform, worldCamera.WorldToScreenPoint(worldPosition), curCanvas.worldCamera, out canvasPos);

        _imgBg.transform.localPosition = canvasPos;

    }

 

 

    public override void DoDestroy()

    {

        // A repeated call logs an error and returns, so base teardown runs once.
        if (isDestroyed)

        {

            Debug.LogError("WLogic 已经销毁过~");

            return;

        }

 

        base.DoDestroy();

    }

 

 

    /// <summary>

    /// 显示倒计时

    /// </summary>

    public void ShowBuffCountDown(float time)

    {

        Debug.Log("show con time is  " + time);

        // Linear tween from time to 0 over time seconds; the fill is the remaining fraction, e.g.
        // time 4, after 1 s value 3 and fill 0.75.
        DOVirtual.Float(time, 0, time, (value) =>

        {

            _imgContent.fillAmount = value / time;

        }).SetEase(Ease.Linear);

    }

 

 

 

    public void ShowHitEffect()

    {

        // The mask shows during a 0.2 s scale-up to 1.2x and a 0.2 s return, then hides.
        imgMask.gameObject.SetActive(true);

        gameObject.transform.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(() =>

        {

            gameObject.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>

            {

                imgMask.gameObject.SetActive(false);

            });

 

        });

    }

 

 

 

}
