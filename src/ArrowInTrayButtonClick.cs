/*
 * Pages the egg trays. Unlike the freezer arrows, the flag here marks the left button, which goes
 * back only above page 1. The right button advances up to maximumEggTrays, and then, while below
 * page 10, offers to buy a tray.
 */
using UnityEngine;

public class ArrowInTrayButtonClick : MonoBehaviour
{
    public bool isLeftButton;

    void OnClick()
    {
        if (isLeftButton)
        {
            if (EggTrayManager.Instance.currentPage > 1)
            {
                EggTrayManager.Instance.ChangePage(false);
            }
        }
        else
        {
            if (EggTrayManager.Instance.currentPage < PlayerLocalData.Instance.data.maximumEggTrays)
            {
                EggTrayManager.Instance.ChangePage(true);
            }
            else if (EggTrayManager.Instance.currentPage < 10)
            {
                // Do show buy Tray panel
                EggTrayManager.Instance.showConfirmBuyTrayPanel();
            }
        }
    }
}
