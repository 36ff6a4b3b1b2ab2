/*
 * Straight pipe: facing Up or Down opens Up and Down, and facing Right or Left opens Left and
 * Right. Two turns give the same outlets with the frame arrays swapped, because water1 is bound to
 * the facing side and water2 to the opposite one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeZhiTong : PipeBase
{
    public Sprite[] water1AniSprite;
    public Sprite[] water2AniSprite;

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        // Removes the pair base.Init's SetDirection appended, so it is listed once.
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] { Direction.Up, Direction.Down });
    }

    public override void Rotate(bool isAni = true)
    {
        base.Rotate(isAni);
        StartCoroutine(OnRotateEnd());
    }

    public override void SetDirection()
    {
        switch (pipeDirection)
        {
            case Direction.Up:
                upSprite = water1AniSprite;
                downSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Up, Direction.Down });
                break;
            case Direction.Right:
                rightSprite = water1AniSprite;
                leftSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Left, Direction.Right });
                break;
            // Same outlets as facing Up, but now downSprite gets water1 and upSprite gets water2.
            case Direction.Down:
                downSprite = water1AniSprite;
                upSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Up, Direction.Down });
                break;
            case Direction.Left:
                leftSprite = water1AniSprite;
                rightSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Left, Direction.Right });
                break;
            default:
                break;
        }
    }
}
