using System.Diagnostics;
using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// A classic level played in the Game state, from LoadingScreen on, with a fresh save: its
	/// end, what the end records, the end of a world and leaving mid-level.
	/// </summary>
	public class GameTests
	{
		[Fact]
		public void ReachingTheEndBoxEndsTheLevel()
		{
			SaveData.Game lSave = StartLevel(0, 0);
			try
			{
				UiScreen lEnd = UiScreen.GetScreen("ClassicEnd");
				TestGame.RunFrame();
				Assert.Equal(UiScreen.STATE_NOWT, lEnd.GetState());

				// The end box is put round the monkey, where it sits.
				Vector2 lPos = MonkeyObj.Instance().GetPos();
				Map.Instance().SetEndBox(lPos - new Vector2(10.0f, 10.0f), lPos + new Vector2(10.0f, 10.0f));
				Assert.True(Globals.m_gameAppState.IsEndOfLevel());
				TestGame.RunFrame();

				Assert.Equal(ClassicEndScreen.STATE_WAIT_PERFECT, lEnd.GetState());
				Assert.Equal(UiScreen.STATE_USER, UiScreen.GetScreen("Hud").GetState());
				Assert.NotEqual(0, Globals.m_saveData.m_worlds[0].m_levels[0].m_genericFlags & SaveData.FLAG_COMPLETED_CLASSIC);
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void LevelPlayedHammockByHammockEndsOnClassicEnd()
		{
			SaveData.Game lSave = StartLevel(0, 0);
			try
			{
				TestGame.PlayFrames(10);
				// Dragged through Input from the seated monkey, as a player aims: hammocks 2 to 5 of
				// the climb, each caught in turn, then home.
				Vector2[] lHammocks = { new Vector2(80.0f, -200.0f), new Vector2(240.0f, -350.0f), new Vector2(80.0f, -500.0f), new Vector2(240.0f, -650.0f) };
				Vector2[] lDrags = { new Vector2(-32.0f, -110.0f), new Vector2(47.0f, -76.0f), new Vector2(-47.0f, -76.0f), new Vector2(47.0f, -76.0f) };
				for (int i = 0; i < lHammocks.Length; i++)
				{
					TestGame.Launch(lDrags[i].X, lDrags[i].Y);
					Assert.True((MonkeyObj.Instance().GetLaunchHammoc().GetPos() - lHammocks[i]).LengthSquared() < 1.0f);
				}
				UiScreen lEnd = UiScreen.GetScreen("ClassicEnd");
				Assert.Equal(UiScreen.STATE_NOWT, lEnd.GetState());
				TestGame.Launch(-18.0f, -90.0f);
				TestGame.RunUntilProcess("ClassicEnd");
				Assert.Equal(UiScreen.STATE_PROCESS, lEnd.GetState());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void UpdateClassicRecordsGemsAndPercentages()
		{
			SaveData.Game lSave = StartLevel(0, 3);
			try
			{
				Map lMap = Map.Instance();
				lMap.CollectGem(1);
				lMap.CollectGem(3);
				for (int i = 0; i < 9; i++)
				{
					lMap.CollectBanana();
				}
				// One banana is lost again: the percentage is of those still held.
				lMap.DropBananas(1);

				Globals.m_gameAppState.UpdateClassic();

				SaveData.Level lLevel = Globals.m_saveData.m_worlds[0].m_levels[3];
				Assert.Equal(0x0A, lLevel.m_classicGems);
				Assert.Equal(12, lMap.GetBananaTotal());
				Assert.Equal(8 * 100 / 12, lLevel.m_bananaPercent);
				// The climb's one string of bananas was not collected.
				Assert.Equal(0, lLevel.m_splinePercent);
				Assert.Equal(SaveData.FLAG_COMPLETED_CLASSIC, lLevel.m_genericFlags & (SaveData.FLAG_COMPLETED_CLASSIC | SaveData.FLAG_COMPLETED_PERFECT));
				Assert.True(Globals.m_playData.m_completed);
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void TheTwelfthLevelLeadsToClassicEndWorld()
		{
			SaveData.Game lSave = StartLevel(0, 11);
			try
			{
				Vector2 lPos = MonkeyObj.Instance().GetPos();
				Map.Instance().SetEndBox(lPos - new Vector2(10.0f, 10.0f), lPos + new Vector2(10.0f, 10.0f));
				TestGame.RunUntilProcess("ClassicEndWorld");

				UiScreen lWorld = UiScreen.GetScreen("ClassicEndWorld");
				Assert.Equal(UiScreen.STATE_PROCESS, lWorld.GetState());
				Assert.Equal(UiScreen.STATE_NOWT, UiScreen.GetScreen("ClassicEnd").GetState());

				// Next (not the last world) goes on to the end of level screen, which opens at once.
				lWorld.Pressed("next", null);
				TestGame.RunUntilProcess("ClassicEnd");
				Assert.Equal(UiScreen.STATE_PROCESS, UiScreen.GetScreen("ClassicEnd").GetState());
				Assert.True(Globals.m_gameAppState.HasShownEndWorldScreen());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void QuitMidLevelReturnsToTheMainMenu()
		{
			SaveData.Game lSave = StartLevel(0, 0);
			try
			{
				TestGame.RunUntilProcess("Hud");
				Assert.Equal(UiScreen.PRESSED_NO, UiScreen.GetScreen("Hud").Pressed("quit", null));
				Assert.True(Globals.m_gameAppState.IsPaused());

				// The fade to black runs on the frame time.
				Stopwatch lTime = Stopwatch.StartNew();
				while (UiScreen.GetScreen("MainMenu") == null && lTime.ElapsedMilliseconds < 5000)
				{
					TestGame.RunFrame();
				}
				TestGame.RunUntilProcess("MainMenu");
				Assert.Equal(UiScreen.STATE_PROCESS, UiScreen.GetScreen("MainMenu").GetState());
				Assert.Null(HudScreen.Instance());
				Assert.Null(MonkeyObj.Instance());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		/// <summary>
		/// Loads world aWorld's level aLevel in classic play with a fresh save, as the level
		/// select does, and runs the level's first frame. Returns the save it replaced.
		/// </summary>
		private static SaveData.Game StartLevel(int aWorld, int aLevel)
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_playData.m_world = (ushort)aWorld;
			Globals.m_playData.m_level = (ushort)aLevel;
			Globals.m_playData.SetClassicMode();
			App.Manager.ChangeState(Globals.m_loadingAppState);
			App.Manager.Update();
			TestGame.RunFrame();
			return lSave;
		}

		private static void BackToMainMenu(SaveData.Game aSave)
		{
			if (UiScreen.GetScreen("MainMenu") == null)
			{
				App.Manager.ChangeState(Globals.m_frontendAppState);
			}
			Globals.m_saveData = aSave;
			TestGame.RunUntilProcess("MainMenu");
		}
	}
}
