/*
 * Three-way pipe that opens on three sides and keeps the fourth closed; the closed side turns
 * clockwise from Right to Down, Left and Up as the pipe rotates. SetDirection rebuilds the outlets
 * and binds the three frame arrays: water1 to the side matching the facing, water2 to the opposite
 * side and water3 to the remaining outlet.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeSanTong : PipeBase
{
    public Sprite[] water1AniSprite;
    public Sprite[] water2AniSprite;
    public Sprite[] water3AniSprite;

    public override void Init(int x, int y)
    {
        base.Init(x, y);
        // Removes what base.Init's SetDirection appended, so the Up-facing set appears only once.
        waterDirection.Clear();
        waterDirection.AddRange(new Direction[] {
            Direction.Left,
            Direction.Up,
            Direction.Down
        });
    }

    public override void Rotate(bool isAni = true)
    {
        base.Rotate(isAni);
        // Starts the mode-specific follow-up once base.Rotate has rebuilt the outlets.
        StartCoroutine(OnRotateEnd());
    }

    public override void SetDirection()
    {
        switch (pipeDirection)
        {
            // Example facing Up: the outlets are Left, Up and Down, Right is closed, and
            // rightSprite is left unchanged.
            case Direction.Up:
                upSprite = water1AniSprite;
                downSprite = water2AniSprite;
                leftSprite = water3AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Left,
                    Direction.Up,
                    Direction.Down
                });
                break;
            case Direction.Right:
                rightSprite = water1AniSprite;
                leftSprite = water2AniSprite;
                upSprite = water3AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Up,
                    Direction.Left,
                    Direction.Right
                });
                break;
            case Direction.Down:
                downSprite = water1AniSprite;
                upSprite = water2AniSprite;
                rightSprite = water3AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Right,
                    Direction.Up,
                    Direction.Down
                });
                break;
            case Direction.Left:
                leftSprite = water1AniSprite;
                rightSprite = water2AniSprite;
                downSprite = water3AniSprite;
                waterDirection.AddRange(new Direction[] {
                    Direction.Down,
                    Direction.Left,
                    Direction.Right
                });
                break;
            default:
                break;
        }
    }
}
