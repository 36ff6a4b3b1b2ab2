/*
 * Fixed farm-mode source pipe that opens only to the right, cannot rotate, registers itself as
 * GameController's startPipe and turns its sprite a quarter turn clockwise. It plays the same
 * frames whichever side water enters from.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeFarmStart : PipeBase
{
    public Sprite[] waterAniSprite; //农场关卡起点动画集合

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] { Direction.Right });

        GameController.Instance.startPipe = this;

        transform.localEulerAngles = new Vector3(0, 0, -90);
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
