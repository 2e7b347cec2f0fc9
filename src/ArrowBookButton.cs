/*
 * Holds a side flag and two private references that are never assigned here; clicking it does
 * nothing.
 */
using UnityEngine;

public class ArrowBookButton : MonoBehaviour
{
    public bool isRightButton;

    private UIScrollView mDrag;
    private UICenterOnChild centerOnChild;

    void OnClick()
    {
    }
}
