/*
 * Builds a DOTween sequence that moves and rotates the target, then squashes its Y scale, and
 * plays it yoyo four times.
 */
using UnityEngine;

using DG.Tweening;

 

public class Sequences : MonoBehaviour

{

    public Transform target;

 

 

    void Start()

    {

 

        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(target.DOMoveY(2, 1));

        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));

        mySequence.Append(target.DOScaleY(0.2f, 1));

        // Duration(true) is read before loops are set, so the X move spans the two appended
        // seconds from time 0.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration(true)).SetRelative());

        mySequence.SetLoops(4, LoopType.Yoyo);

    }

}
