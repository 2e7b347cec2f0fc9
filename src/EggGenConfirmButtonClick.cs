/*
 * Handles the OK and cancel buttons of three egg-gen dialogs, chosen by the two ask flags: the gen
 * confirmation (neither flag set), the ask-to-visit-egg-tray prompt and the ask-to-hatch prompt.
 * OK first hides the confirm and hatch panels, then, for the gen dialog, generates an egg from the
 * friend currently centered in the scroll list, using the tutorial variant in scenes whose name
 * contains "Start". Cancel closes only its own panel; cancelling the visit prompt opens the egg
 * tray, and cancelling the hatch prompt reports that the egg went to the tray.
 */
using UnityEngine;

public class EggGenConfirmButtonClick : MonoBehaviour
{
    public bool isOKButton;
    public bool isAskVisitEggTrayButton;
    public bool isAskHatchButton;

    void OnClick()
    {
        if (isOKButton)
        {
            NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.confirmPanel, false);
            NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.askHatchPanel, false);

            if (isAskVisitEggTrayButton)
            {
                NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.askVisitEggTrayPanel, false);
            }
            else if (isAskHatchButton)
            {
                // Index Count - 1 picks the last egg in monsterEggs; with an empty list this is
                // -1.
                PlayerLocalData.Instance.HatchEggMonster(PlayerLocalData.Instance.data.monsterEggs.Count - 1);
            }
            else
            {
                // A "-1" ID on the panel's stored reference is treated as having no friend
                // available.
                if (AnimateEggGenPanel.Instance.eggGenButtonReference.facebookID == "-1")
                {
                    FarmManager.Instance.showWarningUI("No friend to Gen Egg...");
                }
                else
                {
				
				if(Application.loadedLevelName.Contains("Start")){
					PlayerLocalData.Instance.GenEggFromFBIDTutorial(AnimateEggGenPanel.Instance.centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().facebookID);
				}
				else {
					PlayerLocalData.Instance.GenEggFromFBID(AnimateEggGenPanel.Instance.centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().facebookID);
				}
                }
            }
        }
        else
        {
            if (isAskVisitEggTrayButton)
            {
                NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.askVisitEggTrayPanel, false);
                AnimateEggGenPanel.Instance.showEggTrayPanel();
            }
            else if (isAskHatchButton)
            {
                NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.askHatchPanel, false);
                FarmManager.Instance.showWarningUI("The egg has been sent to Egg Tray.");
            }
            else
            {
                NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.confirmPanel, false);
            }
        }
    }
}
