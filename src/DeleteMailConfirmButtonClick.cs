/*
 * Confirm-dialog button: the OK variant deletes the mail the mail panel marked, then either
 * variant hides the dialog.
 */
using UnityEngine;

public class DeleteMailConfirmButtonClick : MonoBehaviour
{
    public bool isOKButton;

    private void OnClick()
    {
        if (isOKButton)
        {				
            PlayerLocalData.Instance.DeleteMail(AnimateMailPanel.Instance.isDeleteText, AnimateMailPanel.Instance.deleteIndex);
        }

        NGUITools.SetActiveSelf(transform.parent.gameObject, false);
    }
}
