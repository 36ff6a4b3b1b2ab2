/*
 * Models one cell of a pipe grid: a row and column, a facing that turns clockwise on each
 * rotation, and the sides the pipe opens on, which subclasses rebuild in SetDirection. Neighbours
 * are read from GameController.Instance.pipeList[X, Y], where X is the row (X - 1 is above) and Y
 * is the column (Y + 1 is to the right). In pool mode a pipe plays its frames and then pushes
 * water into every neighbour its outlets point at. In farm mode it pushes water only into
 * neighbours that open back toward it, and shows a spill effect on its other outlets. The isAni
 * and isWaterFlow flags keep a pipe from running twice, which ends the calls that would otherwise
 * bounce between two connected pipes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PipeBase : MonoBehaviour
{
    /// <summary>
    /// Used as the first index into pipeList, so it acts as the row: the cells at X - 1 and X + 1
    /// are treated as above and below.
    /// </summary>
    public int X; //横坐标
    /// <summary>
    /// Used as the second index, so it acts as the column: Y - 1 is the left neighbour and Y + 1
    /// the right one.
    /// </summary>
    public int Y; //纵坐标

    /// <summary>
    /// Cycles Up, Right, Down, Left on each Rotate; SetDirection reads it to choose the outlets and
    /// the sprite arrays.
    /// </summary>
    public Direction pipeDirection; //管道朝向
    /// <summary>
    /// Sides this pipe opens on, in board terms after rotation. SetDirection appends to this list,
    /// so callers clear it first. A neighbour connects only if its own list holds the opposite
    /// side.
    /// </summary>
    public List<Direction> waterDirection; //管道出水方向（相对于整根管子）


    /// <summary>
    /// Sprite shown at rest; Init and RecycleWater put it back after a water animation.
    /// </summary>
    public Sprite originalSprite; //原始图片
    /// <summary>
    /// Frame arrays keyed by the side water enters from, assigned by subclasses in SetDirection; an
    /// array that is not assigned for the current facing keeps whatever it held before.
    /// </summary>
    protected Sprite[] upSprite; //向上出水的动画
    protected Sprite[] downSprite; //向下出水的动画
    protected Sprite[] leftSprite; //向左出水的动画
    protected Sprite[] rightSprite; //向右出水的动画


    /// <summary>
    /// 状态相关
    /// </summary>
    internal bool isAni = false; //是否为正在播放动画
    /// <summary>
    /// Invoked after the frame animation finishes and before water moves on. Init sets it to null,
    /// so handlers must be added after base.Init.
    /// </summary>
    protected Action OnAniEnd; //动画播放完后的回调

    /// <summary>
    /// Spill effects taken from the effect pool for farm outlets that lead nowhere; null when no
    /// effect is shown, which keeps at most one effect per side.
    /// </summary>
    protected GameObject waterOutUp;
    protected GameObject waterOutRight;
    protected GameObject waterOutDown;
    protected GameObject waterOutLeft;


    /// <summary>
    /// Set on the first FarmWaterFlowAni call, so later calls return at once.
    /// </summary>
    internal bool isWaterFlow = false; //当前管子是否正在有水流进来
    

    /// <summary>
    /// Seconds per frame; for example, a 20-frame array plays in 1 second.
    /// </summary>
    protected float interval = 0.05F; //动画间隔时间

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public virtual void Init(int x, int y)
    {
        X = x;
        Y = y;

        // Every pipe starts facing Up with a fresh outlet list; SetDirection below then appends
        // the Up-facing outlets, and subclasses clear and refill the list after this returns.
        pipeDirection = Direction.Up;
        waterDirection = new List<Direction>();

        // Names the object after its cell, for example "2-3" for X = 2, Y = 3.
        transform.name = X + "-" + Y;

        GetComponent<SpriteRenderer>().sprite = originalSprite;
        // Drops subscribers from an earlier round, which is why end pipes add their OnAniEnd
        // handlers after calling base.Init.
        OnAniEnd = null;
        isAni = false;
        SetDirection();
    }

    /// <summary>
    /// （重要）根据当前的朝向决定管子的参数：
    /// 1、决定当前管子水流的出口方向
    /// 2、决定向上/向下/向左/向右流水动画使用的图集
    /// </summary>
    public virtual void SetDirection()
    {

    }

    /// <summary>
    /// 旋转
    /// </summary>
    public virtual void Rotate(bool isAni = true)
    {
        if (ManagerData.Instance.gameMode == GameMode.Farm)
        {
            //如果此时是农场关卡模式，则管子要有停机的扭动效果，则先确保管子没有意外的水流动画，水中的气泡等也要销毁
            RecycleWater();
        }

        // SetDirection appends outlets, so the old ones are removed first; without this the pipe
        // would keep its previous sides as well as the new ones.
        waterDirection.Clear();
        //1、管子朝向发生改变
        switch (pipeDirection)
        {
            // Clockwise order, matching the -90 degree turn about Z below.
            case Direction.Up:
                pipeDirection = Direction.Right;
                break;
            case Direction.Right:
                pipeDirection = Direction.Down;
                break;
            case Direction.Down:
                pipeDirection = Direction.Left;
                break;
            case Direction.Left:
                pipeDirection = Direction.Up;
                break;
            default:
                break;
        }

        // This is the isAni parameter, which hides the field of the same name; with a false
        // argument the pipe turns silently and instantly.
        if (isAni)
        {
            ManagerAudio.Instance.PlaySound(SoundName.PipeRotate);
        }

        //2、根据朝向设置参数
        SetDirection();

        //3、播放旋转动画
        transform.DOComplete();
        // Any unfinished turn has just been completed, so each call adds exactly -90 degrees to a
        // settled angle; the duration is 0.25 seconds when animated and 0 otherwise.
        transform.DOLocalRotate(new Vector3(0, 0, -90), isAni ? 0.25F : 0, RotateMode.LocalAxisAdd).Play().OnComplete(() =>
        {
            // Bubbles only follow an animated turn in pool mode.
            if (isAni && (ManagerData.Instance.gameMode == GameMode.Pool))
            {
                //4、活水模式下，旋转结束后播放气泡
                RotateBubble();
            }
        });
    }

    /// <summary>
    /// 在旋转结束后需要执行的内容（禁用池子的下一根管子旋转/开启农场的下一根管子）
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator OnRotateEnd()
    {
        // Pool mode checks at once; farm mode first waits 0.25 seconds, the length of the animated
        // turn, before calling GameController.
        if (ManagerData.Instance.gameMode == GameMode.Pool)
        {
            GameController.Instance.CanPoolWaterFlow();
        }
        else
        {
            yield return new WaitForSeconds(0.25F);
            GameController.Instance.CanFarmWaterFlow();
        }
    }

    /// <summary>
    /// 出现气泡动画
    /// </summary>
    public virtual void RotateBubble()
    {
        // For each outlet, a bubble appears 0.6 units toward the shared edge, but only when the
        // neighbour on that side opens back toward this pipe.
        for (int i = 0; i < waterDirection.Count; i++)
        {
            switch (waterDirection[i])
            {
                case Direction.Up:
                    // X > 0 keeps row X - 1 inside the array; the other cases guard the last row
                    // and the first and last columns the same way, so outlets on the board edge
                    // are skipped.
                    if (X > 0)
                    {
                        if (GameController.Instance.pipeList[X - 1, Y].waterDirection.Contains(Direction.Down))
                        {
                            GameObject effect = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.PipeBubble);
                            effect.SetActive(true);
                            effect.transform.position = transform.position + new Vector3(0, 0.6F, 0);
                        }
                    }
                    break;
                case Direction.Right:
                    // Example on a 5-column board: GetLength(1) - 1 is 4, so Y = 4 fails the test
                    // and a right outlet in the last column is ignored.
                    if (Y < GameController.Instance.pipeList.GetLength(1) - 1)
                    {
                        if (GameController.Instance.pipeList[X, Y + 1].waterDirection.Contains(Direction.Left))
                        {

                            GameObject effect = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.PipeBubble);
                            effect.SetActive(true);
                            effect.transform.position = transform.position + new Vector3(0.6F, 0, 0);
                        }
                    }
                    break;
                case Direction.Down:
                    if (X < GameController.Instance.pipeList.GetLength(0) - 1)
                    {
                        if (GameController.Instance.pipeList[X + 1, Y].waterDirection.Contains(Direction.Up))
                        {
                            GameObject effect = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.PipeBubble);
                            effect.SetActive(true);
                            effect.transform.position = transform.position + new Vector3(0, -0.6F, 0);
                        }
                    }
                    break;
                case Direction.Left:
                    if (Y > 0)
                    {
                        if (GameController.Instance.pipeList[X, Y - 1].waterDirection.Contains(Direction.Right))
                        {
                            GameObject effect = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.PipeBubble);
                            effect.SetActive(true);
                            effect.transform.position = transform.position + new Vector3(-0.6F, 0, 0);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 活水水流动画
    /// </summary>
    /// <param name="waterFrom"></param>
    public virtual void PoolWaterFlowAni(Direction waterFrom)
    {
        // Each pipe runs only once. A neighbour that receives water calls back into the pipe the
        // water came from, and this check ends that loop.
        if (!isAni)
        {
            isAni = true;
            // The entry side picks the frame array; for example, water from the pipe above plays
            // upSprite.
            switch (waterFrom)
            {
                case Direction.Up:
                    StartCoroutine(PoolWaterSequenceAni(upSprite));
                    break;
                case Direction.Right:
                    StartCoroutine(PoolWaterSequenceAni(rightSprite));
                    break;
                case Direction.Down:
                    StartCoroutine(PoolWaterSequenceAni(downSprite));
                    break;
                case Direction.Left:
                    StartCoroutine(PoolWaterSequenceAni(leftSprite));
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 活水泡池逐帧动画
    /// </summary>
    /// <param name="sprite"></param>
    /// <returns></returns>
    public virtual IEnumerator PoolWaterSequenceAni(Sprite[] sprite)
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();

        // Frames advance one per interval, then OnAniEnd fires, then water moves on, so an end
        // pipe's handler runs when its own animation finishes.
        for (int i = 0; i < sprite.Length; i++)
        {
            renderer.sprite = sprite[i];
            yield return new WaitForSeconds(interval);
        }

        if (OnAniEnd != null)
        {
            OnAniEnd();
        }

        //出口
        for (int i = 0; i < waterDirection.Count; i++)
        {
            // Unlike the farm path, there is no check here that the neighbour opens back. The
            // neighbour is told which of its sides faces this pipe; for example, an Up outlet
            // calls the cell above with Down.
            switch (waterDirection[i])
            {
                case Direction.Up:
                    if (X > 0)
                    {
                        GameController.Instance.pipeList[X - 1, Y].PoolWaterFlowAni(Direction.Down);
                    }
                    break;
                case Direction.Right:
                    if (Y < GameController.Instance.pipeList.GetLength(1) - 1)
                    {
                        GameController.Instance.pipeList[X, Y + 1].PoolWaterFlowAni(Direction.Left);
                    }
                    break;
                case Direction.Down:
                    if (X < GameController.Instance.pipeList.GetLength(0) - 1)
                    {
                        GameController.Instance.pipeList[X + 1, Y].PoolWaterFlowAni(Direction.Up);
                    }
                    break;
                case Direction.Left:
                    if (Y > 0)
                    {
                        GameController.Instance.pipeList[X, Y - 1].PoolWaterFlowAni(Direction.Right);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 农场水流逐帧动画
    /// </summary>
    /// <param name="waterFrom">从哪棵管子流来</param>
    public virtual void FarmWaterFlowAni(Direction waterFrom)
    {
        // A pipe accepts farm water only once, so loops in the pipe network stop here.
        if (isWaterFlow)
        {
            return;
        }

        if (!isWaterFlow)
        {
            isWaterFlow = true;
        }

        // The entry side is passed on as well, so the sequence can skip that outlet.
        switch (waterFrom)
        {
            case Direction.Up:
                StartCoroutine(FarmWaterSequenceAni(waterFrom, upSprite));
                break;
            case Direction.Right:
                StartCoroutine(FarmWaterSequenceAni(waterFrom, rightSprite));
                break;
            case Direction.Down:
                StartCoroutine(FarmWaterSequenceAni(waterFrom, downSprite));
                break;
            case Direction.Left:
                StartCoroutine(FarmWaterSequenceAni(waterFrom, leftSprite));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 农场水泡逐帧动画
    /// </summary>
    /// <param name="waterFrom">水从哪儿来</param>
    /// <param name="sprite">动画帧集合</param>
    /// <returns></returns>
    public virtual IEnumerator FarmWaterSequenceAni(Direction waterFrom, Sprite[] sprite)
    {
        // Only the frame animation is guarded by isAni; the outlet pass below still runs if the
        // pipe has already animated.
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

        //出口
        for (int i = 0; i < waterDirection.Count; i++)
        {
            // The entry side is not treated as an exit, so water is never sent straight back.
            if (waterDirection[i] == waterFrom)
            {
                continue;
            }

            // Stays true when there is no neighbour or when the neighbour does not open back, so
            // outlets on the board edge spill too.
            bool isWaterOut = true;

            switch (waterDirection[i])
            {
                case Direction.Up:
                    if (X > 0)
                    {
                        if (GameController.Instance.pipeList[X - 1, Y].waterDirection.Contains(Direction.Down))
                        {
                            isWaterOut = false;
                            // Water passes into a neighbour that opens back toward this pipe, and
                            // any spill left on this side from an earlier state is returned to the
                            // pool.
                            GameController.Instance.pipeList[X - 1, Y].FarmWaterFlowAni(Direction.Down);

                            if (waterOutUp != null)
                            {
                                ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutUp);
                                waterOutUp = null;
                            }
                        }
                    }

                    // The null check keeps one spill per side, even across repeated passes.
                    if (isWaterOut && waterOutUp == null)
                    {
                        waterOutUp = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterOutAni);
                        waterOutUp.transform.SetParent(transform);
                        waterOutUp.transform.localScale = Vector3.one;
                        // The spill sits about 1.1 units beyond the pipe centre and is rotated to
                        // point outward: 0 degrees for up, -90 for right, 180 for down and 90 for
                        // left.
                        waterOutUp.transform.position = transform.position + new Vector3(-0.025F, 1.1F, 0);
                        waterOutUp.transform.eulerAngles = new Vector3(0, 0, 0);
                        waterOutUp.SetActive(true);

                        // Copies the pipe's sorting layer so the spill draws on the same layer as
                        // the pipe.
                        waterOutUp.GetComponent<SpriteRenderer>().sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                    }
                    break;
                case Direction.Right:
                    if (Y < GameController.Instance.pipeList.GetLength(1) - 1)
                    {
                        if (GameController.Instance.pipeList[X, Y + 1].waterDirection.Contains(Direction.Left))
                        {
                            isWaterOut = false;
                            GameController.Instance.pipeList[X, Y + 1].FarmWaterFlowAni(Direction.Left);

                            if (waterOutRight != null)
                            {
                                ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutRight);
                                waterOutRight = null;
                            }
                        }
                    }

                    if (isWaterOut && waterOutRight == null)
                    {
                        waterOutRight = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterOutAni);
                        waterOutRight.transform.SetParent(transform);
                        waterOutRight.transform.localScale = Vector3.one;
                        waterOutRight.transform.position = transform.position + new Vector3(1.12F, 0, 0);
                        waterOutRight.transform.eulerAngles = new Vector3(0, 0, -90);
                        waterOutRight.SetActive(true);

                        waterOutRight.GetComponent<SpriteRenderer>().sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                    }
                    break;
                case Direction.Down:
                    if (X < GameController.Instance.pipeList.GetLength(0) - 1)
                    {
                        if (GameController.Instance.pipeList[X + 1, Y].waterDirection.Contains(Direction.Up))
                        {
                            isWaterOut = false;
                            GameController.Instance.pipeList[X + 1, Y].FarmWaterFlowAni(Direction.Up);

                            if (waterOutDown != null)
                            {
                                ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutDown);
                                waterOutDown = null;
                            }
                        }
                    }

                    if (isWaterOut && waterOutDown == null)
                    {
                        waterOutDown = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterOutAni);
                        waterOutDown.transform.SetParent(transform);
                        waterOutDown.transform.localScale = Vector3.one;
                        waterOutDown.transform.position = transform.position + new Vector3(-0.025F, -1.1F, 0);
                        waterOutDown.transform.eulerAngles = new Vector3(0, 0, 180);
                        waterOutDown.SetActive(true);

                        waterOutDown.GetComponent<SpriteRenderer>().sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                    }
                    break;
                case Direction.Left:
                    if (Y > 0)
                    {
                        if (GameController.Instance.pipeList[X, Y - 1].waterDirection.Contains(Direction.Right))
                        {
                            isWaterOut = false;
                            GameController.Instance.pipeList[X, Y - 1].FarmWaterFlowAni(Direction.Right);

                            if (waterOutLeft != null)
                            {
                                ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutLeft);
                                waterOutLeft = null;
                            }
                        }
                    }

                    if (isWaterOut && waterOutLeft == null)
                    {
                        waterOutLeft = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterOutAni);
                        waterOutLeft.transform.SetParent(transform);
                        waterOutLeft.transform.localScale = Vector3.one;
                        waterOutLeft.transform.eulerAngles = new Vector3(0, 0, 90);
                        waterOutLeft.transform.position = transform.position + new Vector3(-1.12F, 0, 0);
                        waterOutLeft.SetActive(true);

                        waterOutLeft.GetComponent<SpriteRenderer>().sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 销毁水
    /// </summary>
    public virtual void RecycleWater()
    {
        // Stops any frame animation or propagation coroutine running on this pipe before its
        // visuals are reset.
        StopAllCoroutines();

        if (waterOutUp != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutUp);
            waterOutUp = null;
        }
        if (waterOutRight != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutRight);
            waterOutRight = null;
        }
        if (waterOutDown != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutDown);
            waterOutDown = null;
        }
        if (waterOutLeft != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.WaterOutAni, waterOutLeft);
            waterOutLeft = null;
        }
        // Clearing isAni lets the pipe animate again on the next flow.
        isAni = false;
        GetComponent<SpriteRenderer>().sprite = originalSprite;
    }

    /// <summary>
    /// 当前相邻管子是否有水出口
    /// 有水出口就返回true
    /// </summary>
    /// <returns></returns>
    public virtual bool CanPoolWaterFlow()
    {
        // Returns false on the first outlet whose neighbour does not open back toward this pipe.
        // Outlets on the board edge are not checked, so an empty list, or one with only edge
        // outlets, gives true. Example: an elbow with Up and Right at X = 0 only checks whether
        // pipeList[0, Y + 1] holds Left.
        for (int i = 0; i < waterDirection.Count; i++)
        {
            switch (waterDirection[i])
            {
                case Direction.Up:
                    if(X > 0)
                    {
                        if(!GameController.Instance.pipeList[X - 1, Y].waterDirection.Contains(Direction.Down))
                        {
                            return false;
                        }
                    }
                    break;
                case Direction.Right:
                    if (Y < GameController.Instance.pipeList.GetLength(1) - 1)
                    {
                        if (!GameController.Instance.pipeList[X, Y + 1].waterDirection.Contains(Direction.Left))
                        {
                            return false;
                        }
                    }
                    break;
                case Direction.Down:
                    if (X < GameController.Instance.pipeList.GetLength(0) - 1)
                    {
                        if (!GameController.Instance.pipeList[X + 1, Y].waterDirection.Contains(Direction.Up))
                        {
                            return false;
                        }
                    }
                    break;
                case Direction.Left:
                    if (Y > 0)
                    {
                        if (!GameController.Instance.pipeList[X, Y - 1].waterDirection.Contains(Direction.Right))
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        return true;
    }
}
