/*
 * On start, initialises DOTween and moves two transforms back and forth forever by an offset of
 * (-2, 2, 0). cubeA uses the DOMove shortcut and cubeB uses the generic DOTween.To getter/setter
 * form.
 */
using UnityEngine;

using DG.Tweening;

 

public class Basics : MonoBehaviour

{

    public Transform cubeA;

    public Transform cubeB;

 

    // Use this for initialization

    void Start()

    {

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // SetRelative makes the target an offset from the start position, and -1 loops with Yoyo
        // plays forward then back without end.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

    }

}
