/*
 * Drifts the cloud left to x = -800 at 20 units a second, jumps it back to 800 and repeats; from
 * 800 one pass takes (800 + 800) / 20 = 80 s.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class MainCloud : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(CloudAni());
    }

    IEnumerator CloudAni()
    {
        float time = (transform.localPosition.x + 800) / 20;
        transform.DOLocalMoveX(-800, time).OnComplete(() =>
        {
            transform.localPosition = new Vector2(800, transform.localPosition.y);
        });
        yield return new WaitForSeconds(time);
        StartCoroutine(CloudAni());
    }
}
