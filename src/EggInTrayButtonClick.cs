/*
 * Drag-and-drop handler for one egg slot in the egg tray. Clicking toggles the shared info balloon
 * for this egg; pressing lifts the egg (swapping the idle animation for the catch animation and
 * popping up the bin), dragging moves it, and releasing calls Drop. Drop raycasts from the egg to
 * see whether it landed on the lamp, making it the egg to hatch and handing it to LampButtonClick,
 * or on the bin, opening the remove confirmation, or elsewhere, tweening it back. Press and drag
 * are ignored for the egg whose index is stored in hatchButtonClick.eggIndex.
 */
using UnityEngine;

public class EggInTrayButtonClick : MonoBehaviour
{
    public GameObject eggObj;
    public Animation idleRotateAnimation;
    public Animation catchAnimation;

    /// <summary>
    /// Slot index on the current page; Drop turns it into a tray-wide index assuming 12 eggs per
    /// page.
    /// </summary>
    public int eggIndex;

    /// <summary>
    /// Tracks whether this egg last opened the shared balloon, so a second click closes it.
    /// </summary>
    public bool isShowInfo;
    public bool isDrag;

    void OnClick()
    {
        if (eggObj != null)
        {
            // While the balloon is open, this egg's own flag decides between closing it and
            // re-pointing it at this egg.
            if (EggTrayManager.Instance.infoBalloon.activeSelf)
            {
                if (isShowInfo)
                {
                    NGUITools.SetActiveSelf(EggTrayManager.Instance.infoBalloon, false);
                    isShowInfo = false;
                }
                else
                {
                    EggTrayManager.Instance.showInfo(eggIndex, transform);
                    isShowInfo = true;
                }
            }
            else
            {
                EggTrayManager.Instance.showInfo(eggIndex, transform);
                isShowInfo = true;
            }
        }
        else
        {
            // Clicking an empty slot only closes the balloon.
            NGUITools.SetActiveSelf(EggTrayManager.Instance.infoBalloon, false);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (eggObj != null && EggTrayManager.Instance.hatchButtonClick.eggIndex != eggIndex)
        {
            if (EggTrayManager.Instance.infoBalloon.activeSelf)
            {
                NGUITools.SetActiveSelf(EggTrayManager.Instance.infoBalloon, false);
            }
            Vector3 temp = eggObj.transform.localPosition;
            // Keeps the dragged egg at z -100 on every step; Drop's raycasts start from this
            // depth.
            temp.z = -100;
            eggObj.transform.localPosition = temp;
            // The screen-pixel delta is scaled by the UIRoot pixel adjustment to turn it into
            // local UI units.
            eggObj.transform.localPosition += (Vector3)delta * UIRoot.GetPixelSizeAdjustment(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            if (eggObj != null && EggTrayManager.Instance.hatchButtonClick.eggIndex != eggIndex)
            {
                NGUITools.SetActiveSelf(EggTrayManager.Instance.bubbleInfomationPanel, false);
                idleRotateAnimation.enabled = true;
                // Clears rotation left by the catch animation before the drop is resolved.
                eggObj.transform.localEulerAngles = Vector3.zero;
                catchAnimation.enabled = false;
                Drop();
            }  
        }
        if (isPressed)
        {
            if (eggObj != null && EggTrayManager.Instance.hatchButtonClick.eggIndex != eggIndex)
            {
                NGUITools.SetActiveSelf(EggTrayManager.Instance.bubbleInfomationPanel, true);
				// In scenes named with "Start" the hide bubble panel is switched off while an egg
				// is held; Drop's fallback branch turns it back on.
				if(Application.loadedLevelName.Contains("Start")){
					NGUITools.SetActiveSelf(EggTrayManager.Instance.bubbleInfomationHidePanel, false);
				}
                idleRotateAnimation.enabled = false;
                catchAnimation.enabled = true;
                EggTrayManager.Instance.trashObj.GetComponent<Animation>().Play("Bin_Pop_Up");
            }
        }
    }

    private void Drop()
    {
        Collider closestCollider = null;
        RaycastHit hit;
        // Casts both forward and backward so a target in front of or behind the egg is found; a
        // backward hit overrides a forward one.
        if (Physics.Raycast(eggObj.transform.position, Vector3.forward, out hit, 100f))
        {
            closestCollider = hit.collider;
        }
        if (Physics.Raycast(eggObj.transform.position, Vector3.back, out hit, 100f))
        {
            closestCollider = hit.collider;
        }

        if (closestCollider != null && closestCollider.gameObject == EggTrayManager.Instance.lampObj)
        {
			
			
            // Lamp already holds an egg: tween every other slot's egg back to rest, taking as the
            // egg the first child whose name lacks "sprite" and "banner".
            if (EggTrayManager.Instance.eggInLamp.activeSelf){

				for(int i=0;i<EggTrayManager.Instance.eggParent.childCount;i++){
					if(EggTrayManager.Instance.eggParent.GetChild(i).gameObject == gameObject){
						continue;
					}
					for(int j=0;j<EggTrayManager.Instance.eggParent.GetChild(i).childCount;j++){
						if(!EggTrayManager.Instance.eggParent.GetChild(i).GetChild(j).name.Contains("sprite") && !EggTrayManager.Instance.eggParent.GetChild(i).GetChild(j).name.Contains("banner") ){
							TweenPosition.Begin(EggTrayManager.Instance.eggParent.GetChild(i).GetChild(j).gameObject, 0.2f, new Vector3(0, 0, -50)).method = UITweener.Method.EaseInOut;
							break;
						}
					}
				}
				
                // Only the first renderer of this egg and the first of the lamp egg are used; the
                // material goes to both the lamp egg and the hatch egg.
                foreach (Renderer r in eggObj.GetComponentsInChildren<Renderer>())
                {
                    Material tempMat = r.material;
                    foreach (Renderer r2 in EggTrayManager.Instance.eggInLamp.GetComponentsInChildren<Renderer>())
                    {
                        if(tempMat!=null){
                            r2.material = tempMat;
                        }
                        break;
                    }
                    EggTrayManager.Instance.eggInHatch.material = tempMat;
                    break;
                }
            }
            else
            {
                // Empty lamp: show the lamp egg before giving it this egg's material.
                EggTrayManager.Instance.eggInLamp.SetActive(true);

                foreach (Renderer r in eggObj.GetComponentsInChildren<Renderer>())
                {
                    Material tempMat = r.material;
                    foreach (Renderer r2 in EggTrayManager.Instance.eggInLamp.GetComponentsInChildren<Renderer>())
                    {
                        if(tempMat!=null){
                            r2.material = tempMat;
                        }
                        break;
                    }
                    EggTrayManager.Instance.eggInHatch.material = tempMat;
                    break;
                }
            }

            // Marks this egg as the one in the lamp, which the index checks in OnPress and OnDrag
            // then use to freeze it.
            EggTrayManager.Instance.hatchButtonClick.eggIndex = eggIndex;
            eggObj.transform.position = EggTrayManager.Instance.eggInLamp.transform.position;
            Vector3 temp = eggObj.transform.localPosition;
            temp.z = -100;
            eggObj.transform.localPosition = temp;

            EggTrayManager.Instance.trashObj.GetComponent<Animation>().Play("Bin_Pop_Down");
            // Hands the egg and its animations to the LampButtonClick singleton.
            LampButtonClick.Instance.eggObjInLamp = eggObj;
            LampButtonClick.Instance.eggInTrayButtonClick = this;
            LampButtonClick.Instance.idleRotateAnimation = idleRotateAnimation;
            LampButtonClick.Instance.catchAnimation = catchAnimation;

            EggTrayManager.Instance.setDefaultMonsterName(eggIndex);
        }
        else if (closestCollider != null && closestCollider.gameObject == EggTrayManager.Instance.trashObj)
        {
            NGUITools.SetActiveSelf(EggTrayManager.Instance.removeEggConfirmPanel, true);

            // Example: page 2, slot 3 gives (2 - 1) * 12 + 3 = 15.
            EggTrayManager.Instance.trashEggIndex = (EggTrayManager.Instance.currentPage - 1) * 12 + eggIndex;
            eggObj.transform.position = EggTrayManager.Instance.trashObj.transform.position;

            Vector3 temp = eggObj.transform.localPosition;
            // Offsets the egg by -500, -500 and -100 from the bin's position while the remove
            // confirmation is shown.
            temp = temp + new Vector3(-500,-500 , -100);
            eggObj.transform.localPosition = temp;
			
			
            print("in trash");
        }
        else
        {
            // No target hit: tween back to local (0, 0, -50), the egg's rest position in its slot.
            TweenPosition.Begin(eggObj, 0.2f, new Vector3(0, 0, -50)).method = UITweener.Method.EaseInOut;
            EggTrayManager.Instance.trashObj.GetComponent<Animation>().Play("Bin_Pop_Down");
            print("out lamp");
			
			if(Application.loadedLevelName.Contains("Start")){
				NGUITools.SetActiveSelf(EggTrayManager.Instance.bubbleInfomationHidePanel, true);
			}
        }
    }
}
