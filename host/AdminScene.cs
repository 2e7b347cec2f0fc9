// The admin client's scene (Admin) and the event client's (Event).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Admin()
		{
			GameObject admin = Obj("AdminScript");
			ClientAdmin clientAdmin = admin.AddComponent<ClientAdmin>();
			clientAdmin.serverIP = ServerHost;
			clientAdmin.serverPort = ServerPort;
			admin.AddComponent<OptionSetting>();
			admin.AddComponent<uLink.NetworkView>().viewID = new uLink.NetworkViewID(AdminViewID);
			// The inputs, popup lists and labels AdminScript's fields name; the mail type list and the query id input
			// are the arguments its EventDelegates pass (SelectMailType/SendMailButtonClick, QuerryDataButtonClick).
			foreach (string input in new[] { "SendmailIdInput", "SendmailSubjectInput", "SendmailBodyInput", "SendMailItemAmountInput", "SendMailGenusList", "SendMailSpeciesList", "QuerryIdInput" })
				Obj(input).AddComponent<UIInput>();
			Obj("SendMailItemPopupList").AddComponent<UIPopupList>();
			Obj("MailTypePopupList").AddComponent<UIPopupList>().items = new List<string> { "Text Mail", "Silver", "Gold", "Food", "Item", "Egg" };
			Label("StatusLabel", null);
			Label("QuerryStatusLabel", null);
			admin.AddComponent<AdminScript>();
			DataHolders();
		}

		static void Event()
		{
			GameObject eventClient = Obj("ClientEvent");
			ClientEvent clientEvent = eventClient.AddComponent<ClientEvent>();
			eventClient.AddComponent<OptionSetting>();
			clientEvent.serverIP = ServerHost;
			clientEvent.serverPort = ServerPort;
		}
	}
}
