/*
 * Pooled UI popup that flies gold icons away from a world point on a canvas and then destroys
 * itself. The constructor places the background over the world position and hides all three icons.
 * It then starts ShowByFlow at once, so the animation begins on creation. ShowByFlow picks one
 * upward icon when count is 1, and a left/right pair for any other count. DoClean puts the icons
 * back to hidden, opaque and centred, so a reused instance starts from the same state the
 * constructor expects.
 */
using UnityEngine;

using UnityEngine.UI;


 

using DG.Tweening;

 

public class ImgAddGoldComponent : WPoolUIComponent

{

    Image _Img_addGoldLeft;

    RectTransform _addGoldBG;

    Image _Img_addGoldRight;

    Image _Img_addGoldUp;

    Color _curColor;

    /// <summary>
    /// Starting distance, in local units, of each icon from the background's centre before it moves
    /// outward.
    /// </summary>
    const int _startOffset = 50;

 

    public ImgAddGoldComponent(Transform parent, Vector2 worldPosition,Camera worldCamera,Canvas curCanvas, int count) : base("Img_addGold", parent)

    {

        _addGoldBG = GetComponentInNode<RectTransform>("Img_addGold");

        _addGoldBG.transform.SetParent(parent);

        _addGoldBG.transform.localScale = Vector3.one;

        _addGoldBG.localRotation = Quaternion.identity;

        _Img_addGoldLeft = GetComponentInNode<Image>("Img_addGoldLeft");

        _Img_addGoldUp = GetComponentInNode<Image>("Img_addGoldUp");

        _Img_addGoldRight = GetComponentInNode<Image>("Img_addGoldRight");

        Vector2 canvasPos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(curCanvas.transform as RectTransform, worldCamera.WorldToScreenPoint(worldPosition), curCanvas.worldCamera, out canvasPos);

        _addGoldBG.localPosition = canvasPos;

        // All icons start hidden; ShowByFlow turns on only the ones its branch animates.
        _Img_addGoldLeft.gameObject.SetActive(false);

        _Img_addGoldRight.gameObject.SetActive(false);

        _Img_addGoldUp.gameObject.SetActive(false);

        ShowByFlow(count);

 

 

    }

    public void ShowByFlow( int count)

    {

        // Only exactly 1 takes the single-icon path; 0, negatives and every value above 1 use the
        // pair.
        if (count == 1)

        {

            _Img_addGoldUp.gameObject.SetActive(true);

            _Img_addGoldUp.rectTransform.localPosition = Vector3.up * _startOffset;

            // Fades alpha from 1 to 0 over 1 s while the icon moves 150 up over 1 s, e.g. from (0,
            // 50) to (0, 200).
            DOVirtual.Float(1, 0, 1, (alpha) =>

            {

                _Img_addGoldUp.color = new Color(1, 1, 1, alpha);

            });

            _Img_addGoldUp.rectTransform.DOBlendableLocalMoveBy(new Vector2(0, 150), 1f).OnComplete(() => { DoDestroy(); });

        }

 

        else

        {

            _Img_addGoldLeft.gameObject.SetActive(true);

            _Img_addGoldRight.gameObject.SetActive(true);

            _Img_addGoldLeft.rectTransform.localPosition = Vector3.left * _startOffset;

            _Img_addGoldRight.rectTransform.localPosition = Vector3.right * _startOffset;

            DOVirtual.Float(1, 0, 1, (alpha) =>

            {

                _Img_addGoldLeft.color = new Color(1, 1, 1, alpha);

                _Img_addGoldRight.color = new Color(1, 1, 1, alpha);

            });

            _Img_addGoldLeft.rectTransform.DOBlendableLocalMoveBy(new Vector2(-150, 0), 1f);

            // Both icon moves last 1 s, so only the right one's completion calls DoDestroy, which
            // keeps teardown to one call.
            _Img_addGoldRight.rectTransform.DOBlendableLocalMoveBy(new Vector2(150, 0), 1f).OnComplete(() => { DoDestroy(); });

        }

    }

 

    public override void DoDestroy()

    {

        // A repeated call logs an error and returns, so base.DoDestroy runs once.
        if (isDestroyed)

        {

            Debug.LogError("WLogic 已经销毁过~");

            return;

        }

        base.DoDestroy();

    }

 

    public override void DoClean()

    {

        // Detaches the background from its parent and restores visibility, alpha and positions
        // before base cleanup.
        _addGoldBG.transform.SetParent(null);

        _Img_addGoldLeft.gameObject.SetActive(false);

        _Img_addGoldRight.gameObject.SetActive(false);

        _Img_addGoldUp.gameObject.SetActive(false);

        _Img_addGoldUp.color = new Color(1, 1, 1, 1);

        _Img_addGoldLeft.color = new Color(1, 1, 1, 1);

        _Img_addGoldRight.color = new Color(1, 1, 1, 1);

 

        _Img_addGoldUp.rectTransform.localPosition = Vector3.zero;

        _Img_addGoldLeft.rectTransform.localPosition = Vector3.zero;

        _Img_addGoldRight.rectTransform.localPosition = Vector3.zero;

        base.DoClean();

    }

}
