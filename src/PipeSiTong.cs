/*
 * Cross pipe that opens on all four sides whatever its facing, so rotating it changes only which
 * frame array plays for each entry side. The arrays go round clockwise from the facing: water1 on
 * the facing side, water2 on the next side clockwise, water3 on the opposite side and water4 on
 * the side before the facing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeSiTong : PipeBase
{
    public Sprite[] water1AniSprite;
    public Sprite[] water2AniSprite;
    public Sprite[] water3AniSprite;
    public Sprite[] water4AniSprite;


    public override void Init(int x, int y)
    {
        base.Init(x, y);
        // Removes the four sides base.Init's SetDirection appended, so none is listed twice.
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] {
            Direction.Up,
            Direction.Right,
            Direction.Down,
            Direction.Left
        });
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
            // Facing Up: water from above plays water1, from the right water2, from below water3
            // and from the left water4; a turn to Right moves each array one side clockwise.
            case Direction.Up:
                upSprite = water1AniSprite;
                rightSprite = water2AniSprite;
                downSprite = water3AniSprite;
                leftSprite = water4AniSprite;
                // The outlet list is the same in all four cases; only the sprite bindings move.
                waterDirection.AddRange(new Direction[] {
                    Direction.Up,
                    Direction.Right,
                    Direction.Down,
                    Direction.Left
                });
                break;
            case Direction.Right:
                rightSprite = water1AniSprite;
                downSprite = water2AniSprite;
                leftSprite = water3AniSprite;
                upSprite = water4AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Up,
                    Direction.Right,
                    Direction.Down,
                    Direction.Left
                });
                break;
            case Direction.Down:
                downSprite = water1AniSprite;
                leftSprite = water2AniSprite;
                upSprite = water3AniSprite;
                rightSprite = water4AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Up,
                    Direction.Right,
                    Direction.Down,
                    Direction.Left
                });
                break;
            case Direction.Left:
                leftSprite = water1AniSprite;
                upSprite = water2AniSprite;
                rightSprite = water3AniSprite;
                downSprite = water4AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Up,
                    Direction.Right,
                    Direction.Down,
                    Direction.Left
                });
                break;
            default:
                break;
        }
    }
}
