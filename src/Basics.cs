/*
 * Starts two endless yoyo tweens, each moving a cube by (-2, 2, 0) relative to its start over one
 * second: one through DOMove, one through DOTween.To.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;
    // Start is called before the first frame update
    void Start()
    {
        DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2f, 2f, 0f), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2f,2f,0f), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
