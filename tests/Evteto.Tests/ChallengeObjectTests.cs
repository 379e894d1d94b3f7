using System.Collections.Generic;
using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The challenges that count level objects, played on the shared climb tier (levels 1-1 to
	/// 1-3) from LoadingScreen on with a fresh save. The monkey is launched from its hammock by a
	/// finger dragged through Input, as a player does, and flies into the objects: each raises
	/// its event (recorded at the head of the GameEvent chain) and the challenge counts it.
	/// Hammocks on the climb: 1 (160, -50), 2 (80, -200), 3 (240, -350), 4 (80, -500),
	/// 5 (240, -650), home (160, -850); a drag is the pull from the monkey on the screen.
	/// </summary>
	public class ChallengeObjectTests
	{
		// Level 1-1's, 1-2's and 1-3's challenges (levels.ini).
		private const int NEST_BUSTER = 3;
		private const int POD_POP = 4;
		private const int MARDY_MONKEY = 1;
		private const int HONEY_POT = 2;
		private const int STING_IN_THE_TAIL = 3;
		private const int BEETLE_DRIVE = 4;
		private const int CATERPILLAR_SQUASH = 1;
		private const int POISON_APPLE = 2;
		private const int LOST_AND_FOUND = 3;

		private static List<int> s_events = new List<int>();
		private static List<GameObj> s_objects = new List<GameObj>();
		private static GameEvent.Handler s_oldHandler;

		[Fact]
		public void PodPopEveryPodPoppedCompletes()
		{
			SaveData.Game lSave = StartChallenge(0, POD_POP);
			try
			{
				// Up past the first pod into hammock 2: the pod pops at the first touch, once, and
				// is gone.
				TestGame.Launch(-32.0f, -110.0f);
				Assert.Equal(new int[] { GameEvent.EVENT_POD_POPPED }, Events(GameEvent.EVENT_POD_POPPED));
				Assert.IsType<PodObj>(s_objects[s_events.IndexOf(GameEvent.EVENT_POD_POPPED)]);
				Assert.False(s_objects[s_events.IndexOf(GameEvent.EVENT_POD_POPPED)].IsEnabled());
				Assert.True((MonkeyObj.Instance().GetLaunchHammoc().GetPos() - new Vector2(80.0f, -200.0f)).LengthSquared() < 1.0f);
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				// On to hammock 3, then up through the other two.
				TestGame.Launch(47.0f, -76.0f);
				TestGame.Launch(-56.0f, -110.0f);
				Assert.Equal(3, Events(GameEvent.EVENT_POD_POPPED).Length);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void NestBusterEveryNestBustedCompletes()
		{
			SaveData.Game lSave = StartChallenge(0, NEST_BUSTER);
			try
			{
				GameObj lNest = Find<BackgroundObj>(new Vector2(280.0f, -230.0f));
				TestGame.Launch(82.0f, -86.0f);
				Assert.False(lNest.IsEnabled());
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-112.0f, -44.0f);
				Assert.True(Globals.m_gameAppState.IsChallengeActive());
				TestGame.Launch(50.0f, -110.0f);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void MardyMonkeyHomeWithLivesLeftCompletes()
		{
			SaveData.Game lSave = StartChallenge(1, MARDY_MONKEY);
			try
			{
				// Hammock 3, then straight up past a pod (a life) into hammock 5, then home.
				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-7.0f, -109.0f);
				Assert.Equal(new int[] { GameEvent.EVENT_POD_POPPED }, Events(GameEvent.EVENT_POD_POPPED));
				Assert.True(Globals.m_gameAppState.IsChallengeActive());
				TestGame.Launch(-18.0f, -90.0f);
				Assert.True(MonkeyObj.Instance().HasReachedHome());
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void MardyMonkeyAllLivesLostOnSpikesFails()
		{
			SaveData.Game lSave = StartChallenge(1, MARDY_MONKEY);
			try
			{
				// Through the spike and out of the level's side, back to the start: one life a run
				// into it, however many steps it lasts. Three lives.
				for (int i = 1; i <= 3; i++)
				{
					Assert.True(Globals.m_gameAppState.IsChallengeActive());
					TestGame.Launch(94.0f, -74.0f);
					Assert.Equal(i, Events(GameEvent.EVENT_HIT_SPIKE).Length);
					Assert.IsType<SpikeObj>(s_objects[s_events.IndexOf(GameEvent.EVENT_HIT_SPIKE)]);
				}
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
				Assert.False(Globals.m_gameAppState.GetChallengeMode().RanOutOfTime());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void HoneyPotEveryHiveNestSmashedCompletes()
		{
			SaveData.Game lSave = StartChallenge(1, HONEY_POT);
			try
			{
				// Into the hive beside the start: its nest bursts, so the hive is gone.
				GameObj lHive = Find<CritterHiveObj>(new Vector2(280.0f, -80.0f));
				TestGame.Launch(116.0f, -12.0f);
				Assert.False(lHive.IsEnabled());
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-32.0f, -112.0f);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void StingInTheTailHomeBeforeTheSwarmStrikesCompletes()
		{
			SaveData.Game lSave = StartChallenge(1, STING_IN_THE_TAIL);
			try
			{
				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-7.0f, -109.0f);
				TestGame.Launch(-18.0f, -90.0f);
				Assert.Empty(Events(GameEvent.EVENT_HIT_LADYBIRD));
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void StingInTheTailSwarmWaitingOnTheHammockStingsTheMonkeyLeavingItFails()
		{
			SaveData.Game lSave = StartChallenge(1, STING_IN_THE_TAIL);
			try
			{
				// In hammock 3 the swarm comes after it (2 s), waits beside it (4 s), strikes it
				// (1 s) and stays there: launched after that, the monkey flies out through it.
				TestGame.Launch(10.0f, -110.0f);
				TestGame.PlayFrames(300);
				Assert.True(Globals.m_gameAppState.IsChallengeActive());
				TestGame.Launch(-7.0f, -109.0f);
				Assert.NotEmpty(Events(GameEvent.EVENT_HIT_LADYBIRD));
				Assert.Equal(GameObj.Type.TYPE_CRITTER_HORNET, s_objects[s_events.IndexOf(GameEvent.EVENT_HIT_LADYBIRD)].GetType());
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void BeetleDriveEveryBeetleHitCompletes()
		{
			SaveData.Game lSave = StartChallenge(1, BEETLE_DRIVE);
			try
			{
				// Through the first beetle and out of the level: it is hit once and flies off
				// the screen, gone.
				TestGame.Launch(38.0f, -116.0f);
				Assert.Equal(new int[] { GameEvent.EVENT_HIT_BEETLE }, Events(GameEvent.EVENT_HIT_BEETLE));
				GameObj lBeetle = s_objects[s_events.IndexOf(GameEvent.EVENT_HIT_BEETLE)];
				Assert.IsType<CritterBeetleObj>(lBeetle);
				Assert.False(lBeetle.IsEnabled());
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-7.0f, -109.0f);
				Assert.Equal(2, Events(GameEvent.EVENT_HIT_BEETLE).Length);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void CaterpillarSquashBothKnockedToTheGroundCompletes()
		{
			SaveData.Game lSave = StartChallenge(2, CATERPILLAR_SQUASH);
			try
			{
				// From hammock 3: the nest over the first caterpillar, then the caterpillar.
				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-112.0f, -44.0f);
				GameObj lCaterpillar = Find<CritterCaterpillarObj>(new Vector2(40.0f, -330.0f));
				TestGame.Launch(-120.0f, -12.0f, 0);

				// Knocked off its branch, it falls; it has hit the ground at the level's bottom.
				Assert.Empty(Events(GameEvent.EVENT_CATERPILLAR_HIT_GROUND));
				Assert.True(lCaterpillar.GetPos().Y > -330.0f);
				TestGame.PlayFrames(100);
				Assert.Equal(new int[] { GameEvent.EVENT_CATERPILLAR_HIT_GROUND }, Events(GameEvent.EVENT_CATERPILLAR_HIT_GROUND));
				Assert.Same(lCaterpillar, s_objects[s_events.IndexOf(GameEvent.EVENT_CATERPILLAR_HIT_GROUND)]);
				Assert.True(lCaterpillar.GetPos().Y >= Globals.m_gameObjManager.GetBBox().m_max.Y);
				Assert.False(lCaterpillar.IsEnabled());
				Assert.True(Globals.m_gameAppState.IsChallengeActive());

				TestGame.Launch(-30.0f, -102.0f);
				TestGame.PlayFrames(100);
				Assert.Equal(2, Events(GameEvent.EVENT_CATERPILLAR_HIT_GROUND).Length);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void PoisonAppleTouchedFails()
		{
			SaveData.Game lSave = StartChallenge(2, POISON_APPLE);
			try
			{
				TestGame.Launch(4.0f, -114.0f);
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
				Assert.False(Globals.m_gameAppState.GetChallengeMode().RanOutOfTime());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void PoisonAppleHomeWithoutTheAppleCompletes()
		{
			SaveData.Game lSave = StartChallenge(2, POISON_APPLE);
			try
			{
				TestGame.Launch(10.0f, -110.0f);
				TestGame.Launch(-7.0f, -109.0f);
				TestGame.Launch(-18.0f, -90.0f);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void LostAndFoundChimpTouchedCompletes()
		{
			SaveData.Game lSave = StartChallenge(2, LOST_AND_FOUND);
			try
			{
				TestGame.Launch(10.0f, -110.0f);
				Assert.True(Globals.m_gameAppState.IsChallengeActive());
				TestGame.Launch(70.0f, -98.0f, 0);
				Assert.True(Globals.m_gameAppState.HasCompletedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		/// <summary>
		/// The level ends (its end box round the monkey) with the objects still to count.
		/// </summary>
		[Theory]
		[InlineData(0, NEST_BUSTER)]
		[InlineData(0, POD_POP)]
		[InlineData(1, HONEY_POT)]
		[InlineData(1, BEETLE_DRIVE)]
		[InlineData(2, CATERPILLAR_SQUASH)]
		[InlineData(2, LOST_AND_FOUND)]
		public void EndOfLevelWithObjectsLeftFails(int aLevel, int aChallenge)
		{
			SaveData.Game lSave = StartChallenge(aLevel, aChallenge);
			try
			{
				Vector2 lPos = MonkeyObj.Instance().GetPos();
				Map.Instance().SetEndBox(lPos - new Vector2(10.0f, 10.0f), lPos + new Vector2(10.0f, 10.0f));
				TestGame.PlayFrame();
				Assert.True(Globals.m_gameAppState.HasFailedChallenge());
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		/// <summary>
		/// Loads world 1's level aLevel for its challenge aChallenge with a fresh save, as the level
		/// select does, presses "ChallengeInfo"'s play and lets the monkey settle in its first
		/// hammock with the view at rest; the events raised from then on are recorded. Returns
		/// the save it replaced.
		/// </summary>
		private static SaveData.Game StartChallenge(int aLevel, int aChallenge)
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_playData.m_world = 0;
			Globals.m_playData.m_level = (ushort)aLevel;
			Globals.m_playData.SetChallengeMode((uint)aChallenge);
			App.Manager.ChangeState(Globals.m_loadingAppState);
			App.Manager.Update();
			TestGame.RunFrame();
			TestGame.RunUntilProcess("ChallengeInfo");
			Assert.Equal(UiScreen.PRESSED_YES, UiScreen.GetScreen("ChallengeInfo").Pressed("play", null));
			TestGame.PlayFrames(60);
			Assert.Equal(MonkeyObj.State.STATE_SITTING, MonkeyObj.Instance().GetState());

			s_events.Clear();
			s_objects.Clear();
			s_oldHandler = GameEvent.AddHandler(Record);
			return lSave;
		}

		private static void Record(int anEvent, GameObj anObject)
		{
			s_events.Add(anEvent);
			s_objects.Add(anObject);
			if (s_oldHandler != null)
			{
				s_oldHandler(anEvent, anObject);
			}
		}

		/// <summary>
		/// The events of kind anEvent recorded so far.
		/// </summary>
		private static int[] Events(int anEvent)
		{
			List<int> lEvents = new List<int>();
			for (int i = 0; i < s_events.Count; i++)
			{
				if (s_events[i] == anEvent)
				{
					lEvents.Add(anEvent);
				}
			}
			return lEvents.ToArray();
		}

		/// <summary>
		/// The level object of class T at aPos.
		/// </summary>
		private static T Find<T>(Vector2 aPos) where T : GameObj
		{
			for (GameObj lObj = Globals.m_gameObjManager.GetFullList(); lObj != null; lObj = lObj.GetFullNext())
			{
				if (lObj is T && (lObj.GetPos() - aPos).LengthSquared() < 1.0f)
				{
					return (T)lObj;
				}
			}
			return null;
		}

		private static void BackToMainMenu(SaveData.Game aSave)
		{
			TestGame.SetFinger(false, Vector2.Zero);
			App.Manager.ChangeState(Globals.m_frontendAppState);
			// Leaving the level saved the test's save: the file goes, as a fresh run has none.
			Globals.m_saveData = aSave;
			System.IO.File.Delete(SaveData.Game.SAVE_FILE);
			Globals.m_playData.SetClassicMode();
			TestGame.RunUntilProcess("MainMenu");
		}
	}
}
