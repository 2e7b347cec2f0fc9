using UnityEngine;
using System.Collections;

public class AnimateMailInsidePanel : MonoBehaviour 
{
	public bool isTextMail;
	
	void OnEnable()
	{
		StartCoroutine(ResetMailIcon());
		AnimateMailPanel.Instance.ReCheckReadData();
	}
	
	public IEnumerator ResetMailIcon()
	{
		NGUITools.SetActiveSelf(AnimateMailPanel.Instance.ResetIconWall, true);
		Transform gridTransform = this.transform.GetChild(0);
		if(isTextMail)
		{
			for(int i = 0; i < gridTransform.childCount; i++)
			{
				Destroy(gridTransform.GetChild(i).gameObject);
			}
			
			yield return null;
			
			for(int i = 0; i < PlayerLocalData.Instance.data.mailBoxData.textMail.Count; i++)
			{
				MailData mailData = PlayerLocalData.Instance.data.mailBoxData.textMail[i];
				GameObject tempObj = NGUITools.AddChild(gridTransform.gameObject, AnimateMailPanel.Instance.MailButtonPrefab);
				
				MailButtonReference mailButtonReference = tempObj.GetComponent<MailButtonReference>();
				mailButtonReference.isTextMail = true;
				mailButtonReference.MailIndex = i;
				mailButtonReference.SpriteType.spriteName = "Mail-icon";
				mailButtonReference.SpriteType.MakePixelPerfect();
				mailButtonReference.TitleTextLabel.text = mailData.titleText;
				mailButtonReference.BodyTextLabel.text = mailData.bodyText;
				
				tempObj.name = (999-i).ToString();
				
				NGUITools.SetActiveSelf(mailButtonReference.RecieveButton, false);
			}
		}
		else
		{
			for(int i = 0; i < gridTransform.childCount; i++)
			{
				Destroy(gridTransform.GetChild(i).gameObject);
			}
			
			yield return null;
			
			//Reset Icon in lists
			for(int i = 0; i < PlayerLocalData.Instance.data.mailBoxData.giftMail.Count; i++)
			{
				MailData mailData = PlayerLocalData.Instance.data.mailBoxData.giftMail[i];
				GameObject tempObj = NGUITools.AddChild(gridTransform.gameObject, AnimateMailPanel.Instance.MailButtonPrefab);
				
				MailButtonReference mailButtonReference = tempObj.GetComponent<MailButtonReference>();
				mailButtonReference.isTextMail = false;
				mailButtonReference.MailIndex = i;
				mailButtonReference.BodyTextLabel.text = mailData.bodyText;
				
				tempObj.name = (999-i).ToString();
				
				switch(mailData.targetType)
				{
				case MailType.Food:
					mailButtonReference.SpriteType.spriteName = "Item-mail-icon";
					mailButtonReference.SpriteType.MakePixelPerfect();
					ItemData itemData = ItemLocalData.Instance.GetLocalData(mailData.targetID);
					mailButtonReference.ItemTextLabel.text = itemData.showName;
					mailButtonReference.XSignLabel.text = "x";
					mailButtonReference.AmountTextlabel.text = mailData.amount.ToString();
					break;
				case MailType.Potion:
					mailButtonReference.SpriteType.spriteName = "Item-mail-icon";
					mailButtonReference.SpriteType.MakePixelPerfect();
					ItemData potionData = ItemLocalData.Instance.GetLocalData(mailData.targetID);
					mailButtonReference.ItemTextLabel.text = potionData.showName;
					mailButtonReference.XSignLabel.text = "x";
					mailButtonReference.AmountTextlabel.text = mailData.amount.ToString();
					break;
				case MailType.Gold:
					mailButtonReference.SpriteType.spriteName = "Coin-mail-icon";
					mailButtonReference.SpriteType.MakePixelPerfect();
					mailButtonReference.MoneyTextLabel.text = string.Format("{0:n0}", mailData.amount);
					mailButtonReference.CoinSprite.spriteName = "G Coin";
					break;
				case MailType.Silver:
					mailButtonReference.SpriteType.spriteName = "Coin-mail-icon";
					mailButtonReference.SpriteType.MakePixelPerfect();
					mailButtonReference.MoneyTextLabel.text = string.Format("{0:n0}", mailData.amount);
					mailButtonReference.CoinSprite.spriteName = "S Coin";
					break;
				case MailType.Egg:
					mailButtonReference.SpriteType.spriteName = "Egg-mail-icon";
					mailButtonReference.SpriteType.MakePixelPerfect();
					mailButtonReference.TitleTextLabel.text = "Monster Egg";
					break;
				}
			}
		}
		
		gridTransform.GetComponent<UITable>().Reposition();
		
		if(gridTransform.childCount == 0)
		{
			NGUITools.SetActiveSelf(AnimateMailPanel.Instance.NoMailUI, true);
		}
		else
		{
			NGUITools.SetActiveSelf(AnimateMailPanel.Instance.NoMailUI, false);
		}
		
		NGUITools.SetActiveSelf(AnimateMailPanel.Instance.ResetIconWall, false);
	}
}
