/*
 * A paged level picker, swiped by dragging, that reuses three LevelSlotPiece objects. ShowSlot
 * sizes the strip for pieceCount pages, opens on the page of the first locked level and places the
 * pieces around it. Update turns a drag into a page change, and MoveLeft, MoveRight and MoveByPage
 * refill pages nowIndex-1 to nowIndex+1 and slide the strip to posX[nowIndex - 1], nowIndex being
 * a shared 1-based page number.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelSlot : MonoBehaviour
{
    int nowIndex;
    public int pieceCount;
    public int levelCount;
    public LevelSlotPiece[] levelSlotPiece;
    float[] posX;
    /// <summary>
    /// Page anchor positions with one extra entry at each end, so nowIndex - 1 and nowIndex + 1
    /// stay in range on the first and last page.
    /// </summary>
    float[] slotPosX;

    LevelSlotPiece leftSlot;
    LevelSlotPiece midSlot;
    LevelSlotPiece rightSlot;

    public Image[] pageImage;
    public Sprite[] pageSprite;
    void Start()
    {
        ShowSlot();
    }

    void ShowSlot()
    {
        nowIndex = pieceCount;
        for (int x = 1; x <= ManagerData.Instance.levelIndexMax; x++)
        {
            if (!ManagerData.Instance.GetLevelUnlock(x))
            {
                // Page of the first locked level x, rounding (x - 1) / levelCount up: with 15
                // levels a page, x = 17 gives page 2, and x = 16 gives page 1.
                nowIndex = (x - 1) / levelCount + ((x - 1) % levelCount > 0 ? 1 : 0);
                break;
            }
        }
        // 1280 per page after the first plus 900: with 3 pages the strip is 3460 wide, and the
        // collider, centred at half that, covers it for the raycast in Update.
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 900 + 1280 * (pieceCount - 1));
        GetComponent<BoxCollider>().size = new Vector3(900 + 1280 * (pieceCount - 1), 500, 1);
        GetComponent<BoxCollider>().center = new Vector3(450 + 640 * (pieceCount - 1), 0, 0);

        posX = new float[pieceCount];
        for (int x = 0; x < posX.Length; x++)
            posX[x] = -450 - 1280 * x;

        slotPosX = new float[pieceCount + 2];
        for (int x = 0; x < slotPosX.Length; x++)
            slotPosX[x] = -640 * (pieceCount - 1) + 1280 * (x - 1);
        for (int x = 0; x < levelSlotPiece.Length; x++)
            levelSlotPiece[x].GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[x], 0, 0);
        leftSlot = levelSlotPiece[0];
        midSlot = levelSlotPiece[1];
        rightSlot = levelSlotPiece[2];
        leftSlot.ShowLevelButton(nowIndex - 1);
        midSlot.ShowLevelButton(nowIndex);
        rightSlot.ShowLevelButton(nowIndex + 1);
        leftSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex - 1], 0, 0);
        midSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex], 0, 0);
        rightSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex + 1], 0, 0);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(posX[nowIndex - 1], 0);
        ShowPage();
    }

    //左移
    void MoveLeft()
    {
        nowIndex--;
        // The three pieces are rotated, then each is refilled and moved to its new slot, so
        // together they again show nowIndex - 1 to nowIndex + 1.
        var left = leftSlot;
        leftSlot = midSlot;
        midSlot = rightSlot;
        rightSlot = left;
        leftSlot.ShowLevelButton(nowIndex - 1);
        midSlot.ShowLevelButton(nowIndex);
        rightSlot.ShowLevelButton(nowIndex + 1);
        leftSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex - 1], 0, 0);
        midSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex], 0, 0);
        rightSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex + 1], 0, 0);
        // Stops any slide still running on the strip before the 0.5 s ease to the new page starts.
        transform.DOKill();
        GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX[nowIndex - 1], 0), 0.5f).SetEase(Ease.OutQuad);
        ShowPage();
    }

    //右移
    void MoveRight()
    {
        nowIndex++;
        var right = rightSlot;
        rightSlot = midSlot;
        midSlot = leftSlot;
        leftSlot = right;
        leftSlot.ShowLevelButton(nowIndex - 1);
        midSlot.ShowLevelButton(nowIndex);
        rightSlot.ShowLevelButton(nowIndex + 1);
        leftSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex - 1], 0, 0);
        midSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex], 0, 0);
        rightSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex + 1], 0, 0);
        transform.DOKill();
        GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX[nowIndex - 1], 0), 0.5f).SetEase(Ease.OutQuad);
        ShowPage();
    }

    public void MoveByPage(int index)
    {
        nowIndex = index;
        leftSlot.ShowLevelButton(nowIndex - 1);
        midSlot.ShowLevelButton(nowIndex);
        rightSlot.ShowLevelButton(nowIndex + 1);
        leftSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex - 1], 0, 0);
        midSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex], 0, 0);
        rightSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(slotPosX[nowIndex + 1], 0, 0);
        transform.DOKill();
        GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX[nowIndex - 1], 0), 0.5f).SetEase(Ease.OutQuad);
        ShowPage();
    }

    /// <summary>
    /// canMove holds while the button stays down after a press on the strip; startX is the strip
    /// position at press, startMouseX the last frame's mouse x.
    /// </summary>
    bool canMove;
    float startX, startMouseX;
    void ShowPage()
    {
        for (int x = 0; x < pageImage.Length; x++)
        {
            pageImage[x].sprite = nowIndex == x + 1 ? pageSprite[1] : pageSprite[0];
            pageImage[x].SetNativeSize();
        }
    }

    Ray ray;
    RaycastHit hit;
    void Update()
    {
        // A drag starts only when no UI panel is open and the ray hits the object named
        // "LevelSlot".
        if (Input.GetMouseButtonDown(0) && ManagerUIPanel.Instance.panelOpened.Count == 0)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.name == "LevelSlot" && !canMove)
                {
                    canMove = true;
                    startX = transform.localPosition.x;
                    startMouseX = Input.mousePosition.x;
                }
            }
        }
        if (canMove)
        {
            transform.localPosition = new Vector3(transform.localPosition.x + Input.mousePosition.x - startMouseX, 0, 0);
            startMouseX = Input.mousePosition.x;
        }
        if ((Input.GetMouseButtonUp(0)) && canMove)
        {
            canMove = false;
            var disX = 100;
            // A drag over 100 units left goes to the next page, over 100 right to the previous
            // one, within 1 and pieceCount; anything shorter eases back to the current page.
            if ((startX - transform.localPosition.x) > disX && nowIndex < pieceCount)
                MoveRight();
            else if ((startX - transform.localPosition.x) < -disX && nowIndex > 1)
                MoveLeft();
            else
            {
                transform.DOKill();
                GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX[nowIndex - 1], 0), 0.5f).SetEase(Ease.OutQuad);
                ShowPage();
            }
        }
    }
}
