/*
 * Elbow pipe that opens on its facing side and the next side clockwise: facing Up opens Up and
 * Right, and facing Left opens Left and Up. water1 plays for water entering on the facing side and
 * water2 for water entering on the other opening.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeWanTou : PipeBase
{
    public Sprite[] water1AniSprite;
    public Sprite[] water2AniSprite;

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        waterDirection.Clear();
        // Same pair that base.Init's SetDirection appended; clearing first keeps the list from
        // doubling.
        waterDirection.AddRange(new Direction[] { Direction.Up, Direction.Right });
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
                rightSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Up, Direction.Right });
                break;
            case Direction.Right:
                rightSprite = water1AniSprite;
                downSprite = water2AniSprite;
                // After one turn the Up and Right opening becomes Right and Down.
                waterDirection.AddRange(new Direction[] { Direction.Right, Direction.Down });
                break;
            case Direction.Down:
                downSprite = water1AniSprite;
                leftSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Down, Direction.Left });
                break;
            case Direction.Left:
                leftSprite = water1AniSprite;
                upSprite = water2AniSprite;
                waterDirection.AddRange(new Direction[] { Direction.Left, Direction.Up });
                break;
            default:
                break;
        }
    }
}
