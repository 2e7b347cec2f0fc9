using UnityEngine;

/// <summary>
/// Types mText into the UILabel on the same object a few characters at a time, then removes itself,
/// so a caller can wait for the component to be gone. NGUI colour and style tags such as [i] or
/// [ff0000] are written whole. A pause follows the end of each sentence.
/// </summary>
public class TypewriterEffectMod : MonoBehaviour {

	public int charsPerSecond = 40;
	public string mText;

	private UILabel mLabel;
	private int mOffset = 0;
	private float mNextChar = 0f;

	void Update () {
		if (mText == null) {
			return;
		}
		if (mLabel == null) {
			mLabel = GetComponent<UILabel>();
			mNextChar = Time.time;
		}

		while (mOffset < mText.Length && mNextChar <= Time.time) {
			if (mText[mOffset] == '[') {
				int end = mText.IndexOf(']', mOffset);
				if (end > mOffset && end - mOffset < 8) {
					mOffset = end;
				}
			}
			char c = mText[mOffset];
			mOffset++;

			float delay = 1f / Mathf.Max(1, charsPerSecond);
			if (c == '.' || c == '!' || c == '?' || c == '\n') {
				delay *= 4f;
			}
			mNextChar += delay;
			mLabel.text = mText.Substring(0, mOffset);
		}

		if (mOffset >= mText.Length) {
			Destroy(this);
		}
	}
}
