/*
 * Gold shop. On entry it fills each price label with "$" and the configured price, and each count
 * label with its amount, matched by index. BuyGold passes the button's index to the purchase call,
 * and in test mode first also sends a notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGoldShop : UIPanelBase
{
    public Text[] priceText;
    public Text[] countText;

    protected override void OnEnter()
    {
        for (int i = 0; i < priceText.Length; i++)
        {
            priceText[i].text = "$" + ManagerData.Instance.goldPrice[i];
        }
        for (int i = 0; i < countText.Length; i++)
        {
            countText[i].text = ManagerData.Instance.goldCount[i].ToString();
        }
    }

    public void BuyGold(int index)
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);

        if (ManagerData.Instance.isTest == true)
        {
            GameObject.Find("SystemNotify").GetComponent<SystemNotify>().notifyItemBought(index.ToString());
        }
        SystemPorting.BuyItem(index);
    }
}
