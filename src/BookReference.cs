/*
 * Per-book references: BookAppManager sets genusID and fills the two name labels and the sprite,
 * and bookOpenAnimation carries the "Open" and "ChangePage" clips played on opening, closing and
 * page flips.
 */
using UnityEngine;

public class BookReference : MonoBehaviour {

	public string genusID;

	public UILabel genusNameLabelCorner;
	public UILabel genusNameLabelFront;
	public UISprite genusSprite;

	public Animation bookOpenAnimation;
	public Animation bookOpenAnimationPositionZ;
}
