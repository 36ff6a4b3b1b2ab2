/*
 * Builds a pipe-puzzle board from a level XML file, places pooled pipe objects in a grid,
 * scrambles their rotations and lets mouse clicks rotate pipes. Connectivity checks trace water
 * from startPipe through neighbouring pipes into waterFlowPath, and a trace that reaches endPipe
 * ends the game and pauses the shared timer. Pool mode uses a one-shot check that plays the flow
 * animation and fires the pass event. Farm mode retraces on each check, dries pipes that drop off
 * the path and restarts the flow from the start. Init must run first, and startPipe must already
 * be set when SetMapPipe finishes in Farm mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Init rather than Awake, so it is null until Init has run; GameTimerController
    /// reads isGameOver through it.
    /// </summary>
    public static    GameController      Instance;
    /// <summary>
    /// Fired once by the Pool flow animation and then cleared, so subscribers have to register
    /// again for each level.
    /// </summary>
    public static    System.Action       OnPassGame;
    /// <summary>
    /// Raw cell codes indexed [row, column]; the last decimal digit (code % 10) selects the pipe
    /// type, and codes 1 to 9 mark the cells that tool 2 highlights.
    /// </summary>
    public           int[,]              mapInfo;
    /// <summary>
    /// Indexed the same way as mapInfo: the first index is the row (X) and the second is the column
    /// (Y).
    /// </summary>
    public           PipeBase[,]          pipeList;
    private          Ray                 ray;
    private          RaycastHit          hit;
    /// <summary>
    /// Latched on mouse down and cleared on mouse up, so a press rotates at most one pipe.
    /// </summary>
    private          bool                isRotatePipe;
    /// <summary>
    /// GameTimerController also sets and clears this flag; while it is true, clicks are ignored and
    /// the timer stops counting.
    /// </summary>
    internal         bool                isGameOver;
    internal         PipeBase         startPipe;
    internal         PipeBase         endPipe;
    internal         GameObject          waterFlowSound;
    internal         bool                isUseTool2;
    /// <summary>
    /// The dimming overlay taken from the pool while tool 2 is active; each path that recycles it
    /// also nulls the field, so it is not returned twice.
    /// </summary>
    internal         GameObject mask;
    
    private float scale = 1;
    /// <summary>
    /// Spacing in world units between neighbouring cell centres.
    /// </summary>
    private float sizeX = 1.12f;
    private float sizeY = 1.12f;

    /// <summary>
    /// Pipes reached by the last trace, in visit order; Farm mode keeps the previous list to find
    /// pipes that have lost water.
    /// </summary>
    private List<PipeBase> waterFlowPath = new List<PipeBase>();
    public void Init()
    {
        // Scales the orthographic size from a 16:9 reference so the board stays framed on other
        // aspect ratios, e.g. Farm at 4:3 gives 4 * 1.778 / 1.333 ≈ 5.33.
        Camera.main.orthographicSize = (ManagerData.Instance.gameMode == GameMode.Pool ? 3.5f : 4f) * (16f / 9f) / ((Screen.width * 1f) / Screen.height);
        transform.position           = new Vector3(ManagerData.Instance.gameMode == GameMode.Pool ? 0 : -0.1f, 0, 0);
        Instance           = this;
        GetMapInfo();
        SetMapPipe();
        // When the scene state changes, returns any leftover tool mask to the pool.
        ManagerSceneState.Instance.OnChangeStateEnd += () =>
        {
            if(mask != null)
            {
                ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.ToolUsedMask , mask);
                mask = null;
            }
        };
    }

    private void GetMapInfo()
    {
        // The path comes from the mode and a three-digit level number, e.g. Farm level 7 loads
        // Map/Farm/Level007.
        TextAsset xml = Resources.Load("Map/" + (ManagerData.Instance.gameMode == GameMode.Pool ? "Pool/" : "Farm/") + "Level" + ManagerData.Instance.levelIndex.ToString("D3")) as TextAsset;
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external resources while it reads the
        // file.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml.text);
        XmlNode node = xmlDoc.SelectSingleNode("LevelData");

        // MapSize holds "rows,columns"; the first value becomes the first array dimension.
        int mapSizeX = int.Parse(node.SelectSingleNode("MapSize").InnerText.Split(',')[0]);
        int mapSizeY = int.Parse(node.SelectSingleNode("MapSize").InnerText.Split(',')[1]);
        mapInfo = new int[mapSizeX, mapSizeY];

        // Map is a flat comma list in row-major order, so cell [x, y] is entry x * columns + y;
        // e.g. in a 5-column map, [2, 3] reads entry 13.
        string[] mapNode = node.SelectSingleNode("Map").InnerText.Split(',');

        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                mapInfo[x, y] = int.Parse(mapNode[x * mapSizeY + y]);
            }
        }
    }

    private void SetMapPipe()
    {
        pipeList = new PipeBase[mapInfo.GetLength(0), mapInfo.GetLength(1)];

        for (int x = 0; x < pipeList.GetLength(0); x++)
        {
            for (int y = 0; y < pipeList.GetLength(1); y++)
            {
                // Centres the grid on the controller, with column y setting the x position and row
                // 0 at the top; e.g. with 6 columns, column 0 sits at -(3 - 0 - 0.5) * 1.12 =
                // -2.8.
                float posX = -(pipeList.GetLength(1) / 2f - y - 0.5f) * sizeX;
                float posY = (pipeList.GetLength(0) / 2f - x - 0.5f) * sizeY;
                // The last digit of the cell code is the pool key, and Recycle recomputes the same
                // key when it returns the pipe.
                pipeList[x, y] = ManagerObjectPool.Instance.pipeSlot.GetObject((PipeType) (mapInfo[x, y] % 10))
                    .GetComponent<PipeBase>();
                pipeList[x, y].transform.SetParent(this.transform);
                pipeList[x, y].transform.localScale    = Vector3.one * scale;
                pipeList[x, y].transform.localPosition = new Vector3(posX , posY , 0);
                pipeList[x, y].gameObject.SetActive(true);
                pipeList[x, y].Init(x, y);
            }
        }

        for (int x = 0; x < pipeList.GetLength(0); x++)
        {
            for (int y = 0; y < pipeList.GetLength(1); y++)
            {
                // Applies 0 to 3 quarter turns per pipe (the integer upper bound of Random.Range
                // is exclusive), passing false, unlike the click handler, which passes true.
                int index = Random.Range(0, 4);

                for (int i = 0; i < index; i++)
                {
                    pipeList[x, y].Rotate(false);
                }
            }
        }

        // Farm levels start water flowing from startPipe at once, with the flow sound; Pool levels
        // wait for a completed path.
        if (ManagerData.Instance.gameMode == GameMode.Farm)
        {
            ManagerAudio.Instance.PlaySound(SoundName.WaterSwitch);
            waterFlowSound = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterFlowSound);
            waterFlowSound.SetActive(true);
            startPipe.FarmWaterFlowAni(Direction.Left);
        }
    }

    private void Update()
    {
        // Casts one ray per press and none once isGameOver is set, which covers a win, a time-out
        // and the tool 1 effect.
        if (Input.GetMouseButtonDown(0) && !isRotatePipe && !isGameOver)
        {
            isRotatePipe = true;
            // Pipes are found with Physics.Raycast, so they are hit only through 3D colliders.
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.GetComponent<PipeBase>() != null)
                    hit.transform.GetComponent<PipeBase>().Rotate(true);
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isRotatePipe = false;
        }
    }

    /// <summary>
    /// Traces from startPipe, then requires each path entry from index 1 to Count - 2 to accept
    /// flow before it ends the game.
    /// </summary>
    public void CanPoolWaterFlow()
    {
        waterFlowPath = new List<PipeBase>();
        PoolLinkPipe(startPipe);

        // Reaching endPipe is not enough on its own: if any of those entries rejects flow, the
        // method returns without ending the game.
        if (waterFlowPath.Contains(endPipe))
        {
            for (int i = 1; i < waterFlowPath.Count -1; i++)
            {
                if (waterFlowPath[i].CanPoolWaterFlow() == false)
                    return;
            }
            
            isGameOver = true;
            // Pausing the timer freezes starCount at the moment of the win.
            GameTimerController.Instance.isPause = true;
            StartCoroutine(PoolWaterFlowAni());
        }
    }

    /// <summary>
    /// Waits one second after the switch sound before starting the flow, then fires and clears
    /// OnPassGame, which must have a subscriber by this point.
    /// </summary>
    private IEnumerator PoolWaterFlowAni()
    {
        // Drops any tool 2 mask still on screen before the flow plays.
        if(mask != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.ToolUsedMask , mask);
            mask = null;
        }
        ManagerAudio.Instance.PlaySound(SoundName.WaterSwitch);
        yield return new WaitForSeconds(1);
        waterFlowSound                                            =  ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.WaterFlowSound);
        waterFlowSound.SetActive(true);
        // The volume is set from the saved setting each time the pooled sound object is taken.
        waterFlowSound.GetComponent<AudioSource>().volume         =  ManagerData.Instance.GetSoundVolume();
        startPipe.PoolWaterFlowAni(Direction.Down);
        OnPassGame();
        OnPassGame = null;
    }

    public void CanFarmWaterFlow()
    {
        // A copy is needed because the new trace below replaces waterFlowPath.
        List<PipeBase> lastWaterFlowPath = new List<PipeBase>();

        if (waterFlowPath.Count > 0)
        {
            lastWaterFlowPath.AddRange(waterFlowPath);
        }

        waterFlowPath = new List<PipeBase>();
        
        FarmLinkPipe(startPipe);

        for (int i = 0; i < lastWaterFlowPath.Count; i++)
        {
            // E.g. if the old path was start, A, B and a rotation cut B off, RecycleWater is
            // called only on B.
            if (waterFlowPath.Contains(lastWaterFlowPath[i]) == false)
                lastWaterFlowPath[i].RecycleWater();
        }

        if (waterFlowPath.Contains(endPipe))
        {
            isGameOver = true;
            GameTimerController.Instance.isPause = true;
        }

        // Every pipe's isWaterFlow is cleared before the flow animation restarts from startPipe.
        for (int i = 0; i < pipeList.GetLength(0); i++)
        {
            for (int j = 0; j < pipeList.GetLength(1); j++)
            {
                pipeList[i, j].isWaterFlow = false;
            }
        }
        
        startPipe.FarmWaterFlowAni(Direction.Left);
    }

    /// <summary>
    /// Depth-first search that adds each visited pipe to waterFlowPath and branches out only from
    /// pipes whose CanPoolWaterFlow is true; it does not test whether the neighbour has the
    /// opposite direction.
    /// </summary>
    private void PoolLinkPipe(PipeBase pipe)
    {
        // The pipe is added before the check, so a blocked pipe still appears in the path; this is
        // why CanPoolWaterFlow tests the interior entries again.
        waterFlowPath.Add(pipe);
        if (pipe.CanPoolWaterFlow())
        {
            for (int i = 0; i < pipe.waterDirection.Count; i++)
            {
                switch (pipe.waterDirection[i])
                {
                    // Up is row X - 1 and Down is row X + 1 because row 0 is drawn at the top;
                    // Right and Left change the column Y.
                    case Direction.Up:
                        if (!waterFlowPath.Contains(pipeList[pipe.X - 1, pipe.Y]))
                        {
                            PoolLinkPipe(pipeList[pipe.X - 1, pipe.Y]);
                        }

                        break;
                    case Direction.Right:
                        if (!waterFlowPath.Contains(pipeList[pipe.X, pipe.Y + 1]))
                        {
                            PoolLinkPipe(pipeList[pipe.X, pipe.Y + 1]);
                        }

                        break;
                    case Direction.Down:
                        if (!waterFlowPath.Contains(pipeList[pipe.X + 1, pipe.Y]))
                        {
                            PoolLinkPipe(pipeList[pipe.X + 1, pipe.Y]);
                        }

                        break;
                    case Direction.Left:
                        if (!waterFlowPath.Contains(pipeList[pipe.X, pipe.Y - 1]))
                        {
                            PoolLinkPipe(pipeList[pipe.X, pipe.Y - 1]);
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Depth-first search that links two pipes only when they face each other; e.g. a pipe with
    /// Right joins its right neighbour only if that neighbour has Left. Edge checks keep indices on
    /// the grid, and the Contains test stops cycles.
    /// </summary>
    private void FarmLinkPipe(PipeBase pipe)
    {
        waterFlowPath.Add(pipe);

        for (int i = 0; i < pipe.waterDirection.Count; i++)
        {
            switch (pipe.waterDirection[i])
            {
                case Direction.Up:
                    if (pipe.X > 0 && !waterFlowPath.Contains(pipeList[pipe.X - 1, pipe.Y])
                                   && pipeList[pipe.X - 1, pipe.Y].waterDirection.Contains(Direction.Down))
                    {
                        FarmLinkPipe(pipeList[pipe.X - 1, pipe.Y]);
                    }

                    break;
                case Direction.Right:
                    // E.g. on a 6-column grid a pipe at Y = 5 has no right neighbour, so its Right
                    // direction is skipped.
                    if (pipe.Y < Instance.pipeList.GetLength(1) - 1 && !waterFlowPath.Contains(pipeList[pipe.X, pipe.Y + 1])
                                   && pipeList[pipe.X, pipe.Y + 1].waterDirection.Contains(Direction.Left))
                    {
                        FarmLinkPipe(pipeList[pipe.X, pipe.Y + 1]);
                    }

                    break;
                case Direction.Down:
                    if (pipe.X < Instance.pipeList.GetLength(0) - 1 && !waterFlowPath.Contains(pipeList[pipe.X + 1, pipe.Y])
                                   && pipeList[pipe.X + 1, pipe.Y].waterDirection.Contains(Direction.Up))
                    {
                        FarmLinkPipe(pipeList[pipe.X + 1, pipe.Y]);
                    }

                    break;
                case Direction.Left:
                    if (pipe.Y > 0 && !waterFlowPath.Contains(pipeList[pipe.X, pipe.Y - 1])
                                   && pipeList[pipe.X, pipe.Y - 1].waterDirection.Contains(Direction.Right))
                    {
                        FarmLinkPipe(pipeList[pipe.X, pipe.Y - 1]);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Returns the board's pipes, dried, to the pool before the scene unloads, then removes the
    /// controller.
    /// </summary>
    public void Recycle()
    {
        for (int x = 0; x < pipeList.GetLength(0); x++)
        {
            for (int y = 0; y < pipeList.GetLength(1); y++)
            {
                pipeList[x, y].RecycleWater();
                // The pool key is recomputed from mapInfo and matches the key used when SetMapPipe
                // took the pipe.
                ManagerObjectPool.Instance.pipeSlot.RecycleObject((PipeType)(mapInfo[x, y] % 10), pipeList[x, y].gameObject);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Raises the pipe cells with codes 1 to 9 above a dark mask for 10 seconds, then restores
    /// them; isUseTool2 stays true for about 10.3 s.
    /// </summary>
    public void UseTool2()
    {
        isUseTool2 = true;
        StartCoroutine(UseTool2Effect());
    }
    
    private IEnumerator UseTool2Effect()
    {
        for (int i = 0; i < pipeList.GetLength(0); i++)
        {
            for (int j = 0; j < pipeList.GetLength(1); j++)
            {
                // Only codes 1 to 9 move to the ToolEffect layer; 0 and codes of 10 or more keep
                // their layer.
                if(mapInfo[i,j] > 0  && mapInfo[i,j] < 10)
                {
                    SpriteRenderer[] renderer = pipeList[i,j].GetComponentsInChildren<SpriteRenderer>(true);
                    for (int k = 0; k < renderer.Length; k++)
                    {
                        renderer[k].sortingLayerName = LayerType.ToolEffect.ToString();
                    }
                }
            }
        }

        mask      = ManagerObjectPool.Instance.poolEffect.GetObject(EffectType.ToolUsedMask);
        mask.SetActive(true);
        // Starts fully transparent and fades to 70% black over 0.3 s, at order -2 within the
        // ToolEffect layer, one below the timer tool's mask.
        mask.GetComponent<SpriteRenderer>().color = new Color(0 , 0 , 0 , 0);
        mask.GetComponent<SpriteRenderer>().DOFade(0.7f , 0.3f).Play();
        mask.GetComponent<SpriteRenderer>().sortingOrder     = -2;
        mask.GetComponent<SpriteRenderer>().sortingLayerName = LayerType.ToolEffect.ToString();
        
        yield return new WaitForSeconds(10);
        
        for (int i = 0; i < pipeList.GetLength(0); i++)
        {
            for (int j = 0; j < pipeList.GetLength(1); j++)
            {
                if(mapInfo[i,j] > 0  && mapInfo[i,j] < 10)
                {
                    SpriteRenderer[] renderer = pipeList[i,j].GetComponentsInChildren<SpriteRenderer>(true);
                    for (int k = 0; k < renderer.Length; k++)
                    {
                        renderer[k].sortingLayerName = LayerType.Pipe.ToString();
                    }
                }
            }
        }

        // A scene change or the Pool flow animation may already have recycled the mask during the
        // wait.
        if(mask != null)
        {
            mask.GetComponent<SpriteRenderer>().DOFade(0 , 0.3f).Play();   
        }
        yield return new WaitForSeconds(0.3f);
        isUseTool2 = false;
        // Checked again because the field can also be cleared during the 0.3 s fade.
        if(mask != null)
        {
            ManagerObjectPool.Instance.poolEffect.RecycleObject(EffectType.ToolUsedMask , mask);
            mask = null;
        }
    }
}
