/*
 * Holds the labels, sprites and receive button of one mail entry, plus its index and whether it is
 * text-only.
 */
using UnityEngine;

public class MailButtonReference : MonoBehaviour {
	public UILabel TitleTextLabel;
	public UILabel BodyTextLabel;
	public UILabel ItemTextLabel;
	public UILabel XSignLabel;
	public UILabel AmountTextlabel;
	public UILabel MoneyTextLabel;
	public UISprite CoinSprite;
	public UISprite SpriteType;
	public GameObject RecieveButton;
	public bool isTextMail;
	public int MailIndex;
}
