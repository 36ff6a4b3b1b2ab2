/*
 * Shows page index in every child LevelButton: with 15 buttons, page 2 gets levels 16 to 30, and
 * pages of 0 or less are skipped.
 */
using UnityEngine;

public class LevelSlotPiece : MonoBehaviour
{
    LevelButton[] levelButtons;
    public void ShowLevelButton(int index)
    {
        if (index <= 0)
            return;
        if(levelButtons == null)
            levelButtons = GetComponentsInChildren<LevelButton>(true);
        for (int x = 0; x < levelButtons.Length; x++)
        {
            levelButtons[x].ShowInfo((index - 1) * levelButtons.Length + x + 1);
        }
    }
}
