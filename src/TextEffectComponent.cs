/*
 * Pooled floating text over a world point, built from the same "Text_addScore" node as the score
 * text but animated differently. ShowByFlow first raises it by 75 over 1 s, then fades it out over
 * 1 s, and DoDestroy runs only after the fade, about 2 s in total. DoClean clears and detaches the
 * text for reuse.
 */
using UnityEngine;

using UnityEngine.UI;



using DG.Tweening;

 

public class TextEffectComponent : WPoolUIComponent

{

    Text _text;

    Color _curColor;

 

    public TextEffectComponent(Transform parent, Vector2 worldPosition, string content, Color textColor, Camera worldCamera, Canvas curCanvas) : base("Text_addScore", parent)

    {

        _text = GetComponentInNode<Text>("Text_addScore");

        _text.color = _curColor = textColor;

        _text.transform.SetParent(parent);

        _text.transform.localScale = Vector3.one;

        _text.rectTransform.localRotation = Quaternion.identity;

        Vector2 canvasPos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(curCanvas.transform as RectTransform, worldCamera.WorldToScreenPoint(worldPosition), curCanvas.worldCamera, out canvasPos);

        _text.transform.localPosition = canvasPos;

        _text.text = content;

    }

 

    public void ShowByFlow()

    {

        gameObject.transform.DOBlendableLocalMoveBy(new Vector2(0, 75), 1f).OnComplete(() =>

        {

            // Starts only when the rise completes, so movement and fade happen one after the
            // other.
            DOVirtual.Float(1, 0, 1f, (alpha) =>

            {

                _text.color = new Color(_curColor.r, _curColor.g, _curColor.b, alpha);

            }).OnComplete(() => { DoDestroy(); });

        });

    }

 

 

    public override void DoClean()

    {

        _text.text = string.Empty;

        _text.transform.SetParent(null);

        base.DoClean();

    }

 

    public override void DoDestroy()

    {

        // A repeated call returns silently, with no log, so base teardown runs once.
        if (isDestroyed)

        {

            return;

        }

 

        base.DoDestroy();

    }

}
