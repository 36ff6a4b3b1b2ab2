/*
 * On Start, scales the object toward targetScale over time with the chosen ease, then yoyos back
 * and forth without end because the loop count is -1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAni : MonoBehaviour 
{
    public Vector3 targetScale;
    public float time;
    public Ease ease;

    public void Start()
    {
        transform.DOScale(targetScale, time).SetEase(ease).Play().SetLoops(-1, LoopType.Yoyo);
    }
}
