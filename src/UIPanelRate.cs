/*
 * Saves Rate = 1, which stops the pass panel's rating prompt, then opens rating.
 */
using UnityEngine;

public class UIPanelRate : UIPanelBase
{
    public void Rate()
    {
        PlayerPrefs.SetInt("Rate", 1);
        ExitButton();
        SystemPorting.Open5Star();
    }
}
