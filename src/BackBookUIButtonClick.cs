/*
 * Steps the book view back one layer per click. It uses BookAppManager when the loaded scene name
 * contains "BookApp", and AnimateBookPanel otherwise.
 */
using UnityEngine;

public class BackBookUIButtonClick : MonoBehaviour
{
    void OnClick()
    {
        if (Application.loadedLevelName.Contains("BookApp"))
        {
            // A monster detail panel, if open, is closed first, and the book pages are shown
            // again.
            if (BookAppManager.Instance.afterClickMonsterPanel.activeSelf)
            {
                NGUITools.SetActiveSelf(BookAppManager.Instance.monsterGenusSpeciesLabelParent, false);
                NGUITools.SetActiveSelf(BookAppManager.Instance.afterClickMonsterPanel, false);
                NGUITools.SetActiveSelf(BookAppManager.Instance.bookPageParent, true);
            }
            else if (BookAppManager.Instance.isOpenBook)
            {
                // Inside the BookApp scene, a closed book is the last layer; clicks there do
                // nothing further.
                StartCoroutine(BookAppManager.Instance.animateClickOpenBook(false));
            }
        }
        else
        {
            if (AnimateBookPanel.Instance.afterClickMonsterPanel.activeSelf)
            {
                NGUITools.SetActiveSelf(AnimateBookPanel.Instance.monsterGenusSpeciesLabelParent, false);
                NGUITools.SetActiveSelf(AnimateBookPanel.Instance.afterClickMonsterPanel, false);
                NGUITools.SetActiveSelf(AnimateBookPanel.Instance.bookPageParent, true);
            }
            else if (AnimateBookPanel.Instance.isOpenBook)
            {
                StartCoroutine(AnimateBookPanel.Instance.animateClickOpenBook(false));
            }
            else
            {
                // Only outside BookApp does a closed book turn off the book camera and return to
                // the bottom UI.
                StartCoroutine(AnimateBookPanel.Instance.BookCameraOnOff(false));
                StartCoroutine(FarmManager.Instance.ShowOtherUI(FarmReference.Instance.bookUI, FarmReference.Instance.bottomUI));
            }
        }
    }
}
