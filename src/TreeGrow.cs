/*
 * In Farm mode, replaces every pass-game handler with an animation that steps each tree image
 * through all sprite frames, one every 0.1 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TreeGrow : MonoBehaviour
{
    public Image[] treeImage;
    public Sprite[] treeSprite;

    void Start()
    {
        if (ManagerData.Instance.gameMode == GameMode.Farm)
        {
            // Clearing first drops handlers added earlier, so only tree growth runs on a pass.
            GameController.OnPassGame = null;
            GameController.OnPassGame += TreeGrowAni;
        }
    }

    public void TreeGrowAni()
    {
        for (int i = 0; i < treeImage.Length; i++)
        {
            StartCoroutine(Ani(treeImage[i]));
        }
    }

    IEnumerator Ani(Image image)
    {
        for (int i = 0; i < treeSprite.Length; i++)
        {
            image.sprite = treeSprite[i];
            // Each frame is shown at its sprite's own pixel size.
            image.SetNativeSize();
            yield return new WaitForSeconds(0.1f);
        }
    }
}
