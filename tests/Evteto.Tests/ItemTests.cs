using System;
using System.Collections.Generic;
using System.Reflection;
using Sce.PlayStation.Core;
using Evteto;
using Evteto.GameFiles;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The shop's items in play, each bought twice as the shop buys them (PurchaseItem equips
	/// it) into a fresh save, level 1-1 then played: each takes its effect and one is used; and
	/// the costumes, worn and won at the Bonus's milestone.
	/// </summary>
	public class ItemTests
	{
		private const uint HELD = 2;

		[Fact]
		public void GreenFingersOpenTheFlowersAtOnceAndOneIsUsed()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_GREEN_FINGERS);
			try
			{
				// The monkey has not flown, so it is not happy: only the item opens the flower by
				// the start hammock.
				Assert.False(MonkeyObj.Instance().IsHappy());
				Assert.True(Map.Fetch().GetFlowerCollected() > 0);
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_GREEN_FINGERS));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void CrystalEyeSparklesAtTheGemsAndOneIsUsed()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_HILITE_GEMS);
			try
			{
				Assert.True(Effects(Globals.ABILITY_GEM_EYE) > 0);
				// The gems sparkle again every two seconds on the one item.
				Frames(80);
				Assert.True(Effects(Globals.ABILITY_GEM_EYE) > 0);
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_HILITE_GEMS));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void BananaMagnetPullsInTheRestOfAStringAndOneIsUsed()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_BANANA_MAGNET);
			try
			{
				// The climb's string1 is banana4 (190, -310) and banana5 (200, -400).
				Map lMap = Map.Fetch();
				PickupObj lBanana5 = PickupAt(new Vector2(200.0f, -400.0f));
				PickupObj lBanana4 = PickupAt(new Vector2(190.0f, -310.0f));
				lBanana5.Collect(MonkeyObj.Instance());
				Assert.Equal(1, lMap.GetBananaCollected());
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_BANANA_MAGNET));

				Frame();
				Assert.Equal(1, Effects(Globals.BANANA_MAGNET));
				Assert.True((lBanana4.GetPos() - new Vector2(190.0f, -310.0f)).LengthSquared() > 0.0f);
				Frames(30);
				Assert.Equal(2, lMap.GetBananaCollected());
				Assert.Equal(1, lMap.GetSplineCollected());
				Assert.False(lBanana4.IsEnabled());
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_BANANA_MAGNET));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void EachShieldTakesOneStingThenStingsHurt()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_SHIELD);
			try
			{
				MonkeyObj lMonkey = MonkeyObj.Instance();
				GameObj lHornet = null;
				for (GameObj lObj = Globals.m_gameObjManager.GetFullList(); lObj != null; lObj = lObj.GetFullNext())
				{
					if (lObj.GetType() == GameObj.Type.TYPE_CRITTER_HORNET)
					{
						lHornet = lObj;
					}
				}
				Vector2 lSeat = ScreenPos(lMonkey);
				Drag(lSeat, lSeat + new Vector2(0.0f, -60.0f));
				Assert.True(lMonkey.IsFlying());

				for (uint i = 1; i <= HELD; i++)
				{
					Sting(lMonkey, lHornet);
					Assert.Equal(HELD - i, Count(SaveData.IAP_ITEM_SHIELD));
					Assert.Equal(0, lMonkey.GetStingCount());
					Assert.True(Effects(Globals.ABILITY_SHIELD) > 0);
				}
				Sting(lMonkey, lHornet);
				Assert.Equal(1, lMonkey.GetStingCount());
				Assert.Equal(0u, Globals.m_saveData.m_purchases.GetItemsEquipped() & (1u << SaveData.IAP_ITEM_SHIELD));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void IronSkullFliesPastAHiveWithoutUpsettingItsBees()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_IRON_SKULL);
			try
			{
				// Launched right once the hive guards (after half a second), the monkey comes
				// within 100 of hive2 (280, -80) and falls back.
				Frames(30);
				MonkeyObj lMonkey = MonkeyObj.Instance();
				CritterHiveObj lHive = HiveAt(new Vector2(280.0f, -80.0f));
				Vector2 lSeat = ScreenPos(lMonkey);
				Drag(lSeat, lSeat + new Vector2(55.0f, -9.0f));
				float lNearest = float.MaxValue;
				for (int i = 0; i < 60; i++)
				{
					Frame();
					lNearest = Math.Min(lNearest, (float)Math.Sqrt((lMonkey.GetPos() - lHive.GetPos()).LengthSquared()));
				}
				Assert.True(lNearest < 100.0f);
				Assert.Equal(CritterHiveObj.STATE.STATE_GUARD_HIVE, HiveState(lHive));
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_IRON_SKULL));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void IronSkullSmashesAllOfAHiveAtOneHit()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_IRON_SKULL);
			try
			{
				// A hive of two nests, one below the other, made as Tier.Load makes them.
				TierIniFile lTier = null;
				TierIniFile.Entry lEntry = LevelTestSetup.Entry("hornet", 1.0f, 4.0f);
				MapConfig lConfig = new MapConfig();
				CritterHiveObj lHive = CritterHiveObj.Create(ref lTier, ref lEntry, ref lConfig);
				GameObj lNest1 = LevelTestSetup.Create("nest_hornet", 1.0f, 4.0f);
				GameObj lNest2 = LevelTestSetup.Create("nest_hornet", 1.0f, 3.6f);
				lNest1.SetParent(lHive);
				lNest2.SetParent(lNest1);
				Map lMap = Map.Fetch();
				int lCollected = lMap.GetBananaCollected();
				lHive.Update();

				// The monkey bursts the first nest; the second goes with it, and the hive's banana
				// is the monkey's.
				lNest1.Destroy();
				lHive.Update();
				Assert.False(lNest2.IsEnabled());
				Assert.False(lHive.IsEnabled());
				Assert.Equal(lCollected + 1, lMap.GetBananaCollected());
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_IRON_SKULL));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void LaunchPreviewShowsWhereTheLaunchGoesAndOneIsUsed()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_LAUNCH_PREVIEW);
			try
			{
				// The view has come to rest on the monkey.
				Frames(60);
				MonkeyObj lMonkey = MonkeyObj.Instance();
				Vector2 lSeat = ScreenPos(lMonkey);
				Vector2 lAim = lSeat + new Vector2(-30.0f, -80.0f);
				Input.TouchFetch(0).m_startPos = lSeat;
				SetFinger(true, lSeat);
				Frame();
				SetFinger(true, lAim);
				Frame();
				Vector2[] lPreview = Preview();
				Assert.NotNull(lPreview);
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_LAUNCH_PREVIEW));

				// 0.3 s (ten steps) into the flight it is at the preview's third point.
				Mat44 lView = Map.Fetch().GetMatrix();
				Vector2 lPoint = lPreview[2];
				SetFinger(false, lAim);
				Frame();
				Assert.True(lMonkey.IsFlying());
				Assert.Null(Preview());
				Frames(10);
				Vector2 lFlown = lMonkey.GetPos().Vector2Transform(lView);
				Assert.True((lFlown - lPoint).LengthSquared() < 5.0f * 5.0f);

				// A second aim in the level uses no more.
				EndFlight(lMonkey);
				lSeat = ScreenPos(lMonkey);
				Input.TouchFetch(0).m_startPos = lSeat;
				SetFinger(true, lSeat);
				Frame();
				SetFinger(true, lSeat + new Vector2(30.0f, -80.0f));
				Frame();
				Assert.NotNull(Preview());
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_LAUNCH_PREVIEW));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void ClockExtensionAddsNinetySecondsWhenTheChallengeStarts()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_purchases.PurchaseItem(SaveData.IAP_ITEM_CLOCK_EXTEND, HELD);
			Globals.m_playData.m_world = 0;
			Globals.m_playData.m_level = 0;
			Globals.m_playData.SetChallengeMode(0);
			App.Manager.ChangeState(Globals.m_loadingAppState);
			App.Manager.Update();
			TestGame.RunFrame();
			try
			{
				// Time Attack's 60 seconds, shown in the intro.
				Assert.Equal(60.0f, TimeRemaining());
				Assert.Equal(HELD, Count(SaveData.IAP_ITEM_CLOCK_EXTEND));

				TestGame.RunUntilProcess("ChallengeInfo");
				UiScreen.GetScreen("ChallengeInfo").Pressed("play", null);
				Assert.Equal(60.0f + ChallengeMode.CLOCK_EXTEND_TIME, TimeRemaining());
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_CLOCK_EXTEND));
			}
			finally
			{
				BackToMainMenu(lSave);
				System.IO.File.Delete(SaveData.Game.SAVE_FILE);
				Globals.m_playData.SetClassicMode();
			}
		}

		[Fact]
		public void BugBombKeepsEveryHornetInItsHiveAndOneIsUsed()
		{
			SaveData.Game lSave = StartLevel(SaveData.IAP_ITEM_BUG_REPELLENT);
			try
			{
				Assert.True(Effects(Globals.ABILITY_BUG_BOMB) > 0);
				// Past the hive's first hornet's time (0.5 s), none has come out.
				Frames(60);
				for (GameObj lObj = Globals.m_gameObjManager.GetFullList(); lObj != null; lObj = lObj.GetFullNext())
				{
					if (lObj.GetType() == GameObj.Type.TYPE_CRITTER_HORNET)
					{
						Assert.False(lObj.IsEnabled());
					}
				}
				Assert.Equal(HELD - 1, Count(SaveData.IAP_ITEM_BUG_REPELLENT));
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void EquippedCostumeIsTheOneTheMonkeyWears()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_purchases.MakeCostumeAvailable(SaveData.IAP_COSTUMES_SUPER_LINDY);
			Globals.m_saveData.m_purchases.PurchaseCostume(SaveData.IAP_COSTUMES_SUPER_LINDY);
			Globals.m_saveData.m_purchases.SetCostumeEquipped(SaveData.IAP_COSTUMES_SUPER_LINDY);
			PlayLevel();
			try
			{
				Assert.True(Costumes.IsLoaded(SaveData.IAP_COSTUMES_SUPER_LINDY));
				Assert.True(Costumes.GetTexturePage().GetIndex(MonkeyObj.Instance().GetSprite().GetFrame()) >= 0);
			}
			finally
			{
				BackToMainMenu(lSave);
			}
		}

		[Fact]
		public void CostumeTakenOffTakesAllItsVerticesWithIt()
		{
			TestGame.Boot();
			int lWorn = Costumes.s_loadedIndex;
			Costumes.Load(SaveData.IAP_COSTUMES_CHUCK);
			int lFloats = Meshes.s_pos.Count;

			Costumes.Load(SaveData.IAP_COSTUMES_SUPER_LINDY);
			Costumes.Load(SaveData.IAP_COSTUMES_CHUCK);

			Assert.Equal(lFloats, Meshes.s_pos.Count);
			Costumes.Load(lWorn);
		}

		[Fact]
		public void EighthLevelWithAGemOffersLindyFreeAndClaimGivesHer()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			// Seven levels finished with a gem already.
			for (int i = 1; i <= 7; i++)
			{
				Globals.m_saveData.m_worlds[0].m_levels[i].m_genericFlags |= SaveData.FLAG_UNLOCKED_CLASSIC;
				Globals.m_saveData.m_worlds[0].m_levels[i].m_classicGems = 1;
			}
			PlayLevel();
			try
			{
				Map.Fetch().CollectGem(0);
				Globals.m_gameAppState.UpdateClassic();
				Frame();
				Assert.True(Bonus.IsActive());
				Assert.False(Globals.m_saveData.m_purchases.HasPurchasedCostume(SaveData.IAP_COSTUMES_LINDY));

				// Claim, once the popup has faded in.
				Frames(20);
				Vector2 lClaim = new Vector2(160.0f, 320.0f);
				Input.TouchFetch(0).m_startPos = lClaim;
				SetFinger(true, lClaim);
				Frame();
				SetFinger(false, lClaim);
				Frame();
				Assert.True(Globals.m_saveData.m_purchases.HasPurchasedCostume(SaveData.IAP_COSTUMES_LINDY));
				Assert.True(Globals.m_saveData.m_purchases.IsCostumeAvailable(SaveData.IAP_COSTUMES_LINDY));
				Frames(20);
				Assert.False(Bonus.IsActive());
			}
			finally
			{
				System.IO.File.Delete(SaveData.Game.SAVE_FILE);
				BackToMainMenu(lSave);
			}
		}

		/// <summary>
		/// A fresh save holding HELD of anItem, bought as the shop buys, and level 1-1 playing.
		/// Returns the save it replaced.
		/// </summary>
		private static SaveData.Game StartLevel(int anItem)
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_purchases.PurchaseItem(anItem, HELD);
			PlayLevel();
			return lSave;
		}

		/// <summary>
		/// Level 1-1 in classic play, loaded as the level select loads it, its first frames run.
		/// </summary>
		private static void PlayLevel()
		{
			Globals.m_playData.m_world = 0;
			Globals.m_playData.m_level = 0;
			Globals.m_playData.SetClassicMode();
			App.Manager.ChangeState(Globals.m_loadingAppState);
			Frames(11);
		}

		/// <summary>
		/// Back to the main menu once the particle effects have run out, so none is left in the
		/// shared engine.
		/// </summary>
		private static void BackToMainMenu(SaveData.Game aSave)
		{
			SetFinger(false, Vector2.Zero);
			System.Collections.IList lEffects = (System.Collections.IList)typeof(Particles.Engine2D).GetField("m_effects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.ParticlesEngine());
			for (int i = 0; i < 300 && lEffects.Count > 0 && UiScreen.GetScreen("MainMenu") == null; i++)
			{
				Frame();
			}
			if (UiScreen.GetScreen("MainMenu") == null)
			{
				App.Manager.ChangeState(Globals.m_frontendAppState);
			}
			Globals.m_saveData = aSave;
			TestGame.RunUntilProcess("MainMenu");
		}

		private static uint Count(int anItem)
		{
			return Globals.m_saveData.m_purchases.GetItemCount(anItem);
		}

		/// <summary>
		/// A frame of the app with the finger as set (Input is not read from the touch script).
		/// </summary>
		private static void Frame()
		{
			App.Manager.Update();
			Render.Engine.GetEngine().RenderStart();
			App.Manager.Render();
			Render.Engine.GetEngine().RenderEnd();
		}

		private static void Frames(int aCount)
		{
			for (int i = 0; i < aCount; i++)
			{
				Frame();
			}
		}

		private static void SetFinger(bool aDown, Vector2 aPos)
		{
			Input.Touch lTouch = Input.TouchFetch(0);
			lTouch.m_active = aDown;
			lTouch.m_currentPos = aPos;
			typeof(Input).GetField("s_numTouches", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, aDown ? 1 : 0);
		}

		/// <summary>
		/// A finger down at aFrom, moved to aTo over two frames, then lifted there.
		/// </summary>
		private static void Drag(Vector2 aFrom, Vector2 aTo)
		{
			Input.TouchFetch(0).m_startPos = aFrom;
			SetFinger(true, aFrom);
			Frame();
			SetFinger(true, (aFrom + aTo) * 0.5f);
			Frame();
			SetFinger(true, aTo);
			Frame();
			SetFinger(false, aTo);
			Frame();
		}

		private static Vector2 ScreenPos(MonkeyObj aMonkey)
		{
			return aMonkey.GetPos().Vector2Transform(Map.Fetch().GetMatrix());
		}

		/// <summary>
		/// Runs until the monkey sits again.
		/// </summary>
		private static void EndFlight(MonkeyObj aMonkey)
		{
			for (int i = 0; i < 300 && aMonkey.IsFlying(); i++)
			{
				Frame();
			}
			Assert.False(aMonkey.IsFlying());
		}

		/// <summary>
		/// The spiky critter anObject meets the flying monkey, as the physics step reports it,
		/// once the time after a sting in which it cannot be stung again has passed.
		/// </summary>
		private static void Sting(MonkeyObj aMonkey, GameObj anObject)
		{
			typeof(MonkeyObj).GetField("m_stingTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aMonkey, 0.0f);
			Vector2 lPos = aMonkey.GetPos();
			Vector2 lNormal = new Vector2(0.0f, -1.0f);
			aMonkey.CollideWith(ref anObject, ref lPos, ref lNormal);
		}

		private static PickupObj PickupAt(Vector2 aPos)
		{
			for (GameObj lObj = Globals.m_gameObjManager.GetFullList(); lObj != null; lObj = lObj.GetFullNext())
			{
				if (lObj.GetType() == GameObj.Type.TYPE_PICKUP && (lObj.GetPos() - aPos).LengthSquared() < 1.0f)
				{
					return (PickupObj)lObj;
				}
			}
			return null;
		}

		private static CritterHiveObj HiveAt(Vector2 aPos)
		{
			for (GameObj lObj = Globals.m_gameObjManager.GetFullList(); lObj != null; lObj = lObj.GetFullNext())
			{
				if (lObj is CritterHiveObj && (lObj.GetPos() - aPos).LengthSquared() < 1.0f)
				{
					return (CritterHiveObj)lObj;
				}
			}
			return null;
		}

		private static CritterHiveObj.STATE HiveState(CritterHiveObj aHive)
		{
			return (CritterHiveObj.STATE)typeof(CritterHiveObj).GetField("m_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aHive);
		}

		/// <summary>
		/// The path the launch pointer shows (the launch preview), or null.
		/// </summary>
		private static Vector2[] Preview()
		{
			LaunchPointer lPointer = (LaunchPointer)Globals.m_gameUi.FindComponent(LaunchPointer.GetID());
			object lOverlay = typeof(LaunchPointer).GetField("m_overlay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lPointer);
			return (Vector2[])typeof(PointerOverlay).GetField("m_preview", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lOverlay);
		}

		/// <summary>
		/// Seconds left on the challenge's timer.
		/// </summary>
		private static float TimeRemaining()
		{
			object lHud = typeof(ChallengeMode).GetField("m_hud", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.m_gameAppState.GetChallengeMode());
			return (float)typeof(ChallengeHud).GetField("m_timeRemaining", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lHud);
		}

		/// <summary>
		/// Effects of the particle anId running in the particle engine.
		/// </summary>
		private static int Effects(int anId)
		{
			Particles.Engine2D lEngine = Globals.ParticlesEngine();
			BindingFlags lFlags = BindingFlags.NonPublic | BindingFlags.Instance;
			object lDefinition = ((System.Collections.IDictionary)typeof(Particles.Engine2D).GetField("m_definitions", lFlags).GetValue(lEngine))[Globals.m_particlesHash[anId]];
			System.Collections.IList lEffects = (System.Collections.IList)typeof(Particles.Engine2D).GetField("m_effects", lFlags).GetValue(lEngine);
			int lCount = 0;
			foreach (object lEffect in lEffects)
			{
				if (typeof(Particles.Effect2D).GetField("m_definition", lFlags).GetValue(lEffect) == lDefinition)
				{
					lCount++;
				}
			}
			return lCount;
		}
	}
}
