// The admin client's scene (Admin) and the event client's (Event).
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
			admin.AddComponent<AdminScript>();
			DataHolders();
		}

	}
}
