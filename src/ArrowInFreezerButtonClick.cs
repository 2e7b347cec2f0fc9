/*
 * Pages the freezer view with arrow clicks. The right arrow advances while below
 * maximumFreezerPage; once at that maximum and below page 10, it offers the freezer-room purchase
 * instead. The left arrow goes back only above page 1.
 */
using UnityEngine;

public class ArrowInFreezerButtonClick : MonoBehaviour
{
    public bool isRightButton;

    void OnClick()
    {
        if (isRightButton)
        {
            // Example: with maximumFreezerPage 3, a right click on page 3 opens the buy panel
            // instead of changing page.
            if (AnimateFreezingPanel.Instance.CurrentPageNumber < PlayerLocalData.Instance.data.maximumFreezerPage)
            {
                AnimateFreezingPanel.Instance.ChangePage(true);
            } 
            else if (AnimateFreezingPanel.Instance.CurrentPageNumber < 10)
            {
                // Do show buy page
                AnimateFreezingPanel.Instance.showConfirmBuyFreezeRoomPanel();
            }
        }
        else
        {
            if (AnimateFreezingPanel.Instance.CurrentPageNumber > 1)
            {
                AnimateFreezingPanel.Instance.ChangePage(false);
            }
        }
    }
}
