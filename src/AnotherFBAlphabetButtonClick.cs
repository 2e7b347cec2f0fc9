/*
 * Handles a click on an alphabet filter button in the egg-generator panel, the friends panel, or
 * both when both flags are set. For each flagged panel, it tweens that panel's selection frame to
 * this button over 0.1 seconds and sets the frame 85 wide for "all" (in any case) or 40 otherwise.
 * It then starts that panel's GenerateFBButton coroutine with the character, running on this
 * component.
 */
using UnityEngine;

public class AnotherFBAlphabetButtonClick : MonoBehaviour
{
    public bool isInEggGen;
    public bool isInFriends;

    public string firstCharacter;

    void OnClick()
    {
        if (isInEggGen)
        {
            TweenPosition.Begin(AnimateEggGenPanel.Instance.selectedFrameAlphabet, 0.1f, transform.localPosition);

            if (firstCharacter.ToLower() == "all")
                AnimateEggGenPanel.Instance.selectedFrameAlphabet.GetComponentInChildren<UISprite>().width = 85;
            else
                AnimateEggGenPanel.Instance.selectedFrameAlphabet.GetComponentInChildren<UISprite>().width = 40;

            StartCoroutine(AnimateEggGenPanel.Instance.GenerateFBButton(firstCharacter));
        }

        if (isInFriends)
        {
            TweenPosition.Begin(AnimateFriendPanel.Instance.selectedFrameAlphabet, 0.1f, transform.localPosition);

            if (firstCharacter.ToLower() == "all")
                AnimateFriendPanel.Instance.selectedFrameAlphabet.GetComponentInChildren<UISprite>().width = 85;
            else
                AnimateFriendPanel.Instance.selectedFrameAlphabet.GetComponentInChildren<UISprite>().width = 40;

            StartCoroutine(AnimateFriendPanel.Instance.GenerateFBButton(firstCharacter));
        }
    }
}
