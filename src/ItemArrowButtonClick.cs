/*
 * Each panel flag selects a UIScrollView and its UICenterOnChild. On panels with tabs, whichever
 * grid's parent is active decides which pair is used. Once the pair is chosen, momentum is cleared
 * and the neighbour search runs, and CenterOn then moves the list. The full-screen wall is
 * activated before any of this happens.
 */
using UnityEngine;

/// <summary>
/// Arrow paging for several scroll lists: picks the list from the panel flags, then centers the
/// child nearest the scroll view's resting point on the arrow's side (isRightButton).
/// </summary>
public class ItemArrowButtonClick : MonoBehaviour {

	public bool isRightButton;
	/// <summary>
	/// Set on each click by the flag branches. When several flags are set, the last matching branch
	/// wins.
	/// </summary>
	UIScrollView mDrag;
	UICenterOnChild centerOnChild;
	
	public bool isItemPanel;
	public bool isBattlePanel;
	public bool isTrainingPanel;
	public bool isShopPanel;
	public bool isGetCoinPanel;
	public bool isThemePanel;
	public bool isEggGenPanel;
	public bool isFriendPanel;
	
	void OnClick()
	{
		FarmReference.Instance.allScreenWall.SetActive(true);
		if(isItemPanel)
		{
			// An active food grid parent means the food tab is showing; otherwise the item tab is
			// used.
			if(AnimateItemPanel.Instance.foodGridParent.parent.gameObject.activeSelf)
			{
				mDrag = AnimateItemPanel.Instance.foodGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateItemPanel.Instance.centerOnChildFood;
			}
			else
			{
				mDrag = AnimateItemPanel.Instance.itemGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateItemPanel.Instance.centerOnChildItem;
			}
		}
		
		if(isBattlePanel)
		{
			mDrag = AnimateBattlePanel.Instance.centerOnChild.transform.parent.GetComponent<UIScrollView>();
			centerOnChild = AnimateBattlePanel.Instance.centerOnChild;
		}
		
		if(isTrainingPanel)
		{
			if(AnimateTrainingPanel.Instance.partTimeGridParent.parent.gameObject.activeSelf)
			{
				mDrag = AnimateTrainingPanel.Instance.partTimeGridParent.parent.GetComponent<UIScrollView>();
				// Here the UICenterOnChild is read from the grid object itself rather than from a
				// panel field.
				centerOnChild = AnimateTrainingPanel.Instance.partTimeGridParent.GetComponent<UICenterOnChild>();
			}
			else
			{
				mDrag = AnimateTrainingPanel.Instance.extraGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateTrainingPanel.Instance.extraGridParent.GetComponent<UICenterOnChild>();
			}
		}
		
		if(isShopPanel)
		{
			// Shop tabs are checked in this order: food, item, player food. Player items are the
			// fallback.
			if(AnimateShopPanel.Instance.shopFoodGirdParent.parent.gameObject.activeSelf)
			{
				mDrag = AnimateShopPanel.Instance.shopFoodGirdParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateShopPanel.Instance.shopFoodGirdParent.GetComponent<UICenterOnChild>();
			}
			else if(AnimateShopPanel.Instance.shopItemGirdParent.parent.gameObject.activeSelf)
			{
				mDrag = AnimateShopPanel.Instance.shopItemGirdParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateShopPanel.Instance.shopItemGirdParent.GetComponent<UICenterOnChild>();
			}
			else if(AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.gameObject.activeSelf)
			{
				mDrag = AnimateShopPanel.Instance.shopFoodPlayerGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateShopPanel.Instance.shopFoodPlayerGridParent.GetComponent<UICenterOnChild>();
			}
			else
			{
				mDrag = AnimateShopPanel.Instance.shopItemPlayerGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateShopPanel.Instance.shopItemPlayerGridParent.GetComponent<UICenterOnChild>();
			}
		}
		
		if(isGetCoinPanel)
		{
			if(AnimateGetCoinPanel.Instance.getGoldGridParent.parent.gameObject.activeSelf)
			{
				mDrag = AnimateGetCoinPanel.Instance.getGoldGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateGetCoinPanel.Instance.centerOnChildGetGold;
			}
			else
			{
				mDrag = AnimateGetCoinPanel.Instance.getSilverGridParent.parent.GetComponent<UIScrollView>();
				centerOnChild = AnimateGetCoinPanel.Instance.centerOnChildGetSilver;
			}
		}
		
		
		if(isThemePanel)
		{
			mDrag = AnimateThemePanel.Instance.themeGridParent.parent.GetComponent<UIScrollView>();
			centerOnChild = AnimateThemePanel.Instance.themeGridParent.GetComponent<UICenterOnChild>();
		}
		
		if(isEggGenPanel)
		{
			mDrag = AnimateEggGenPanel.Instance.centerOnChild.transform.parent.GetComponent<UIScrollView>();
			centerOnChild = AnimateEggGenPanel.Instance.centerOnChild;
		}
		
		if(isFriendPanel)
		{			
			mDrag = AnimateFriendPanel.Instance.centerOnChild.transform.parent.GetComponent<UIScrollView>();
			centerOnChild = AnimateFriendPanel.Instance.centerOnChild;
		}
			
		// worldCorners[0] and [2] are opposite corners, so their midpoint is the panel centre.
		Vector3[] corners = mDrag.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		// Moves the centre against the current momentum, scaled by momentumAmount*0.1, to estimate
		// where the list would come to rest. Example: momentum (-20,0,0) with momentumAmount 35
		// moves the point 70 units right.
		Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		
		// Stop the scroll view
		mDrag.currentMomentum = Vector3.zero;

		// Determine the closest child to the picking point on the arrow's side, past the centred one
		float min = float.MaxValue;
		Transform closest = null;
		// The candidate items are the children of the centring component's own transform.
		Transform mTrans = centerOnChild.transform;

		for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
		{
			Transform t = mTrans.GetChild(i);
			// Skips the centred child and every child on the wrong side. For the right arrow, only
			// children with x greater than the picking point count; for the left arrow, only
			// children at or left of it.
			if (t.gameObject == centerOnChild.centeredObject || (t.position.x > pickingPoint.x) != isRightButton) continue;
			// Squared distance gives the same ordering without a square root.
			float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

			// Strict less-than keeps the earliest child when distances tie.
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}
		
		// At the end of the list the centred child stays.
		if (closest == null && centerOnChild.centeredObject != null) closest = centerOnChild.centeredObject.transform;
		// At this point closest is the nearest child on the arrow's side or the centred child. It
		// is null only when nothing is centred and no child qualifies.
		centerOnChild.CenterOn(closest);
	}
}
