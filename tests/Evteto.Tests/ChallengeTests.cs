using System.Diagnostics;
using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// Challenges of level 1-1 (and 1-3, 1-4 for Jungle Bells and Vicious Vines) played in the
	/// Game state from LoadingScreen on, with a fresh save: "ChallengeInfo" before play, each
	/// challenge's win and loss through its Update, the end screen and the save.
	/// </summary>
	public class ChallengeTests
	{
		private const int TIME_ATTACK = 0;
		private const int CHASE = 1;
		private const int ON_PAR = 2;

		[Fact]
		public void TimeAttackHomeInTimeWinsTheMedalThatUnlocksTheNextLevelAndBanksTheBonus()
		{
			// Two medals of level 1-1 are held already; the third unlocks level 1-2 (3 medals).
			SaveData.Game lSave = StartChallenge(0, 0, TIME_ATTACK, 0x06);
			try
			{
				Assert.IsType<TimeAttackChallenge>(Globals.m_gameAppState.GetChallengeMode());
				Assert.True(Globals.m_gameAppState.IsChallengeIntro());
				Play();
				Assert.True(Globals.m_gameAppState.IsChallengeActive());
				long lCash = Globals.m_saveData.m_cash.GetCurrent();

				PutEndBoxRoundMonkey();
				TestGame.RunFrame();

				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
				SaveData.Level lLevel = Globals.m_saveData.m_worlds[0].m_levels[0];
				Assert.Equal(0x07, lLevel.m_challengeMedals);
				Assert.NotEqual(0, Globals.m_saveData.m_worlds[0].m_levels[1].m_genericFlags & SaveData.FLAG_UNLOCKED_CHALLENGE);
				Assert.Equal(2, Globals.m_saveData.m_worlds[0].m_numChallengeUnlocked);

				// The end screen: the medal goes over the monkey, the bonus counts into the nanas,
				// then (not quick play) back to "ChallengeInfo" to pick the next challenge.
				UiScreen lEnd = UiScreen.GetScreen("ChallengeEnd");
				Assert.Equal(ChallengeEndScreen.STATE_WAIT_FEEDBACK, lEnd.GetState());
				Assert.True(ChallengeMode.GetMedalObj().IsEnabled());
				RunUntilState(lEnd, ChallengeEndScreen.STATE_WAIT_BONUS);
				Assert.Equal(UiText.Get(TestGame.ScreenObject("ChallengeEnd"), "title"), Globals.m_langDatabase.FindString("text_challenge_completed"));
				TestGame.RunUntilProcess("ChallengeInfo");
				Assert.Equal(lCash + 1000, Globals.m_saveData.m_cash.GetCurrent());
				Assert.Equal(PlayData.INVALID_CHALLENGE, Globals.m_playData.m_challenge);
				Assert.False(Globals.m_gameAppState.IsChallengeIntro());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void TimeAttackFailsOutOfTimeWhenTheHudTimerRunsOut()
		{
			GameData.Challenge lChallenge = Globals.m_gameData.m_worlds[0].m_levels[0].m_challenges[TIME_ATTACK];
			ushort lTime = lChallenge.m_data[1];
			lChallenge.m_data[1] = 1;
			SaveData.Game lSave = StartChallenge(0, 0, TIME_ATTACK, 0);
			try
			{
				Play();
				// One second of 0.03 s steps; the monkey is still in its first hammock.
				for (int i = 0; i < 33; i++)
				{
					TestGame.RunFrame();
					Assert.False(Globals.m_gameAppState.HasFailedChallenge());
				}
				TestGame.RunFrame();

				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
				Assert.True(Globals.m_gameAppState.GetChallengeMode().RanOutOfTime());
				UiScreen lEnd = UiScreen.GetScreen("ChallengeEnd");
				TestGame.RunUntilProcess("ChallengeEnd");
				Assert.Equal(Globals.m_langDatabase.FindString("challenge_out_of_time"), UiText.Get(TestGame.ScreenObject("ChallengeEnd"), "info"));
				Assert.Equal(0, Globals.m_saveData.m_worlds[0].m_levels[0].m_challengeMedals);
			}
			finally
			{
				lChallenge.m_data[1] = lTime;
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void ChaseHoldsTheMonkeyTillGoAndIsLostWhenTheGhostGetsHomeFirst()
		{
			SaveData.Game lSave = StartChallenge(0, 0, CHASE, 0);
			try
			{
				Assert.True(MonkeyObj.Instance().IsChaseHold());
				Play();
				RunUntilGo();
				Assert.False(GhostData.PlaybackHasEnded());

				// Left alone, the monkey stays in its hammock and the ghost, a record a game step,
				// gets home (the shipped ghost in under 500 steps).
				for (int i = 0; i < 500 && !Globals.m_gameAppState.HasFailedChallenge(); i++)
				{
					TestGame.RunFrame();
				}
				Assert.True(GhostData.PlaybackHasEnded());
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
				Assert.False(Globals.m_gameAppState.GetChallengeMode().RanOutOfTime());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void ChasePlayedQuicklyHammockByHammockBeatsTheGhostHome()
		{
			SaveData.Game lSave = StartChallenge(0, 0, CHASE, 0);
			try
			{
				Play();
				RunUntilGo();
				// Dragged through Input two frames after each landing: hammocks 2 to 5, then home.
				TestGame.Launch(-32.0f, -110.0f, 2);
				TestGame.Launch(47.0f, -76.0f, 2);
				TestGame.Launch(-47.0f, -76.0f, 2);
				TestGame.Launch(47.0f, -76.0f, 2);
				Assert.True(Globals.m_gameAppState.IsChallengeActive());
				TestGame.Launch(-18.0f, -90.0f, 2);

				Assert.False(GhostData.PlaybackHasEnded());
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
				Assert.Equal(1 << CHASE, Globals.m_saveData.m_worlds[0].m_levels[0].m_challengeMedals);
				UiScreen lEnd = UiScreen.GetScreen("ChallengeEnd");
				RunUntilState(lEnd, ChallengeEndScreen.STATE_WAIT_BONUS);
				Assert.Equal(Globals.m_langDatabase.FindString("text_challenge_completed"), UiText.Get(TestGame.ScreenObject("ChallengeEnd"), "title"));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void OnParHomeWithALaunchToSpareWinsBirdie()
		{
			SaveData.Game lSave = StartChallenge(0, 0, ON_PAR, 0);
			try
			{
				Play();
				// Five of the six launches.
				for (int i = 0; i < 5; i++)
				{
					GameEvent.Raise(GameEvent.EVENT_TWANG, MonkeyObj.Instance());
					GameEvent.Raise(GameEvent.EVENT_MONKEY_LANDED, MonkeyObj.Instance().GetLaunchHammoc());
				}
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				PutEndBoxRoundMonkey();
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
				Assert.True(Globals.m_saveData.m_achievements.m_awarded[SaveData.ACHIEVEMENT_BIRDIE]);
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void OnParLandingAfterTheLastLaunchFails()
		{
			SaveData.Game lSave = StartChallenge(0, 0, ON_PAR, 0);
			try
			{
				Play();
				for (int i = 0; i < 6; i++)
				{
					GameEvent.Raise(GameEvent.EVENT_TWANG, MonkeyObj.Instance());
				}
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				GameEvent.Raise(GameEvent.EVENT_MONKEY_LANDED, MonkeyObj.Instance().GetLaunchHammoc());
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void JungleBellsPlayedToHammock2RingsEveryBellInView()
		{
			// Level 1-3's fifth challenge; the map's remix bit adds the three bell flowers. The
			// bananas on the way up make the monkey land happy, and a happy monkey opens the
			// flowers in view: once the view has moved up to hammock 2, the bell at (130, -520)
			// too.
			SaveData.Game lSave = StartChallenge(0, 2, 4, 0);
			try
			{
				Assert.IsType<JungleBellsChallenge>(Globals.m_gameAppState.GetChallengeMode());
				Assert.Equal(5, Map.Instance().GetFlowerTotal());
				Play();
				TestGame.PlayFrames(60);
				TestGame.Launch(-32.0f, -110.0f);

				// The view has moved up 150: hammock 2's sprite is where the map puts it.
				Render.MeshSprite lSprite = (Render.MeshSprite)MonkeyObj.Instance().GetLaunchHammoc().GetRenderObj();
				Vector2 lMapPos = lSprite.pos().Vector2Transform(Map.Instance().GetMatrix());
				Vector4 lWorldPos = lSprite.matrix().GetPos();
				Assert.True(System.Math.Abs(lWorldPos.X - lMapPos.X) < 1.0f && System.Math.Abs(lWorldPos.Y - lMapPos.Y) < 1.0f);

				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
				Assert.Equal(1 << 4, Globals.m_saveData.m_worlds[0].m_levels[2].m_challengeMedals);
				RunUntilState(UiScreen.GetScreen("ChallengeEnd"), ChallengeEndScreen.STATE_WAIT_BONUS);
				Assert.Equal("You rang every bell!", UiText.Get(TestGame.ScreenObject("ChallengeEnd"), "info"));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void JungleBellsHomeWithABellUnrungFails()
		{
			SaveData.Game lSave = StartChallenge(0, 2, 4, 0);
			try
			{
				Play();
				Map.Instance().CollectFlower();
				PutEndBoxRoundMonkey();
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
				Assert.False(Globals.m_gameAppState.GetChallengeMode().RanOutOfTime());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void ViciousVinesLandingInAVineLeftBeforeFails()
		{
			// Level 1-4's second challenge.
			SaveData.Game lSave = StartChallenge(0, 3, 1, 0);
			try
			{
				Assert.IsType<ViciousVinesChallenge>(Globals.m_gameAppState.GetChallengeMode());
				Play();
				GameObj lVine = MonkeyObj.Instance().GetLaunchHammoc();
				Assert.NotNull(lVine);
				GameEvent.Raise(GameEvent.EVENT_TWANG, MonkeyObj.Instance());
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				GameEvent.Raise(GameEvent.EVENT_MONKEY_LANDED, lVine);
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void ViciousVinesHomeWithoutLandingTwiceWins()
		{
			SaveData.Game lSave = StartChallenge(0, 3, 1, 0);
			try
			{
				Play();
				GameEvent.Raise(GameEvent.EVENT_TWANG, MonkeyObj.Instance());
				PutEndBoxRoundMonkey();
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void BackAfterARunPicksAChallengeThatLoadsTheLevelAgain()
		{
			SaveData.Game lSave = StartChallenge(0, 0, ON_PAR, 0);
			try
			{
				Play();
				for (int i = 0; i < 6; i++)
				{
					GameEvent.Raise(GameEvent.EVENT_TWANG, MonkeyObj.Instance());
				}
				GameEvent.Raise(GameEvent.EVENT_MONKEY_LANDED, MonkeyObj.Instance().GetLaunchHammoc());
				TestGame.RunFrame();
				TestGame.RunUntilProcess("ChallengeEnd");

				// back: "ChallengeInfo" with no challenge chosen, so no play.
				UiScreen.GetScreen("ChallengeEnd").Pressed("back", null);
				TestGame.RunUntilProcess("ChallengeInfo");
				UiScreen lInfo = UiScreen.GetScreen("ChallengeInfo");
				Assert.Equal(Globals.m_langDatabase.FindString("CHALLENGE_INFO_PICK"), UiText.Get(TestGame.ScreenObject("ChallengeInfo"), "title"));
				Assert.Equal(UiScreen.PRESSED_NOWT, lInfo.Pressed("play", null));

				// The time attack picked is played on the level loaded again for it.
				lInfo.Pressed("challenge" + TIME_ATTACK, null);
				Assert.Equal(Globals.m_langDatabase.FindString("challenge_TimeAttack_title"), UiText.Get(TestGame.ScreenObject("ChallengeInfo"), "title"));
				Assert.Equal(UiScreen.PRESSED_YES, lInfo.Pressed("play", null));
				Stopwatch lTime = Stopwatch.StartNew();
				while ((UiScreen.GetScreen("ChallengeInfo") == lInfo || UiScreen.GetScreen("ChallengeInfo") == null) && lTime.ElapsedMilliseconds < 5000)
				{
					TestGame.RunFrame();
				}
				Assert.IsType<TimeAttackChallenge>(Globals.m_gameAppState.GetChallengeMode());
				Assert.True(Globals.m_gameAppState.IsChallengeIntro());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void QuickPlayCompletedGoesOnToAnotherRandomChallenge()
		{
			SaveData.Game lSave = StartQuickPlay(TIME_ATTACK);
			try
			{
				Play();
				PutEndBoxRoundMonkey();
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());

				// After the bonus the end screen picks the next one (one level unlocked: another
				// of level 1-1's challenges) and the level loads again for it.
				UiScreen lEnd = UiScreen.GetScreen("ChallengeEnd");
				RunUntilState(lEnd, ChallengeEndScreen.STATE_WAIT_BONUS);
				Stopwatch lTime = Stopwatch.StartNew();
				while (UiScreen.GetScreen("ChallengeEnd") == lEnd && lTime.ElapsedMilliseconds < 10000)
				{
					TestGame.RunFrame();
				}
				TestGame.RunUntilProcess("ChallengeInfo");

				Assert.True(Globals.m_playData.m_quickPlay);
				Assert.NotEqual(TIME_ATTACK, Globals.m_playData.m_challenge);
				Assert.True(Globals.m_gameAppState.IsChallengeIntro());
				Assert.Equal(Globals.m_gameData.m_worlds[0].m_levels[0].m_challenges[Globals.m_playData.m_challenge].m_type.ToLower(), Globals.m_gameAppState.GetChallengeMode().GetName());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void QuickPlayEndScreenQuitReturnsToTheMainMenu()
		{
			SaveData.Game lSave = StartQuickPlay(ON_PAR);
			try
			{
				Play();
				for (int i = 0; i < 6; i++)
				{
					GameEvent.Raise(GameEvent.EVENT_TWANG, MonkeyObj.Instance());
				}
				GameEvent.Raise(GameEvent.EVENT_MONKEY_LANDED, MonkeyObj.Instance().GetLaunchHammoc());
				TestGame.RunFrame();
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());

				TestGame.RunUntilProcess("ChallengeEnd");
				Assert.Equal(UiScreen.PRESSED_NO, UiScreen.GetScreen("ChallengeEnd").Pressed("quit", null));
				Stopwatch lTime = Stopwatch.StartNew();
				while (UiScreen.GetScreen("MainMenu") == null && lTime.ElapsedMilliseconds < 5000)
				{
					TestGame.RunFrame();
				}
				TestGame.RunUntilProcess("MainMenu");
				Assert.Equal(UiScreen.STATE_PROCESS, UiScreen.GetScreen("MainMenu").GetState());
				Assert.Equal(PlayData.INVALID_CHALLENGE, Globals.m_playData.m_challenge);
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		/// <summary>
		/// Quick play as the main menu starts it, with a fresh save (level 1-1 alone unlocked),
		/// its random challenge set to aChallenge.
		/// </summary>
		private static SaveData.Game StartQuickPlay(int aChallenge)
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_playData.SetQuickPlayMode(1);
			Globals.m_playData.m_challenge = (byte)aChallenge;
			Globals.m_playData.m_lastChallengeIndex = (ushort)aChallenge;
			App.Manager.ChangeState(Globals.m_loadingAppState);
			App.Manager.Update();
			TestGame.RunFrame();
			return lSave;
		}

		/// <summary>
		/// Loads world aWorld's level aLevel for its challenge aChallenge with a fresh save whose
		/// level 1-1 holds the medals someMedals, as the level select does, and runs the first
		/// frame. Returns the save it replaced.
		/// </summary>
		private static SaveData.Game StartChallenge(int aWorld, int aLevel, int aChallenge, byte someMedals)
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_worlds[0].m_levels[0].m_challengeMedals = someMedals;
			Globals.m_playData.m_world = (ushort)aWorld;
			Globals.m_playData.m_level = (ushort)aLevel;
			Globals.m_playData.SetChallengeMode((uint)aChallenge);
			App.Manager.ChangeState(Globals.m_loadingAppState);
			App.Manager.Update();
			TestGame.RunFrame();
			return lSave;
		}

		/// <summary>
		/// "ChallengeInfo"'s play, once it takes input.
		/// </summary>
		private static void Play()
		{
			TestGame.RunUntilProcess("ChallengeInfo");
			Assert.Equal(UiScreen.PRESSED_YES, UiScreen.GetScreen("ChallengeInfo").Pressed("play", null));
		}

		/// <summary>
		/// The end box is put round the monkey, where it sits: the level's end.
		/// </summary>
		private static void PutEndBoxRoundMonkey()
		{
			Vector2 lPos = MonkeyObj.Instance().GetPos();
			Map.Instance().SetEndBox(lPos - new Vector2(10.0f, 10.0f), lPos + new Vector2(10.0f, 10.0f));
		}

		/// <summary>
		/// 3, 2, 1 count on the real frame time, at 1.5 times it, then GO frees the monkey; the
		/// frames take 30 ms, as the game holds them, and the ghost moves a record a game step.
		/// </summary>
		private static void RunUntilGo()
		{
			Stopwatch lTime = Stopwatch.StartNew();
			while (MonkeyObj.Instance().IsChaseHold() && lTime.ElapsedMilliseconds < 5000)
			{
				RunFrameOf(30);
			}
			Assert.False(MonkeyObj.Instance().IsChaseHold());
		}

		/// <summary>
		/// One frame that lasts aMilliseconds of real time.
		/// </summary>
		private static void RunFrameOf(int aMilliseconds)
		{
			Stopwatch lTime = Stopwatch.StartNew();
			TestGame.RunFrame();
			while (lTime.ElapsedMilliseconds < aMilliseconds)
			{
				System.Threading.Thread.Sleep(1);
			}
		}

		private static void RunUntilState(UiScreen aScreen, int aState)
		{
			for (int i = 0; i < TestGame.MAX_FRAMES * 2 && aScreen.GetState() != aState; i++)
			{
				TestGame.RunFrame();
			}
			Assert.Equal(aState, aScreen.GetState());
		}

		private static void BackToMainMenu(SaveData.Game aSave)
		{
			if (UiScreen.GetScreen("MainMenu") == null)
			{
				App.Manager.ChangeState(Globals.m_frontendAppState);
			}
			// Leaving the level saved the test's save: the file goes, as a fresh run has none.
			Globals.m_saveData = aSave;
			System.IO.File.Delete(SaveData.Game.SAVE_FILE);
			Globals.m_playData.SetClassicMode();
			TestGame.RunUntilProcess("MainMenu");
		}
	}
}
