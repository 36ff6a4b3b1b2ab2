/*
 * Fixed pool-mode pipe that opens downward and registers itself as GameController's endPipe. When
 * its own water animation ends, OnAniEnd opens the pass panel and returns the water-flow sound to
 * the effect pool. It cannot be rotated.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipePoolStart : PipeBase
{
    public Sprite[] waterAniSprite; //活水关卡起点动画集合

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] { Direction.Down });

        GameController.Instance.endPipe = this;

        // Added after base.Init reset OnAniEnd, so the handler is not stacked across repeated Init
        // calls.
        OnAniEnd += () =>
        {
            ManagerUIPanel.Instance.EnterPanel(PanelType.PanelPass);

            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterFlowSound, GameController.Instance.waterFlowSound);
        };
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
}
