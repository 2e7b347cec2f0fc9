/*
 * Confirms or cancels the battle chosen by the centred button in AnimateBattlePanel. The OK button
 * hides the confirm panel and branches on battleMode. Mode 2 sets mode 2, round 1 and the targeted
 * monster, then loads the battle scene. Mode 4 shows the loading panel and starts a team battle.
 * Mode 5 hides this button's parent and sets the mission team icon. Any other mode runs
 * BattleMonster with that mode.
 */
using UnityEngine;

public class BattleConfrimButtonClick : MonoBehaviour
{
    public bool isOKButton;

    void OnClick()
    {
        if (isOKButton)
        { 
            NGUITools.SetActiveSelf(AnimateBattlePanel.Instance.confirmPanel, false);

            // Each comparison looks up the centred object's BattleButtonReference again, so a
            // centred object must exist when OK is clicked.
            if (AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode == 2)
            {
                PlayerLocalData.Instance.battleMode = 2;
                PlayerLocalData.Instance.battleRound = 1;
                PlayerLocalData.Instance.playerMonIndex = FarmManager.Instance.targetCameraMonster;
                FarmManager.Instance.LoadBattleScene ();
            }
            else if (AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode == 4)
            {
                FarmReference.Instance.loadScenePanel.SetActive (true);
                PlayerLocalData.Instance.TeamBattleMonster (PlayerLocalData.Instance.playerMonTeamIndex, AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode);
            }
            else if (AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode == 5)
            {
                NGUITools.SetActiveSelf(transform.parent.gameObject, false);
                AnimateBattlePanel.Instance.SetMissionTeamIcon();
            }
            else
            {
                PlayerLocalData.Instance.BattleMonster (FarmManager.Instance.targetCameraMonster, AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode);
            }
        }
        else
        {
            NGUITools.SetActiveSelf(AnimateBattlePanel.Instance.confirmPanel, false);
        }
    }
}
