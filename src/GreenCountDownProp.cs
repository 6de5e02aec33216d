/*
 * Pooled UI widget that sits over a world point on a canvas and shows a draining fill countdown
 * and a short pulse when hit. The constructor finds the background, content and mask images and
 * parents the background under the given transform. It converts the world position through the
 * screen to canvas-local space. ShowBuffCountDown and ShowHitEffect then drive DOTween animations
 * on those images. DoDestroy guards against running its teardown twice.
 */
using UnityEngine;

using UnityEngine.UI;

using DG.Tweening;

 

public class GreenCountDownProp : WPoolUIComponent

{

    Image imgBg;

    Image imgContent;

    Image imgMask;

    public GreenCountDownProp(Transform parent, Vector2 worldPosition, Camera worldCamera, Canvas curCanvas) : base("GreenCountDownProp", parent)

    {

        ImgBg = GetComponentInNode<Image>("GreenCountDownProp");

        ImgContent = GetComponentInNode<Image>("CountDownContent");

        imgMask = GetComponentInNode<Image>("CountDownMask");

        ImgBg.transform.SetParent(parent);

        ImgBg.transform.localScale = Vector3.one;

        ImgBg.rectTransform.localRotation = Quaternion.identity;

        Vector2 canvasPos;

        // Projects the world point to screen pixels with worldCamera, then into the canvas rect's
        // local space using the canvas's own camera, so the widget lands over the world object.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(curCanvas.transform as RectTransform, worldCamera.WorldToScreenPoint(worldPosition), curCanvas.worldCamera, out canvasPos);

        ImgBg.transform.localPosition = canvasPos;

        ImgBg.name = typeof(GreenCountDownProp).ToString();

    }

 

    public Image ImgBg

    {

        get

        {

            return imgBg;

        }

 

        set

        {

            imgBg = value;

        }

    }

 

    public Image ImgContent

    {

        get

        {

            return imgContent;

        }

 

        set

        {

            imgContent = value;

        }

    }

 

    /// <summary>

    /// 显示倒计时

    /// </summary>

    public void ShowBuffCountDown(float time)

    {

        Debug.Log("show con time is  " + time);

        // Tweens a value from time down to 0 over time seconds with a linear ease, so the fill
        // drains from 1 to 0; e.g. time 5, after 2 s value is 3 and fillAmount 0.6.
        DOVirtual.Float(time, 0, time, (value) =>

        {

            ImgContent.fillAmount = value / time;

        }).SetEase(Ease.Linear);

    }

 

 

    public void ShowHitEffect()

    {

        imgMask.gameObject.SetActive(true);

        // Shows the mask, grows to 1.2x in 0.2 s, shrinks back in 0.2 s, then hides the mask, so
        // the whole pulse takes 0.4 s.
        gameObject.transform.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(() =>

        {

            gameObject.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>

            {

                imgMask.gameObject.SetActive(false);

            });

        });

    }

 

    public override void DoDestroy()

    {

        // A second call logs an error and returns, so base.DoDestroy runs only once.
        if (isDestroyed)

        {

            Debug.LogError("WLogic 已经销毁过~");

            return;

        }

 

        base.DoDestroy();

    }

 

 

}
