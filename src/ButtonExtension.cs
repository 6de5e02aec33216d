/*
 * A Button subclass whose click override only forwards to the base Button handling.
 */
using DG.Tweening;



using UnityEngine;

using UnityEngine.UI;

 

public class ButtonExtension : Button

{

 

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)

    {

        base.OnPointerClick(eventData);

    }

}
