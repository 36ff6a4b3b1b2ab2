/*
 * A single-outlet pipe whose one open side follows its facing and turns clockwise with each
 * rotation. Its one frame array is bound to the open side, and after each turn it starts the
 * mode-specific follow-up from OnRotateEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeDanTong : PipeBase
{
    public Sprite[] waterAniSprite;

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        // base.Init has already appended Up through SetDirection; clearing first keeps the list at
        // a single entry.
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] { Direction.Up });
    }

    public override void Rotate(bool isAni = true)
    {
        base.Rotate(isAni);
        // Runs after base.Rotate has rebuilt the outlets for the new facing.
        StartCoroutine(OnRotateEnd());
    }

    public override void SetDirection()
    {
        // Only the array for the open side is set; the other arrays keep their earlier values.
        switch (pipeDirection)
        {
            case Direction.Up:
                upSprite = waterAniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Up });
                break;
            case Direction.Right:
                waterDirection.AddRange(new Direction[] { Direction.Right });
                rightSprite = waterAniSprite;
                break;
            case Direction.Down:
                waterDirection.AddRange(new Direction[] { Direction.Down });
                downSprite = waterAniSprite;
                break;
            case Direction.Left:
                leftSprite = waterAniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Left });
                break;
            default:
                break;
        }
    }
}
