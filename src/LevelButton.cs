/*
 * Fills one level button from saved progress: ShowInfo stores the level, draws its number digit by
 * digit, lights the earned stars and swaps the frame for locked or unlocked levels, and Play later
 * starts that stored level if it can be played.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int levelIndex;
    public Image[] numImage;
    public Image[] starImage;
    public Sprite[] numSprite;
    public Sprite[] starSprite;
    public Sprite[] slotSprite;
    public GameObject starSlot, indexSlot;

    /// <summary>
    /// 显示按钮情况
    /// </summary>
    public void ShowInfo(int index)
    {
        levelIndex = index;
        for (int x = 0; x < numImage.Length; x++)
        {
            // Digit x counts from the most significant: with two images and level 7, x=0 gives 7 %
            // 100 / 10 = 0 and x=1 gives 7 % 10 / 1 = 7, showing "07"; digits beyond the image
            // count are dropped.
            numImage[x].sprite = numSprite[index % (int)Mathf.Pow(10, numImage.Length - x) / (int)Mathf.Pow(10, numImage.Length - x - 1)];
            numImage[x].SetNativeSize();
        }
        for (int x = 0; x < starImage.Length; x++)
            starImage[x].sprite = starSprite[x < ManagerData.Instance.GetLevelStar(index) ? 1 : 0];
        GetComponent<Image>().sprite = slotSprite[ManagerData.Instance.GetLevelUnlock(index) || ManagerData.Instance.isTest ? 1 : 0];
        starSlot.SetActive(ManagerData.Instance.GetLevelUnlock(index) || ManagerData.Instance.isTest);
        indexSlot.SetActive(ManagerData.Instance.GetLevelUnlock(index) || ManagerData.Instance.isTest);
    }

    /// <summary>
    /// 点击关卡按钮游戏开始
    /// </summary>
    public void Play()
    {
        if (ManagerData.Instance.GetLevelUnlock(levelIndex) || ManagerData.Instance.isTest)
        {
            ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
            ManagerData.Instance.levelIndex = levelIndex;
            ManagerSceneState.Instance.ChangeState(new Scene03Play());
        }
    }
}
