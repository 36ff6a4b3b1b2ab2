/*
 * Empty grid cell. Init sets the coordinates, the facing and an empty outlet list, but skips
 * base.Init, so no sprite or SetDirection is used. Rotation and pool water calls do nothing, and
 * CanPoolWaterFlow reports false. Farm water does not reach it from its neighbours, because they
 * only pass water to cells whose outlet list holds the matching side.
 */
using System.Collections;
using System.Collections.Generic;

public class PipeNull : PipeBase
{
    public override void Init(int x, int y)
    {
        X = x;
        Y = y;

        pipeDirection = Direction.Up;
        waterDirection = new List<Direction>();

        transform.name = X + "-" + Y;
    }

    public override void Rotate(bool isAni = true)
    {
    }

    public override void SetDirection()
    {
    }

    public override void PoolWaterFlowAni(Direction waterFrom)
    {
    }

    public override IEnumerator PoolWaterSequenceAni(UnityEngine.Sprite[] sprite)
    {
        yield return 0;
    }

    public override bool CanPoolWaterFlow()
    {
        return false;
    }

}
