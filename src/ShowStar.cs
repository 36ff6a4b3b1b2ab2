/*
 * Shows the stars earned on levels 1 through levelIndexMax against a cap of three per level, e.g.
 * 10 levels give a cap of 30.
 */
using UnityEngine;

public class ShowStar : MonoBehaviour
{
    public ShowNum nowValue;
    public ShowNum maxValue;

    private void Start()
    {
        int starValue = 0;

        for (int index = 1; index <= ManagerData.Instance.levelIndexMax; index++)
        {
            starValue += ManagerData.Instance.GetLevelStar(index);
        }

        nowValue.ShowNumValue(starValue);
        maxValue.ShowNumValue(ManagerData.Instance.levelIndexMax * 3);
    }
}
