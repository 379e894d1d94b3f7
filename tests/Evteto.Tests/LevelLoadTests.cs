using System.Collections.Generic;
using System.Reflection;
using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// LoadingScreen builds a classic level from its map, as the app does after the level select,
	/// and hands over to Game.
	/// </summary>
	public class LevelLoadTests
	{
		[Fact]
		public void LoadingScreenBuildsTheClassicLevelAndStartsTheGame()
		{
			TestGame.Boot();
			Globals.m_playData.m_world = 0;
			Globals.m_playData.m_level = 0;
			Globals.m_playData.SetClassicMode();
			try
			{
				App.Manager.ChangeState(Globals.m_loadingAppState);
				App.Manager.Update();

				Assert.Same(Globals.m_gameAppState, CurrentState());
				Assert.Null(Globals.m_gameAppState.GetChallengeMode());

				// maps/m1_1.ini: the climb (8 bananas, 4 gems, 5 hammocks, 2 hives with a banana
				// each) under the village (2 bananas, 1 gem, the home hammock).
				Map map = Map.Fetch();
				Assert.Equal(12, map.GetBananaTotal());
				Assert.Equal(5, map.GetGemTotal());
				Assert.Equal(6, map.GetHammocTotal());
				Assert.Equal(2, map.GetFlowerTotal());
				Assert.True(map.HasStartPos());
				Assert.Equal(new Vector2(160.0f, -70.0f), map.GetStartPos());
				// The end box lies above the home hammock, 14.4 + 2.6 units up.
				Assert.True(map.IsInEndBox(new Vector2(160.0f, -900.0f), 1.0f));
				Assert.False(map.IsInEndBox(new Vector2(160.0f, -600.0f), 1.0f));

				// Entries with a class: 4 branches, 3 nests and 2 hornet nests as props, 2
				// flowers, 2 hives with their 6 hornets each, the monkey at the start, 6
				// hammocks, 15 pickups (10 bananas, 5 gems). The pods, spikes, caterpillars and
				// beetles have none yet.
				Dictionary<string, int> count = new Dictionary<string, int>();
				for (GameObj obj = Globals.m_gameObjManager.GetFullList(); obj != null; obj = obj.GetFullNext())
				{
					string name = obj.GetType().ToString();
					count[name] = count.ContainsKey(name) ? count[name] + 1 : 1;
					if (obj is CritterHiveObj)
					{
						Assert.Equal(1, obj.GetNumChildren());
						Assert.IsType<BackgroundObj>(obj.GetChild(0));
					}
				}
				Assert.Equal(9, count[GameObj.Type.TYPE_BACKGROUND.ToString()]);
				Assert.Equal(2, count[GameObj.Type.TYPE_FLOWER.ToString()]);
				Assert.Equal(2, count[GameObj.Type.TYPE_IGNORE.ToString()]);
				Assert.Equal(12, count[GameObj.Type.TYPE_CRITTER_HORNET.ToString()]);
				Assert.Equal(1, count[GameObj.Type.TYPE_MONKEY.ToString()]);
				Assert.Equal(6, count[GameObj.Type.TYPE_HAMMOC.ToString()]);
				Assert.Equal(15, count[GameObj.Type.TYPE_PICKUP.ToString()]);
				Assert.Equal(7, count.Count);
			}
			finally
			{
				App.Manager.ChangeState(Globals.m_frontendAppState);
				TestGame.RunUntilProcess("MainMenu");
			}
		}

		private static App.State CurrentState()
		{
			FieldInfo field = typeof(App.Manager).GetField("s_currentAppState", BindingFlags.NonPublic | BindingFlags.Static);
			return (App.State)field.GetValue(null);
		}
	}
}
