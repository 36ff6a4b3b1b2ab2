/*
 * Farm-mode goal pipe that cannot be rotated and opens on both left and right. It registers itself
 * as GameController's endPipe. When water reaches it, its frame animation ends by invoking
 * OnAniEnd, which starts the pass sequence: call the static pass callback, clear the tool mask,
 * wait one second, open the pass panel and return the water sound to the pool. Instead of passing
 * water on, it shows a single end spill effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PipeFarmEnd : PipeBase
{
    public Sprite[] waterAniSprite; //农场关卡终点动画集合

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        waterDirection.Clear();
        // SetDirection adds no outlets here, so the list is set to the two fixed sides.
        waterDirection.AddRange(new Direction[] { Direction.Left, Direction.Right });

        GameController.Instance.endPipe = this;

        // Turns the sprite a quarter turn clockwise while pipeDirection stays Up.
        transform.localEulerAngles = new Vector3(0, 0, -90);

        // Subscribed after base.Init, which set OnAniEnd to null.
        OnAniEnd += FarmPass;
    }

    private void FarmPass()
    {
        StartCoroutine(FarmPassAni());
    }
    private IEnumerator FarmPassAni()
    {
        GameController.OnPassGame();
        // Cleared right after it is invoked.
        GameController.OnPassGame = null;

        if (GameController.Instance.mask != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.ToolUsedMask, GameController.Instance.mask);
            GameController.Instance.mask = null;
        }

        yield return new WaitForSeconds(1);
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelPass);

        ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterFlowSound, GameController.Instance.waterFlowSound);
    }


    public override void Rotate(bool isAni = true)
    {
        //不可被旋转
    }

    public override void SetDirection()
    {
        upSprite = waterAniSprite;
        downSprite = waterAniSprite;
        rightSprite = waterAniSprite;
        leftSprite = waterAniSprite;
    }

    /// <summary>
    /// 农场关卡终点，稍微区分一下
    /// </summary>
    /// <param name="waterFrom"></param>
    /// <param name="sprite"></param>
    /// <returns></returns>
    public override IEnumerator FarmWaterSequenceAni(Direction waterFrom, Sprite[] sprite)
    {
        if (!isAni)
        {
            isAni = true;

            SpriteRenderer renderer = GetComponent<SpriteRenderer>();

            for (int i = 0; i < sprite.Length; i++)
            {
                renderer.sprite = sprite[i];
                yield return new WaitForSeconds(interval);
            }

            if (OnAniEnd != null)
            {
                OnAniEnd();
            }
        }

        // There is no outlet loop, so water stops here; the null check keeps a single end effect.
        if (waterOutRight == null)
        {
            waterOutRight = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterOutAniEnd);
            waterOutRight.transform.SetParent(transform);
            waterOutRight.transform.localScale = Vector3.one;
            waterOutRight.transform.position = transform.position + new Vector3(0.9F, -0.25F, 0);
            waterOutRight.transform.eulerAngles = new Vector3(0, 0, 0);
            waterOutRight.SetActive(true);
        }
    }
}
