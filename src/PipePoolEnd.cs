/*
 * Fixed pool-mode pipe that opens only upward, cannot rotate and registers itself as
 * GameController's startPipe. It plays the same frames whichever side water enters from.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipePoolEnd : PipeBase
{
    public Sprite[] waterAniSprite; //活水关卡终点动画集合

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] { Direction.Up });

        GameController.Instance.startPipe = this;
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
