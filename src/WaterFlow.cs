/*
 * Scrolls water strips endlessly: left strips move toward x -1920 and right strips toward 1920 at
 * 100 units a second, then jump back to their start and repeat. In Pool mode, passing the game
 * lowers the object to local y -400 over 8 seconds, showing each aniGo object only while it sits
 * below the water.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class WaterFlow : MonoBehaviour
{
    public GameObject[] leftWater;
    public GameObject[] rightWater;
    public GameObject[] aniGo;

    void Start()
    {
        for (int i = 0; i < leftWater.Length; i++)
        {
            StartCoroutine(WaterAni(leftWater[i], -1920, 1280));
        }
        for (int i = 0; i < rightWater.Length; i++)
        {
            StartCoroutine(WaterAni(rightWater[i], 1920, -1280));
        }

        if (ManagerData.Instance.gameMode == GameMode.Pool)
        {
            // Only in Pool mode. OnPassGame is cleared so that draining is the only win effect.
            GameController.OnPassGame = null;
            GameController.OnPassGame += WaterReduce;
        }
    }

    IEnumerator WaterAni(GameObject water, int targetX, int startX)
    {
        // Duration is distance over 100. Example: from 1280 to -1920 is 3200 units, so 32 seconds.
        float time = (Mathf.Abs(water.transform.localPosition.x - targetX)) / 100.0f;
        water.transform.DOLocalMoveX(targetX, time).Play();
        yield return new WaitForSeconds(time);
        water.transform.localPosition = new Vector3(startX, 0, 0);
        // Each pass starts a fresh coroutine instead of looping inside this one.
        StartCoroutine(WaterAni(water, targetX, startX));
    }

    void WaterReduce()
    {
        transform.DOLocalMoveY(-400, 8).Play().SetEase(Ease.Linear).OnUpdate(() => 
        {
            for (int i = 0; i < aniGo.Length; i++)
            {
                // Checked every tween update, so objects switch on one by one as the level drops
                // past them.
                aniGo[i].SetActive(aniGo[i].transform.localPosition.y < transform.localPosition.y);
            }
        });
    }
}
