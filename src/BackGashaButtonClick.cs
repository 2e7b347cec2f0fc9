/*
 * Each flag is checked on its own, so a button with several flags set runs each action in order:
 * egg tray, then gold, then back.
 */
using UnityEngine;

public class BackGashaButtonClick : MonoBehaviour
{
    public bool isBackButton;
    public bool isAskVisitEggTrayButton;
    public bool isAskVisitGetGoldButton;

    void OnClick()
    {
        if (isAskVisitEggTrayButton)
        {
            NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitEggTrayPanel, false);
            AnimateGashaPanel.Instance.showEggTrayPanel();
        }

        if (isAskVisitGetGoldButton)
        {
            NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitGetCoinPanel, false);
            AnimateGashaPanel.Instance.showAskBuyMoreGold();
        }

        if (isBackButton)
        {
            StartCoroutine(AnimateGashaPanel.Instance.BookCameraOnOff(false));
            StartCoroutine(FarmManager.Instance.ShowOtherUI(FarmReference.Instance.gashaUI, FarmReference.Instance.bottomUI));
        }
    }
}
