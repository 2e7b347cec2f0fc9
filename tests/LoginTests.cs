using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	public class LoginTests
	{
		[Fact]
		public void GuestOnANewDeviceIsANewPlayerAndComesBackAfterARestart()
		{
			string dir;
			string gameId;
			using (var server = new ServerProcess())
			{
				dir = server.Dir;
				Start(server, "phone-a");
				LoginAsGuest("NewGameScene");
				gameId = server.Get<string>("PID", "Gphone-a");
				Assert.Equal(2000, server.Get<int>("PSilver", gameId));
				Assert.Equal(50, server.Get<int>("PGold", gameId));
				Assert.Single(server.Get<List<MonsterEgg>>("PEgg", gameId));
				StackStorage cookies = server.Get<InventoryData>("PInv", gameId).food.Single();
				Assert.Equal("FD0056", cookies.targetID);
				Assert.Equal(5, cookies.amount);
				Assert.Equal("0001", server.Get<string>("PCMisNo", gameId));
			}
			using (var server = new ServerProcess(dir))
			{
				Start(server, "phone-a");
				LoginAsGuest("NewGameScene");
				Assert.Equal(gameId, server.Get<string>("PID", "Gphone-a"));
				Assert.Equal(2000, Data.silver);
				Assert.Single(Data.monsterEggs);
			}
		}
	
		[Fact]
		public void APlayerPastTheTutorialLandsOnTheFarm()
		{
			using (var server = new ServerProcess())
			{
				Seed.FarmPlayer(server, "phone-b");
				Start(server, "phone-b");
				LoginAsGuest("Farm");
				Assert.Equal(2, Data.monster.Count);
				Run(3);
			}
		}
	}
}
