/*
 * Pooled floating score text placed over a world point on a canvas; ShowByFlow fades it in while
 * it rises, then destroys it. The constructor sets the content and colour, and reparents the text.
 * DoClean clears the text and detaches it so a reused instance starts empty.
 */
using UnityEngine;

using UnityEngine.UI;


using DG.Tweening;

 

public class TextAddScoreComponent : WPoolUIComponent

{

    Text _text;

    Color _curColor;

 

    public TextAddScoreComponent(Transform parent, Vector2 worldPosition, string content, Color textColor,Camera worldCamera, Canvas curCanvas) : base("Text_addScore", parent)

    {

        _text = GetComponentInNode<Text>("Text_addScore");

        // _curColor keeps the RGB so the fade can change only alpha.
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

        // Alpha goes 0 to 1 over 1.2 s while the text rises 150 over 1.5 s, so it stays fully
        // visible for the last 0.3 s before DoDestroy.
        DOVirtual.Float(0, 1, 1.2f, (alpha) =>

        {

            _text.color = new Color(_curColor.r, _curColor.g, _curColor.b, alpha);

        });

        gameObject.transform.DOBlendableLocalMoveBy(new Vector2(0, 150), 1.5f).OnComplete(()=> { DoDestroy(); });

    }

    public override void DoClean()

    {

        _text.text = string.Empty;

        _text.transform.SetParent(null);

        base.DoClean();

    }

}
