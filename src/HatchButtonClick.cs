/*
 * Hatch button. With an egg placed (eggIndex 0 or more), it hatches the egg if home has room and
 * hatch energy remains; otherwise it warns or offers an energy refill. With no egg placed, it
 * scans the tray to choose which warning to show.
 */
using UnityEngine;

public class HatchButtonClick : MonoBehaviour {
	public int eggIndex;
	/// <summary>
	/// Cached in Start, so PlayerLocalData's data must already exist when this component starts.
	/// </summary>
	private PlayerData playerData;
	// Use this for initialization
	void Start () {
		playerData = PlayerLocalData.Instance.data;
		// A value of -1 means no egg is selected for hatching.
		eggIndex = -1;
	}

	void OnClick()
	{
		
		if(eggIndex>=0)
		{
			if(playerData.monster.Count < 10)
			{
				if(playerData.eggHatchEnergy>0)
				{
					// In the Start scene, the tutorial moves to step 5 before the egg hatches.
					if(Application.loadedLevelName.Contains("Start"))
					{
						playerData.tutorialStep = 5;
						PlayerLocalData.Instance.setTutorialStep(5);
					}
					
					PlayerLocalData.Instance.HatchEggMonster(eggIndex,EggTrayManager.Instance.currentPage);	
				}
				else
				{
					EggTrayManager.Instance.showConfirmRechageCantWaitPanel();
				}
			}
			else
			{
				FarmManager.Instance.showWarningUI("Your home is already full.");
			}
		}
		else
		{
			bool existEgg = false;
			// Walks every tray slot under eggParent; any child whose name lacks "sprite" counts as
			// an egg.
			for(int i = EggTrayManager.Instance.eggParent.childCount-1;i>=0;i--)
			{
				for(int j = 0;j<EggTrayManager.Instance.eggParent.GetChild(i).childCount;j++)
				{
					if(!EggTrayManager.Instance.eggParent.GetChild(i).GetChild(j).name.Contains("sprite"))
					{
						existEgg = true;
						break;
					}
				}
			}
			
			if(existEgg)
			{
				if(Application.loadedLevelName.Contains("Start"))
				{
					FarmStartManager.Instance.showWarningUI("Please drag some egg to the hatching machine first.");
				}
				else
				{
					FarmManager.Instance.showWarningUI("Please drag some egg to the hatching machine first.");
				}
			}
			else
			{
				// Reached when every child is a sprite, meaning the tray holds no eggs.
				FarmManager.Instance.showWarningUI("You don't have any egg in this tray.");
			}
			
			
			
			
			
		}
		
		
	}
}
