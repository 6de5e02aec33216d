/*
 * Pooled floating text built from the "Text_getBuff" node and placed over a world point on a
 * canvas. ShowByFlow raises it by 75 over 1 s, then fades alpha from 1 to 0 over 1 s before
 * calling DoDestroy. DoClean empties and detaches the text so a pooled instance is reused blank.
 */
using UnityEngine;

using UnityEngine.UI;



using DG.Tweening;

 

public class TextGetBuffComponent : WPoolUIComponent

{

    Text _text;

    Color _curColor;

 

    public TextGetBuffComponent(Transform parent, Vector2 worldPosition, string content, Color textColor, Camera worldCamera, Canvas curCanvas) : base("Text_getBuff", parent)

    {

        // The colour passed in is kept in _curColor so the fade keeps its RGB and changes only
        // alpha.
        _text = GetComponentInNode<Text>("Text_getBuff");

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

            // Runs after the rise ends; its completion is the only place ShowByFlow triggers
            // DoDestroy.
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

        // A repeated call returns without logging, keeping base teardown to one run.
        if (isDestroyed)

        {

            return;

        }

 

        base.DoDestroy();

    }

}
