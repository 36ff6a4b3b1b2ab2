/*
 * Renders an integer's decimal digits as a row of digit sprites, optionally with an extra image to
 * the left or right, and lays the row out horizontally. ShowNumValue sets the sprites and native
 * sizes first, then computes positions from those sizes, so the two steps must run in that order.
 * Both steps apply the same clamp to the largest number the digit slots can hold, so they agree on
 * how many digits are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowNum : MonoBehaviour
{
    public int testValue;
    public float interval;
    public ImagePos imagePos;
    public NumAlignmnet numAlignmnet;
    public Image textureImage;
    public float textureInterval;
    public Image[] numImage;
    /// <summary>
    /// Indexed by digit value, so it needs ten entries, for 0 through 9.
    /// </summary>
    public Sprite[] numSprite;

    public void ShowNumValue(int value)
    {
        ShowValue(value);
        ShowAlignmnet(value);
    }

    private void ShowValue(int value)
    {
        int valueLen = value.ToString().Length;
        // Clamps to all nines when the value needs more digits than there are slots: with three
        // slots, 1234 becomes 999.
        if (value >= Mathf.Pow(10, numImage.Length))
        {
            value = (int)Mathf.Pow(10, numImage.Length) - 1;
            valueLen = value.ToString().Length;
        }
        for (int i = 0; i < numImage.Length; i++)
        {
            numImage[i].gameObject.SetActive(i < valueLen);
        }
        for (int i = 0; i < valueLen; i++)
        {
            // Takes the digit at position i from the left. For 407, i=0 gives 407 % 1000 / 100 =
            // 4.07, cast to 4; i=1 gives 7 / 10 = 0; i=2 gives 7 / 1 = 7.
            numImage[i].sprite = numSprite[(int)((value % Mathf.Pow(10, valueLen - i)) / Mathf.Pow(10, valueLen - i - 1))];
            // Native size gives each digit its sprite's width, which ShowAlignmnet reads for
            // spacing.
            numImage[i].SetNativeSize();
        }
    }

    private void ShowAlignmnet(int value)
    {
        int valueLen = value.ToString().Length;
        if (value >= Mathf.Pow(10, numImage.Length))
        {
            value = (int)Mathf.Pow(10, numImage.Length) - 1;
            valueLen = value.ToString().Length;
        }

        // Row width is the digit widths plus one interval between each pair, plus the extra image
        // and its gap when one is used.
        float totalWidth = interval * (valueLen - 1);
        for (int i = 0; i < valueLen; i++)
        {
            totalWidth += numImage[i].rectTransform.sizeDelta.x;
        }
        if (imagePos != ImagePos.None)
        {
            totalWidth += textureImage.rectTransform.sizeDelta.x + (imagePos != ImagePos.None ? textureInterval : 0);
        }

        float posX = 0;
        Image firstNumImage = imagePos == ImagePos.Left ? textureImage : numImage[0];

        // posX is treated as the centre of the element being placed. Mid centres the row on the
        // origin: digits 20 and 30 wide with interval 5 give a total of 55 and a first centre of
        // -27.5 + 10 = -17.5.
        if (numAlignmnet == NumAlignmnet.Mid)
        {
            posX = -totalWidth / 2 + firstNumImage.rectTransform.sizeDelta.x / 2;
        }
        else if (numAlignmnet == NumAlignmnet.Left)
        {
            posX = -GetComponent<RectTransform>().sizeDelta.x / 2 + firstNumImage.rectTransform.sizeDelta.x / 2;
        }
        else if (numAlignmnet == NumAlignmnet.Right)
        {
            posX = -totalWidth + GetComponent<RectTransform>().sizeDelta.x / 2 + firstNumImage.rectTransform.sizeDelta.x / 2;
        }

        if (imagePos == ImagePos.None)
        {
            for (int i = 0; i < valueLen; i++)
            {
                numImage[i].transform.localPosition = new Vector3(posX, 0, 0);

                if (i < valueLen - 1)
                {
                    // Steps from one centre to the next by half of each neighbour's width plus the
                    // gap. In the Mid example, -17.5 + 25 + 5 = 12.5, whose right edge lands at
                    // 27.5.
                    posX += (numImage[i].rectTransform.sizeDelta.x + numImage[i + 1].rectTransform.sizeDelta.x) / 2 + interval;
                }
            }
        }
        else if (imagePos == ImagePos.Left)
        {
            textureImage.transform.localPosition = new Vector3(posX, 0, 0);

            posX += (textureImage.rectTransform.sizeDelta.x + numImage[0].rectTransform.sizeDelta.x) / 2 + textureInterval;
            for (int i = 0; i < valueLen; i++)
            {
                numImage[i].transform.localPosition = new Vector3(posX, 0, 0);
                if (i < valueLen - 1)
                {
                    posX += (numImage[i].rectTransform.sizeDelta.x + numImage[i + 1].rectTransform.sizeDelta.x) / 2 + interval;
                }
            }
        }
        else if (imagePos == ImagePos.Right)
        {
            for (int i = 0; i < valueLen; i++)
            {
                numImage[i].transform.localPosition = new Vector3(posX, 0, 0);
                if (i < valueLen - 1)
                {
                    posX += (numImage[i].rectTransform.sizeDelta.x + numImage[i + 1].rectTransform.sizeDelta.x) / 2 + interval;
                }
                else
                {
                    posX += (textureImage.rectTransform.sizeDelta.x + numImage[valueLen - 1].rectTransform.sizeDelta.x) / 2 + textureInterval;
                }
            }
            textureImage.transform.localPosition = new Vector3(posX, 0, 0);
        }
    }
}
