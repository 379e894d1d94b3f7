using System.Collections.Generic;
using System.Reflection;
using Evteto;
using Evteto.GameFiles;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// Tier.Load keeps the entries of the play: those sharing its challenge bit and, when they
	/// have remix bits, sharing one with the map entry.
	/// </summary>
	public class TierLoadTests
	{
		[Fact]
		public void EntriesAreKeptByChallengeAndRemixBits()
		{
			TestGame.Boot();
			try
			{
				// Four gems: in every play; in poison apple plays (challenge bit 13); in remix 2;
				// in classic plays (gem quest, bit 0).
				uint poisonApple = 1u << ChallengeMode.INDEX_POISON_APPLE;
				uint[] flags = { 0u, poisonApple << 16, 2u, 1u << 16 };

				Globals.m_playData.SetClassicMode();
				Assert.Equal(2, GemsLoaded(flags, 0u));
				Assert.Equal(3, GemsLoaded(flags, 2u));

				// Level 1_3's third challenge is PoisonApple.
				Globals.m_playData.m_world = 0;
				Globals.m_playData.m_level = 2;
				Globals.m_playData.SetChallengeMode(2);
				Assert.Equal(poisonApple, Globals.m_gameAppState.GetChallengeMask());
				Assert.Equal(2, GemsLoaded(flags, 0u));
			}
			finally
			{
				Globals.m_playData.m_level = 0;
				Globals.m_playData.SetClassicMode();
				AsyncLoader.ClearLoadedFiles();
			}
		}

		/// <summary>
		/// Loads a tier of gem pickups with the given remix flags, fixed up and cached as
		/// AsyncLoader does, into a new level whose map entry has aMapRemix; the gems the map
		/// counts.
		/// </summary>
		private static int GemsLoaded(uint[] someFlags, uint aMapRemix)
		{
			LevelTestSetup.NewLevel();
			TierIniFile tier = new TierIniFile();
			tier.NumEntries = someFlags.Length;
			tier.Entries = new TierIniFile.Entry[someFlags.Length];
			tier.SplineEntries = new Dictionary<string, TierIniFile.Entry>();
			for (int i = 0; i < someFlags.Length; i++)
			{
				tier.Entries[i] = LevelTestSetup.Entry("gem1", i, 1.0f);
				tier.Entries[i].m_type = TierIniFile.Type.INSTANCE_PICKUP;
				tier.Entries[i].m_remixFlags = someFlags[i];
			}
			tier.FixupRemixFlags();

			AsyncLoader.ClearLoadedFiles();
			FieldInfo field = typeof(AsyncLoader).GetField("mLoadedQueue", BindingFlags.NonPublic | BindingFlags.Static);
			((Dictionary<string, TierIniFile>)field.GetValue(null)).Add("gems", tier);
			Tier.Load("gems", new MapConfig(), aMapRemix | Globals.m_gameAppState.GetChallengeMask() << 16);
			return Map.Fetch().GetGemTotal();
		}
	}
}
