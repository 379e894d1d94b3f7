/*
 * Holds the player's saved progress: per-level unlock and completion flags, gems and medals,
 * achievements, shop items and costumes, cash and options. It writes all of it to one file with
 * SharpSerializer and reads it back. Game is the root object. Load places a fresh or deserialized
 * Game into Globals.m_saveData, and Save stamps version, day and a hash into its Header before
 * writing it. Level results passed to Game update the level records, unlock later levels against
 * thresholds held in GameData, and forward tallies to Achievements. Achievements turns event calls
 * into one-off awards. Each nested class wraps its public fields in get/set properties for the
 * serializer.
 */
using System;
using Polenter.Serialization;
using Sce.PlayStation.Core;
using Render;
using System.IO;

namespace Evteto
{
	/// <summary>
	/// Groups the constants, static helpers and nested record classes; all saved state lives in the
	/// nested classes.
	/// </summary>
	public class SaveData
	{
		
		//-----------------------------------------------------------------
		// Constants
		//-----------------------------------------------------------------

		public const int VERSION							= 1002;

		/// <summary>
		/// These size Game.m_worlds and World.m_levels, so a level is addressed by world 0–3 and
		/// level 0–11, giving 48 levels.
		/// </summary>
		public const int NUM_WORLDS							= 4;
		public const int NUM_LEVELS_PER_WORLD				= 12;
		public const int NUM_LEVELS							= NUM_WORLDS * NUM_LEVELS_PER_WORLD;

		public const int NUM_GEMS_PER_LEVEL					= 5;
		public const int NUM_CHALLENGES_PER_LEVEL			= 5;

		/// <summary>
		/// The playable counts equal the full counts, so loops bounded by NUM_PLAYABLE_*_LEVELS /
		/// NUM_PLAYABLE_*_WORLDS run 48 / 4 = 12 levels per world, the same as
		/// NUM_LEVELS_PER_WORLD.
		/// </summary>
		public const int NUM_PLAYABLE_CLASSIC_WORLDS		= NUM_WORLDS;
		public const int NUM_PLAYABLE_CLASSIC_LEVELS		= NUM_LEVELS;
		public const int NUM_PLAYABLE_CHALLENGE_WORLDS		= NUM_WORLDS;
		public const int NUM_PLAYABLE_CHALLENGE_LEVELS		= NUM_LEVELS;

		/// <summary>
		/// Bits of Level.m_genericFlags, a byte, so all six fit in its low six bits. Classic and
		/// challenge modes have separate unlock and completion bits, so a level can be open in one
		/// mode and closed in the other.
		/// </summary>
		public const int FLAG_AVAILABLE						= 1;
		public const int FLAG_UNLOCKED_CLASSIC				= 2;
		public const int FLAG_UNLOCKED_CHALLENGE			= 4;
		public const int FLAG_COMPLETED_CLASSIC				= 8;
		public const int FLAG_COMPLETED_CHALLENGE			= 16;
		public const int FLAG_COMPLETED_PERFECT				= 32;

		/// <summary>
		/// Bits of Achievements.m_flags. Some record once-ever events; the TWANG_* and LEVEL_LANDED
		/// bits carry state between the Monkey* calls within one launch or level.
		/// </summary>
		public const int ACHFLAG_RATED_APP					= 1 << 0;
		public const int ACHFLAG_EVER_TWANGED				= 1 << 1;
		public const int ACHFLAG_EVER_COLLECTED_NANA		= 1 << 2;
		public const int ACHFLAG_EVEN_COLLECTED_SPLINE		= 1 << 3;
		public const int ACHFLAG_LEVEL_LANDED				= 1 << 4;
		public const int ACHFLAG_TWANG_COLLECTED			= 1 << 5;
		public const int ACHFLAG_TWANG_FULL_POWER			= 1 << 6;
		public const int ACHFLAG_TWANG_HITHEAD				= 1 << 7;
		public const int ACHFLAG_TWANG_HITHEAD_HARD			= 1 << 8;

		/// <summary>
		/// Indices into Achievements.m_awarded and AchievementDef.s_achievementList.
		/// NUM_ACHIEVEMENTS sizes m_awarded, so it must stay one past the highest index.
		/// </summary>
		public const int ACHIEVEMENT_FIRST_TWANG			= 0;
		public const int ACHIEVEMENT_LOVE_AT_FIRST_TWANG	= 1;
		public const int ACHIEVEMENT_EXTREME_TWANGING		= 2;
		public const int ACHIEVEMENT_KAMIKAZE				= 3;
		public const int ACHIEVEMENT_HAVE_A_BANANA			= 4;
		public const int ACHIEVEMENT_THANKS_A_BUNCH			= 5;
		public const int ACHIEVEMENT_WHAT_A_NANA			= 6;
		public const int ACHIEVEMENT_TOP_BANANA				= 7;
		public const int ACHIEVEMENT_PEELING_AWAY			= 8;
		public const int ACHIEVEMENT_NANA_GRABBER			= 9;
		public const int ACHIEVEMENT_DONALD_CHIMP			= 10;
		public const int ACHIEVEMENT_THE_MOTHERLOAD			= 11;
		public const int ACHIEVEMENT_BANANAS_IN_PYJAMAS		= 12;
		public const int ACHIEVEMENT_FINDING_YOUR_FEET		= 13;
		public const int ACHIEVEMENT_VERSATILE_CHIMP		= 14;
		public const int ACHIEVEMENT_GRAND_TOURER			= 15;
		public const int ACHIEVEMENT_LEARNING_THE_ROPES		= 16;
		public const int ACHIEVEMENT_JUNGLE_GAMES			= 17;
		public const int ACHIEVEMENT_PERFECT_PRIMATE		= 18;
		public const int ACHIEVEMENT_ULTIMATE_PRIMATE		= 19;
		public const int ACHIEVEMENT_KING_OF_THE_JUNGLE		= 20;
		public const int ACHIEVEMENT_GROWING_ON_YOU			= 21;
		public const int ACHIEVEMENT_LUCKY_7				= 22;
		public const int ACHIEVEMENT_TRUE_COMMITMENT		= 23;
		public const int ACHIEVEMENT_CANT_STOP_PLAYING		= 24;
		public const int ACHIEVEMENT_GOTCHA					= 25;
		public const int ACHIEVEMENT_LIFT_OFF				= 26;
		public const int ACHIEVEMENT_DARE_TO_DREAM			= 27;
		public const int ACHIEVEMENT_GOING_FOR_GOLD			= 28;
		public const int ACHIEVEMENT_MEDALS_FOR_ALL			= 29;
		public const int ACHIEVEMENT_TOP_TOTEM				= 30;
		public const int ACHIEVEMENT_TOTEMTASTIC			= 31;
		public const int ACHIEVEMENT_GOOD_SESSION			= 32;
		public const int ACHIEVEMENT_HARD_CORE				= 33;
		public const int ACHIEVEMENT_GENTLE_TOUCH			= 34;
		public const int ACHIEVEMENT_JUNGLE_VIP				= 35;
		public const int ACHIEVEMENT_STOPPED_THE_CLOCKS		= 36;
		public const int ACHIEVEMENT_JUNGLE_HERO			= 37;
		public const int ACHIEVEMENT_SHADOW_CHIMP			= 38;
		public const int ACHIEVEMENT_BANG_ON				= 39;
		public const int ACHIEVEMENT_CLUMSY_CHIMP			= 40;
		public const int ACHIEVEMENT_TEN_TIMES_A_CHIMP		= 41;
		public const int ACHIEVEMENT_FIFTY_TIMES_A_CHIMP	= 42;
		public const int ACHIEVEMENT_CHASING_SHADOWS		= 43;
		public const int ACHIEVEMENT_SPEED_DEMON			= 44;
		public const int ACHIEVEMENT_THAT_WAS_CLOSE			= 45;
		public const int ACHIEVEMENT_BIRDIE					= 46;
		public const int ACHIEVEMENT_BOUNCY_BOUNCY			= 47;
		public const int ACHIEVEMENT_BADA_BING_BADA_BOOM	= 48;
		public const int ACHIEVEMENT_SEVEN_NOT_ELEVEN		= 49;
		public const int ACHIEVEMENT_STRING_OF_STRINGS		= 50;
		public const int ACHIEVEMENT_DOUBLE_BUBBLE			= 51;
		public const int ACHIEVEMENT_TEN_OF_THE_BEST		= 52;
		public const int ACHIEVEMENT_THE_NEED_FOR_SPEED		= 53;
		public const int ACHIEVEMENT_A_WHOLE_NEW_WORLD		= 54;
		public const int ACHIEVEMENT_POPPITY_POP			= 55;
		public const int ACHIEVEMENT_PAR_FOR_THE_COURSE		= 56;
		public const int ACHIEVEMENT_BUSTIN_MOVES			= 57;
		public const int ACHIEVEMENT_TASTE_OF_SUCCESS		= 58;
		public const int NUM_ACHIEVEMENTS					= 59;

		/// <summary>
		/// Costume indices double as bit positions, 1 &lt;&lt; index, in Purchase's costume flag
		/// words.
		/// </summary>
		public const int IAP_COSTUMES_CHUCK					= 0;
		public const int IAP_COSTUMES_LINDY					= 1;
		public const int IAP_COSTUMES_SUPER_CHUCK			= 2;
		public const int IAP_COSTUMES_SUPER_LINDY			= 3;
		public const int NUM_IAP_COSTUMES					= 4;

		/// <summary>
		/// Each item index selects both a slot in Purchase.m_iapCount and the bit 1 &lt;&lt; index
		/// in Purchase.m_itemsEquipped.
		/// </summary>
		public const int IAP_ITEM_BANANA_MAGNET				= 0;
		public const int IAP_ITEM_HILITE_GEMS				= 1;
		public const int IAP_ITEM_SHIELD					= 2;
		public const int IAP_ITEM_GREEN_FINGERS				= 3;
		public const int IAP_ITEM_IRON_SKULL				= 4;
		public const int IAP_ITEM_LAUNCH_PREVIEW			= 5;
		public const int IAP_ITEM_CLOCK_EXTEND				= 6;
		public const int IAP_ITEM_BUG_REPELLENT				= 7;
		public const int NUM_IAP_ITEMS						= 8;

		/// <summary>
		/// Bits 16 and 17 lie above the item bits 0–7, so they can share a flag word with item bits
		/// without overlapping.
		/// </summary>
		public const int IAP_FLAG_HAS_MADE_PURCHASE			= 1 << 16;
		public const int IAP_FLAG_SEEN_SHOP_BANNER			= 1 << 17;

		//-----------------------------------------------------------------
		// Utility
		//-----------------------------------------------------------------

		public static uint GetChallengeFlag( int aChallengeIndex )
		{
			// Index 0 gives 1 and index 4 gives 16. C# masks an int shift count to its low five
			// bits, so index 32 would give 1 again.
			return (uint)(1 << aChallengeIndex);
		}

		/// <summary>
		/// Adds bit 0 and then shifts right four times, so only the low five bits are counted and
		/// higher bits are ignored. For 0b10110 the sum is 0+1+1+0+1 = 3. Both gem masks and medal
		/// masks use it, because a level has five of either.
		/// </summary>
		public static uint GemFlagsToCount( byte someFlags )
		{
			uint count = someFlags & 1u;
			someFlags >>= 1;
			count += someFlags & 1u;
			someFlags >>= 1;
			count += someFlags & 1u;
			someFlags >>= 1;
			count += someFlags & 1u;
			someFlags >>= 1;
			count += someFlags & 1u;

			return count;
		}

		public static uint GetIapRefill( int anIapIndex )
		{
			return IAP.s_iapShopRefill[ anIapIndex ];
		}

		public static TexturePage.Frame GetIapItemIcon( int anIapIndex )
		{
			// Resolves the item's icon entry from the IAP table through the UI texture page.
			return Globals.m_uiPage.FindFrame( IAP.s_iapItemIcon[ anIapIndex ] );
		}

		public static TexturePage.Frame GetIapCostumeIcon( int anIapIndex )
		{
			return Globals.m_uiPage.FindFrame( IAP.s_iapCostumeIcon[ anIapIndex ] );
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Header
		{
			/// <summary>
			/// The version is stamped by Save. Load checks the hash only when the version equals
			/// VERSION.
			/// </summary>
			public uint m_version					= 0;
			/// <summary>
			/// Holds Game.GetHashCode() as written by Save. Header's own hash leaves this field
			/// out, so storing it after hashing does not change the value that Load recomputes.
			/// </summary>
			public int m_crc						= 0;
			/// <summary>
			/// Day number from TodaysUpdate: whole days since DateTime tick 0.
			/// </summary>
			public uint m_dayPlayed					= 0;
			/// <summary>
			/// m_dayCountTotal counts distinct days seen by TodaysUpdate, and
			/// m_dayCountRunningTotal is the current run of consecutive days.
			/// </summary>
			public uint m_dayCountTotal				= 0;
			public uint m_dayCountRunningTotal		= 0;

			public uint Version
			{
				get { return m_version; }
				set { m_version = value; }
			}

			public int CRC
			{
				get { return m_crc; }
				set { m_crc = value; }
			}

			public uint DayPlayed
			{
				get { return m_dayPlayed; }
				set { m_dayPlayed = value; }
			}

			public uint DayCountTotal
			{
				get { return m_dayCountTotal; }
				set { m_dayCountTotal = value; }
			}

			public uint DayCountRunningTotal
			{
				get { return m_dayCountRunningTotal; }
				set { m_dayCountRunningTotal = value; }
			}

			public override int GetHashCode( )
			{
				// XOR of the version and day counters. m_crc is excluded so the check value can
				// sit inside the data it covers.
				return ( int )( m_version ^ m_dayPlayed ^ m_dayCountTotal ^ m_dayCountRunningTotal );
			}

			public void TodaysUpdate()
			{
				// Whole days elapsed since DateTime tick 0 (1 January of year 1), truncated, so
				// the value changes once per local midnight.
				uint today = (uint)(( DateTime.Now - new DateTime( 0 ) ).TotalDays);
				// Repeat calls on the same day change nothing. If the last day was 700000 and
				// today is 700001, both counters rise by 1. If today is 700003, the total rises
				// and the streak restarts at 1. A fresh Header has day 0, so its first call sets
				// both counters to 1.
				if( today != m_dayPlayed )
				{
					m_dayCountTotal++;
					if( today == (m_dayPlayed + 1) )
					{
						m_dayCountRunningTotal++;
					}
					else
					{
						m_dayCountRunningTotal = 1;
					}
					m_dayPlayed = today;
				}
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Level
		{
			/// <summary>
			/// m_classicGems and m_challengeMedals are five-bit masks with one bit per gem or
			/// challenge slot. The two percentages keep the best run seen, as merged in
			/// ClassicLevelCompleted.
			/// </summary>
			public byte m_genericFlags		= 0;
			public byte m_classicGems		= 0;
			public byte m_challengeMedals	= 0;
			public byte m_bananaPercent		= 0;
			public byte m_splinePercent		= 0;

			public byte GenericFlags
			{
				get { return m_genericFlags; }
				set { m_genericFlags = value; }
			}
			public byte ClassicGems
			{
				get { return m_classicGems; }
				set { m_classicGems = value; }
			}
			public byte ChallengeMedals
			{
				get { return m_challengeMedals; }
				set { m_challengeMedals = value; }
			}
			public byte BananaPercent
			{
				get { return m_bananaPercent; }
				set { m_bananaPercent = value; }
			}
			public byte SplinePercent
			{
				get { return m_splinePercent; }
				set { m_splinePercent = value; }
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class World
		{
			/// <summary>
			/// The two unlocked counts mark where Game's unlock scans resume in this world.
			/// m_numGemsCollected grows by the number of gem bits newly set in this world's levels.
			/// </summary>
			public byte			m_numClassicUnlocked		= 0;
			public byte			m_numChallengeUnlocked		= 0;
			public ushort		m_numGemsCollected			= 0;
			public Level[]		m_levels					= new Level[ NUM_LEVELS_PER_WORLD ];

			/// <summary>
			/// Fills every slot, so the level array holds no nulls after construction.
			/// </summary>
			public World()
			{
				for( int i = 0; i < NUM_LEVELS_PER_WORLD; i++ )
				{
					m_levels[i] = new Level();
				}
			}

			public byte NumClassicUnlocked
			{
				get { return m_numClassicUnlocked; }
				set { m_numClassicUnlocked = value; }
			}
			public byte NumChallengeUnlocked
			{
				get { return m_numChallengeUnlocked; }
				set { m_numChallengeUnlocked = value; }
			}
			public ushort NumGemsCollected
			{
				get { return m_numGemsCollected; }
				set { m_numGemsCollected = value; }
			}
			public Level[] Levels
			{
				get { return m_levels; }
				set { m_levels = value; }
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Achievements
		{
			/// <summary>
			/// m_flags holds ACHFLAG_* bits, and m_awarded is indexed by the ACHIEVEMENT_*
			/// constants.
			/// </summary>
			public Bits.Flags		m_flags;
			/// <summary>
			/// Accumulated by MonkeySleep and reset by LevelStart, so it covers only the current
			/// level.
			/// </summary>
			public float			m_sleepTime;
			public bool[]			m_awarded;
			/// <summary>
			/// m_completedDay and m_completedCount count the levels finished on a single day
			/// number, for the session awards in LevelEnd.
			/// </summary>
			public uint				m_completedDay;
			public ushort			m_completedCount;
			/// <summary>
			/// Holds one bit per challenge type index from ChallengeMode, and LevelEndChallenge
			/// always sets bit 0 as well.
			/// </summary>
			public ushort			m_challengeFlags;
			/// <summary>
			/// Counts bunches collected in a row until BananaStringFailed resets it. As a byte it
			/// wraps after 255.
			/// </summary>
			public byte				m_stringsInRow;
			public byte				m_podPopCount;
			public byte				m_nestBustCount;
			public byte				m_ignored;
			/// <summary>
			/// m_bananasIndividual counts CollectBanana calls, while m_bananasTotal sums every
			/// score passed through AddBananaScore.
			/// </summary>
			public uint				m_bananasIndividual;
			public long				m_bananasTotal;

			public Achievements()
			{
				m_flags = new Bits.Flags();
				m_awarded = new bool[ NUM_ACHIEVEMENTS ];

				for( int i = 0; i < NUM_ACHIEVEMENTS; i++ )
				{
					m_awarded[i] = false;
				}
			}

			public uint Flags
			{
				get { return m_flags.m_flags; }
				// The setter builds a new Flags holding the raw word, so a loaded value replaces
				// every bit at once.
				set { m_flags = new Bits.Flags { m_flags = value }; }
			}
			public bool[] Awarded
			{
				get { return m_awarded; }
				set { m_awarded = value; }
			}
			public float SleepTime
			{
				get { return m_sleepTime; }
				set { m_sleepTime = value; }
			}
			public uint CompletedDay
			{
				get { return m_completedDay; }
				set { m_completedDay = value; }
			}
			public ushort CompletedCount
			{
				get { return m_completedCount; }
				set { m_completedCount = value; }
			}
			public ushort ChallengeFlags
			{
				get { return m_challengeFlags; }
				set { m_challengeFlags = value; }
			}
			public byte StringsInRow
			{
				get { return m_stringsInRow; }
				set { m_stringsInRow = value; }
			}
			public byte PopPopCount
			{
				get { return m_podPopCount; }
				set { m_podPopCount = value; }
			}
			public byte NestBustCount
			{
				get { return m_nestBustCount; }
				set { m_nestBustCount = value; }
			}
			public byte Ignored
			{
				get { return m_ignored; }
				set { m_ignored = value; }
			}
			public uint BananasIndividual
			{
				get { return m_bananasIndividual; }
				set { m_bananasIndividual = value; }
			}
			public long BananasTotal
			{
				get { return m_bananasTotal; }
				set { m_bananasTotal = value; }
			}

			public override int GetHashCode( )
			{
				// The long m_bananasTotal promotes the whole XOR to long, and the cast keeps only
				// its low 32 bits.
				return (int)(m_completedDay ^ m_completedCount ^ m_challengeFlags ^ m_bananasIndividual ^ m_bananasTotal);
			}

			//-----------------------------------------------------------------
			// Public interface
			//-----------------------------------------------------------------

			public void Award( int anIndex )
			{
				// A second Award for the same index does nothing, so each achievement reaches
				// AchievementBox at most once. An index outside 0–58 throws.
				if( m_awarded[ anIndex ] == false )
				{
					m_awarded[ anIndex ] = true;

					AchievementBox.Add( Globals.m_langDatabase.FindString( AchievementDef.s_achievementList[ anIndex ].m_stringName ) );
				}
			}
			public bool HasBeenAwarded( int anIndex )
			{
				return m_awarded[ anIndex ];
			}
			public uint GetNumAwarded( )
			{
				// Counts the true entries across all NUM_ACHIEVEMENTS slots.
				uint count = 0;

				for( uint i = 0; i < NUM_ACHIEVEMENTS; i++ )
				{
					if( m_awarded[ i ] )
						count++;
				}

				return count;
			}
			public long GetBananasCollected( )
			{
				return m_bananasTotal;
			}

			public void NewDay( uint aNumDaysPlayed, uint aNumDaysPlayedConsecutive )
			{
				// A value of -1 means no milestone. Only streaks of exactly 2, 7, 10 or 20 days
				// award anything.
				int achievementIndex = -1;

				switch( aNumDaysPlayedConsecutive )
				{
					case 2: { achievementIndex = ACHIEVEMENT_GROWING_ON_YOU; } break;
					case 7: { achievementIndex = ACHIEVEMENT_LUCKY_7; } break;
					case 10: { achievementIndex = ACHIEVEMENT_TRUE_COMMITMENT; } break;
					case 20: { achievementIndex = ACHIEVEMENT_CANT_STOP_PLAYING; } break;
				}

				if( achievementIndex >= 0 )
				{
					Award( achievementIndex );
				}

				// We count as played if >2
				if( aNumDaysPlayed > 2 && !m_flags.Test( ACHFLAG_RATED_APP ) )
				{
					m_flags.Set( ACHFLAG_RATED_APP );
				}
			}

			public void LevelStart( )
			{
				// Clears the landed bit so MonkeyLand reacts to the first landing of the new
				// level, and restarts the sleep total.
				m_flags.Clear( ACHFLAG_LEVEL_LANDED );
				m_sleepTime = 0;
			}
			public void LevelEnd( )
			{
				// Uses the same day numbering as Header.TodaysUpdate.
				uint today = (uint)(( DateTime.Now - new DateTime( 0 ) ).TotalDays);
				// The first completion on a new day sets the count to 1. The 10th and 20th
				// completions on that same day award GOOD_SESSION and HARD_CORE, each only once.
				if( today == m_completedDay )
				{
					m_completedCount++;
					switch( m_completedCount )
					{
						case 10: { Award( ACHIEVEMENT_GOOD_SESSION ); } break;
						case 20: { Award( ACHIEVEMENT_HARD_CORE ); } break;
					}
				}
				else
				{
					m_completedDay = today;
					m_completedCount = 1;
				}
			}
			public void LevelEndClassic( uint aNumCompleted, uint aNumCompletedWith1, uint aNumCompletedWith5, uint aNumCompletedPerfect, uint aBananaPercent )
			{
				// A percentage below 50 awards WHAT_A_NANA and exactly 100 awards TOP_BANANA.
				// Values from 50 to 99 award nothing.
				if( aBananaPercent < 50 )
				{
					Award( ACHIEVEMENT_WHAT_A_NANA );
				}
				else if( aBananaPercent == 100 )
				{
					Award( ACHIEVEMENT_TOP_BANANA );
				}
				// Only one branch of this chain runs per call, matched on the exact count. A count
				// of 48 reaches the third branch, and the separate check below then also awards
				// LEARNING_THE_ROPES.
				if( aNumCompletedWith1 == 1 )
				{
					Award( ACHIEVEMENT_FINDING_YOUR_FEET );
				}
				else if( aNumCompletedWith1 == 10 )
				{
					Award( ACHIEVEMENT_VERSATILE_CHIMP );
				}
				else if( aNumCompletedWith1 == NUM_PLAYABLE_CLASSIC_LEVELS )
				{
					Award( ACHIEVEMENT_GRAND_TOURER );
				}
				if( aNumCompletedWith1 == NUM_PLAYABLE_CLASSIC_LEVELS )
				{
					Award( ACHIEVEMENT_LEARNING_THE_ROPES );
				}
				if( aNumCompletedWith5 == 1 )
				{
					Award( ACHIEVEMENT_JUNGLE_GAMES );
				}
				else if( aNumCompletedWith5 == NUM_PLAYABLE_CLASSIC_LEVELS )
				{
					Award( ACHIEVEMENT_KING_OF_THE_JUNGLE );
				}
				if( aNumCompletedPerfect == 1 )
				{
					Award( ACHIEVEMENT_PERFECT_PRIMATE );
				}
				else if( aNumCompletedPerfect == NUM_PLAYABLE_CLASSIC_LEVELS )
				{
					Award( ACHIEVEMENT_ULTIMATE_PRIMATE );
				}

				// Session counting runs after every classic check.
				LevelEnd( );
			}
			public void LevelEndChallenge( uint aNumCompletedWith1, uint aNumCompletedWith5, string aChallengeType, uint aChallengeCompletedCount, uint aChallengeTotalCount )
			{
				if( aNumCompletedWith1 == 1 )
				{
					Award( ACHIEVEMENT_GOING_FOR_GOLD );
				}
				if( aNumCompletedWith1 == NUM_PLAYABLE_CHALLENGE_LEVELS )
				{
					Award( ACHIEVEMENT_MEDALS_FOR_ALL );
				}

				if( aNumCompletedWith5 == 1 )
				{
					Award( ACHIEVEMENT_TOP_TOTEM );
				}
				else if( aNumCompletedWith5 == NUM_PLAYABLE_CHALLENGE_LEVELS )
				{
					Award( ACHIEVEMENT_TOTEMTASTIC );
				}

				// Sets the bit for this challenge type's index. The ushort cast drops any bit
				// above 15.
				uint challengeIndex = ChallengeMode.GetIndexFromType( aChallengeType );
				m_challengeFlags |= ( ushort )( 1 << ( int )challengeIndex );
				m_challengeFlags |= ( 1 );

				// 0x7FFF has bits 0–14 set. Because bit 0 is forced, the equality needs bits 1–14
				// set by completed challenge types and bit 15 clear.
				ushort classicFlags = 0x7FFF;
				if( m_challengeFlags == classicFlags )
				{
					Award( ACHIEVEMENT_JUNGLE_HERO );
				}

				// The type is lower-cased before matching. A type not listed below only gets the
				// medal checks above.
				switch( aChallengeType.ToLower( ) )
				{
					case "chase":
					{
						if( aChallengeCompletedCount == 10 )
						{
							Award( ACHIEVEMENT_CHASING_SHADOWS );
						}
						// The award fires when every challenge of this type is done, for example
						// 12 of 12.
						if( aChallengeCompletedCount == aChallengeTotalCount )
						{
							Award( ACHIEVEMENT_SHADOW_CHIMP );
						}
					} break;

					case "onpar":
					{
						// Any onpar completion awards BANG_ON, and the 10th completed onpar
						// challenge also awards PAR_FOR_THE_COURSE.
						Award( ACHIEVEMENT_BANG_ON );
						if( aChallengeCompletedCount == 10 )
						{
							Award( ACHIEVEMENT_PAR_FOR_THE_COURSE );
						}
					} break;

					case "junglebells":
					{
						if( aChallengeCompletedCount == 2 )
						{
							Award( ACHIEVEMENT_TEN_TIMES_A_CHIMP );
						}
						else if( aChallengeCompletedCount == 10 )
						{
							Award( ACHIEVEMENT_FIFTY_TIMES_A_CHIMP );
						}
					} break;

					case "timeattack":
					{
						// Any timeattack completion awards THE_NEED_FOR_SPEED, and the 10th also
						// awards SPEED_DEMON.
						Award( ACHIEVEMENT_THE_NEED_FOR_SPEED );
						if( aChallengeCompletedCount == 10 )
						{
							Award( ACHIEVEMENT_SPEED_DEMON );
						}
					} break;

					case "honeypot":
					{
						Award( ACHIEVEMENT_TASTE_OF_SUCCESS );
					} break;

					default: break;
				}

				LevelEnd( );
			}

			public void MonkeyTwang( float aLaunchStrength )
			{
				// The EVER_TWANGED bit makes FIRST_TWANG a one-time award.
				if( m_flags.Test( ACHFLAG_EVER_TWANGED ) == false )
				{
					m_flags.Set( ACHFLAG_EVER_TWANGED );
					Award( ACHIEVEMENT_FIRST_TWANG );
				}

				// A launch strength below 0.5 counts as a gentle launch.
				if( aLaunchStrength < 0.5f )
				{
					Award( ACHIEVEMENT_GENTLE_TOUCH );
				}

				// Clears the per-launch bits so each twang starts fresh. Only a strength of 1.0 or
				// more marks full power, so strengths from 0.5 up to 1.0 set neither mark.
				m_flags.Clear( ACHFLAG_TWANG_COLLECTED | ACHFLAG_TWANG_FULL_POWER | ACHFLAG_TWANG_HITHEAD | ACHFLAG_TWANG_HITHEAD_HARD );
				if( aLaunchStrength >= 1.0f )
				{
					m_flags.Set( ACHFLAG_TWANG_FULL_POWER );
				}
			}
			public void MonkeyFall( )
			{
				// After a full-power launch: with no head hit it awards EXTREME_TWANGING, and with
				// a hard hit it awards KAMIKAZE. A soft hit alone awards nothing.
				if( m_flags.Test( ACHFLAG_TWANG_FULL_POWER ) )
				{
					if( m_flags.Test( ACHFLAG_TWANG_HITHEAD ) == false )
					{
						Award( ACHIEVEMENT_EXTREME_TWANGING );
					}
					else if( m_flags.Test( ACHFLAG_TWANG_HITHEAD_HARD ) )
					{
						Award( ACHIEVEMENT_KAMIKAZE );
					}
				}
			}
			public void MonkeyHitHead( bool aHardFlag )
			{
				// A hard hit sets both bits and a soft hit sets only HITHEAD, so HITHEAD_HARD
				// always comes with HITHEAD.
				m_flags.Set( ( uint )( aHardFlag ? ACHFLAG_TWANG_HITHEAD | ACHFLAG_TWANG_HITHEAD_HARD : ACHFLAG_TWANG_HITHEAD ) );
			}
			public void MonkeyLand( )
			{
				// Acts only on the first landing since LevelStart. It awards LOVE_AT_FIRST_TWANG
				// if anything was collected since the last twang.
				if( !m_flags.Test( ACHFLAG_LEVEL_LANDED ) )
				{
					m_flags.Set( ACHFLAG_LEVEL_LANDED );
					if( m_flags.Test( ACHFLAG_TWANG_COLLECTED ) )
					{
						Award( ACHIEVEMENT_LOVE_AT_FIRST_TWANG );
					}
				}
			}
			public void MonkeySleep( float anAmountOfTime )
			{
				// Time is added only while the total is under 60, so the award fires once, on the
				// crossing. For example 55 + 10 = 65 awards, and later calls skip.
				if( m_sleepTime < 60 )
				{
					m_sleepTime += anAmountOfTime;

					if( m_sleepTime >= 60)
					{
						Award( ACHIEVEMENT_BANANAS_IN_PYJAMAS );
					}
				}
			}

			public void CollectBanana( )
			{
				if( m_flags.Test( ACHFLAG_EVER_COLLECTED_NANA ) == false )
				{
					Award( ACHIEVEMENT_HAVE_A_BANANA );
				}

				// TWANG_COLLECTED records a pickup during the current launch, which MonkeyLand
				// checks.
				m_flags.Set( ACHFLAG_TWANG_COLLECTED | ACHFLAG_EVER_COLLECTED_NANA );
				m_bananasIndividual++;

				AddBananaScore( 1 );
			}
			public void CollectBunch( )
			{
				if( m_flags.Test( ACHFLAG_EVEN_COLLECTED_SPLINE ) == false )
				{
					m_flags.Set( ACHFLAG_EVEN_COLLECTED_SPLINE );
					Award( ACHIEVEMENT_THANKS_A_BUNCH );
				}

				// Awards DOUBLE_BUBBLE at exactly 2 bunches in a row and STRING_OF_STRINGS at
				// exactly 5.
				m_stringsInRow++;
				if( m_stringsInRow == 2 )
				{
					Award( ACHIEVEMENT_DOUBLE_BUBBLE );
				}
				else if( m_stringsInRow == 5 )
				{
					Award( ACHIEVEMENT_STRING_OF_STRINGS );
				}
			}
			public void BananaStringFailed()
			{
				m_stringsInRow = 0;
			}
			public void ChallengeNestBusted( )
			{
				m_nestBustCount++;
				if( m_nestBustCount == ACHIEVEMENT_KING_OF_THE_JUNGLE )
				{
					Award( ACHIEVEMENT_BUSTIN_MOVES );
				}
			}
			public void ChallengePopPopped( )
			{
				m_podPopCount++;
				if( m_podPopCount == ACHIEVEMENT_STRING_OF_STRINGS )
				{
					Award( ACHIEVEMENT_POPPITY_POP );
				}
			}

			public void CollectOther( )
			{
				// Non-banana pickups also count as collected during the current launch, for
				// MonkeyLand.
				m_flags.Set( ACHFLAG_TWANG_COLLECTED );
			}

			public void AddBananaScore( uint aScore )
			{
				// The else-if chain awards at most one threshold per call, the lowest one crossed.
				// For example 99 + 1 awards PEELING_AWAY and 950 + 60 awards NANA_GRABBER. A
				// single score taking the total from 90 to 1100 awards only PEELING_AWAY.
				if( m_bananasTotal < 100 && ( m_bananasTotal + aScore ) >= 100 )
				{
					Award( ACHIEVEMENT_PEELING_AWAY );
				}
				else if( m_bananasTotal < 1000 && ( m_bananasTotal + aScore ) >= 1000 )
				{
					Award( ACHIEVEMENT_NANA_GRABBER );
				}
				else if( m_bananasTotal < 10000 && ( m_bananasTotal + aScore ) >= 10000 )
				{
					Award( ACHIEVEMENT_DONALD_CHIMP );
				}
				else if( m_bananasTotal < 100000 && ( m_bananasTotal + aScore ) >= 100000 )
				{
					Award( ACHIEVEMENT_THE_MOTHERLOAD );
				}
				
				// The total is added after the checks because they compare the old total with the
				// new one.
				m_bananasTotal += aScore;
			}

			// static
			public static string GetName( int anIndex )
			{
				// Static lookup through the language database, needing no Achievements instance.
				return Globals.m_langDatabase.FindString( AchievementDef.s_achievementList[ anIndex ].m_stringName );
			}
			public static string GetDescription( int anIndex )
			{
				return Globals.m_langDatabase.FindString( AchievementDef.s_achievementList[ anIndex ].m_stringDescription );
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Options
		{
			public float		m_musicVolume;
			public float		m_effectsVolume;
			public string		m_language;

			public Options()
			{
				// Maps the platform's system language to a three-letter key. Any unlisted language
				// gets "eng".
				switch( Sce.PlayStation.Core.Environment.SystemParameters.Language )
				{
					case "fr-FR": m_language = "fre"; break;
					case "it-IT": m_language = "ita"; break;
					case "de-DE": m_language = "ger"; break;
					case "es-ES": m_language = "spa"; break;

					default: m_language = "eng"; break;
				}
				
			}

			public float MusicVolume
			{
				get { return m_musicVolume; }
				set { m_musicVolume = value; }
			}
			public float EffectsVolume
			{
				get { return m_effectsVolume; }
				set { m_effectsVolume = value; }
			}

			public string Language
			{
				get { return m_language; }
				set { m_language = value; }
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Purchase
		{
			/// <summary>
			/// Costume availability and ownership use one bit per costume index, while the equipped
			/// costume is stored as a plain index.
			/// </summary>
			public Bits.Flags	m_costumesAvailable	= new Bits.Flags( );
			public Bits.Flags	m_costumesPurchased	= new Bits.Flags( );
			public int			m_costumeEquipped	= 0;
			/// <summary>
			/// PurchaseItem and UseItem keep each item's bit set exactly while its count in
			/// m_iapCount is above zero.
			/// </summary>
			public Bits.Flags	m_itemsEquipped		= new Bits.Flags( );
			public uint[]		m_iapCount			= new uint[ NUM_IAP_ITEMS ];

			public uint CostumesAvailable
			{
				get { return m_costumesAvailable.m_flags; }
				set { m_costumesAvailable = new Bits.Flags { m_flags = value }; }
			}
			public uint CostumesPurchased
			{
				get { return m_costumesPurchased.m_flags; }
				set { m_costumesPurchased = new Bits.Flags { m_flags = value }; }
			}
			public int CostumeEquipped
			{
				get { return m_costumeEquipped; }
				set { m_costumeEquipped = value; }
			}
			public uint ItemsEquipped
			{
				get { return m_itemsEquipped.m_flags; }
				set { m_itemsEquipped = new Bits.Flags { m_flags = value }; }
			}
			public uint[] IAPCount
			{
				get { return m_iapCount; }
				set { m_iapCount = value; }
			}

			public override int GetHashCode( )
			{
				// XOR of the flag words and the equipped index. m_iapCount takes no part in it.
				return (int)( m_costumesAvailable.m_flags ^ m_costumesPurchased.m_flags ^ m_costumeEquipped ^ m_itemsEquipped.m_flags );
			}

			public bool IsCostumeAvailable( int anIndex )
			{
				return m_costumesAvailable.Test( (uint)( 1 << anIndex ) );
			}
			public void MakeCostumeAvailable( int anIndex )
			{
				m_costumesAvailable.Set( (uint)( 1 << anIndex ) );
			}
			public bool HasPurchasedCostume( int anIndex )
			{
				return m_costumesPurchased.Test( (uint)( 1 << anIndex ) );
			}
			public void PurchaseCostume( int anIndex )
			{
				m_costumesPurchased.Set( (uint)( 1 << anIndex ) );
			}
			public int GetCostumeEquipped( )
			{
				return m_costumeEquipped;
			}
			public void SetCostumeEquipped( int anIndex )
			{
				m_costumeEquipped = anIndex;
			}

			public uint GetItemsEquipped( )
			{
				return m_itemsEquipped.m_flags;
			}
			public uint GetItemCount( int anIndex )
			{
				return m_iapCount[ anIndex ];
			}

			/// <summary>
			/// Test and Set work directly on the m_itemsEquipped word with any mask, bypassing the
			/// counts.
			/// </summary>
			public bool Test( uint someFlags )
			{
				return m_itemsEquipped.Test( someFlags );
			}
			public void Set( uint someFlags )
			{
				m_itemsEquipped.Set( someFlags );
			}

			public void PurchaseItem( int anIndex, uint aCount )
			{
				// Out-of-range indices are ignored silently.
				if( anIndex < 0 || anIndex >= NUM_IAP_ITEMS )
				{
					return;
				}

				// The bit is set even when aCount is 0.
				uint flag = ( uint )( 1 << anIndex );
				uint before = m_iapCount[ anIndex ];
				m_itemsEquipped.Set( flag );
				m_iapCount[ anIndex ] += aCount;

				// Detects unsigned wraparound and saturates. For example 4294967290 + 10 wraps to
				// 4, which is below the old value, so the count becomes uint.MaxValue.
				if( before > m_iapCount[ anIndex ] )
				{
					m_iapCount[ anIndex ] = uint.MaxValue;
				}
			}
			public void UseItem( int anIndex )
			{
				// Does nothing for an invalid index or a count of zero. The bit is cleared when
				// the count reaches 0, so the bit keeps meaning "count above zero".
				if( anIndex < 0 || anIndex >= NUM_IAP_ITEMS || m_iapCount[ anIndex ] == 0 )
				{
					return;
				}

				m_iapCount[ anIndex ]--;
				if( m_iapCount[ anIndex ] == 0 )
				{
					uint flag = (uint)( 1 << anIndex );
					m_itemsEquipped.Clear( flag );
				}
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Cash
		{
			/// <summary>
			/// m_current is the spendable balance, and m_purchased is the running total bought
			/// through Purchase.
			/// </summary>
			public long			m_current			= 0;
			public long			m_purchased			= 0;
			public uint			m_bonusIndex		= 0;

			public long Current
			{
				get { return m_current; }
				set { m_current = value; }
			}
			public long Purchased
			{
				get { return m_purchased; }
				set { m_purchased = value; }
			}
			public uint BonusIndex
			{
				get { return m_bonusIndex; }
				set { m_bonusIndex = value; }
			}

			public override int GetHashCode( )
			{
				// The cast keeps only the low 32 bits of the long XOR.
				return (int)(m_current ^ m_purchased ^ m_bonusIndex);
			}

			public uint GetCurrent()
			{
				// Clamps to 4294967295 before the cast, so a larger balance reports the maximum
				// instead of wrapping.
				return (uint)(Math.Min( m_current, 0xffffffff ) & 0xffffffff);
			}
			public void Collect( uint anAmount )
			{
				m_current += anAmount;
			}
			public bool Lose( uint anAmount )
			{
				// Returns false only when the balance is already zero. Overspending clamps to
				// zero: a balance of 30 losing 50 ends at 0 and returns true.
				if( m_current != 0 )
				{
					if( anAmount > m_current )
					{
						m_current = 0;
					}
					else
					{
						 m_current -= anAmount;
					}
					return true;
				}
				return false;
			}

			public void Purchase( uint anAmount )
			{
				m_current += anAmount;
				m_purchased += anAmount;
			}
			public void GetPurchased( ref long aDest )
			{
				aDest = m_purchased;
			}
			public void SyncPurchased( long aSrc )
			{
				// Buys the shortfall in chunks of at most 0xffffffff, because Purchase takes a
				// uint. A difference of 5,000,000,000 gives chunks of 4,294,967,295 and
				// 705,032,705. If aSrc is at or below m_purchased, nothing happens.
				long diff = aSrc - m_purchased;

				while( diff > 0 )
				{
					long chunk = Math.Min( diff, 0xffffffff );
					Purchase( (uint)( chunk & 0xffffffff ) );
					diff -= chunk;
				}
			}

			public void Spend( uint anAmount )
			{
				// Lose's result is discarded.
				Lose( anAmount );
			}
		}

		//-----------------------------------------------------------------
		//-----------------------------------------------------------------
		public class Game
		{
			/// <summary>
			/// The single file read by Load and overwritten by Save.
			/// </summary>
			public const string SAVE_FILE = "/Documents/save.dat";

			/// <summary>
			/// These stay null until Initialise, which the constructor calls.
			/// </summary>
			public Header			m_header		= null;
			public Achievements		m_achievements	= null;
			public Purchase			m_purchases		= null;
			public Options			m_options		= null;
			public World[]			m_worlds		= null;
			public Cash				m_cash			= null;

			public Header Header
			{
				get { return m_header; }
				set { m_header = value; }
			}
			public Achievements Achievements
			{
				get { return m_achievements; }
				set { m_achievements = value; }
			}
			public Purchase Purchases
			{
				get { return m_purchases; }
				set { m_purchases = value; }
			}
			public Options Options
			{
				get { return m_options; }
				set { m_options = value; }
			}
			public World[] Worlds
			{
				get { return m_worlds; }
				set { m_worlds = value; }
			}
			public Cash Cash
			{
				get { return m_cash; }
				set { m_cash = value; }
			}

			public override int GetHashCode( )
			{
				// Combines the Header, Achievements, Purchase and Cash hashes, shifted by 0, 8, 24
				// and 16 bits. The World and Options contents take no part in it.
				return (m_header.GetHashCode() ^ (m_achievements.GetHashCode() << 8) ^ (m_purchases.GetHashCode() << 24) ^ (m_cash.GetHashCode() << 16));
			}

			public Game()
			{
				Initialise();
			}

			public void Initialise()
			{
				m_header = new Header( );
				m_achievements = new Achievements( );
				m_purchases = new Purchase( );
				m_options = new Options( );
				m_worlds = new World[ NUM_WORLDS ];
				for( int i = 0; i < NUM_WORLDS; i++ )
				{
					m_worlds[ i ] = new World( );
				}
				m_cash = new Cash( );

				// Setup some base data
				m_worlds[ 0 ].m_levels[ 0 ].m_genericFlags = FLAG_UNLOCKED_CLASSIC | FLAG_UNLOCKED_CHALLENGE;
				// A count of 1 means the unlock scans in world 0 start at level 1. Costume 0 is
				// made available, owned and equipped.
				m_worlds[ 0 ].m_numClassicUnlocked = 1;
				m_worlds[ 0 ].m_numChallengeUnlocked = 1;
				m_options.m_musicVolume = 1;
				m_options.m_effectsVolume = 1;
				m_purchases.MakeCostumeAvailable( 0 );
				m_purchases.PurchaseCostume( 0 );
				m_purchases.SetCostumeEquipped( 0 );
				for( int i = 0; i < NUM_ACHIEVEMENTS; i++ )
				{
					m_achievements.m_awarded[ i ] = false;
				}

				// Initialise time details
				m_header.TodaysUpdate( );
			}

			//-----------------------------------------------------------------
			// Save/Load
			//-----------------------------------------------------------------

			public static void Load()
			{
				Game ret = null;

				if( System.IO.File.Exists( SAVE_FILE ) == true )
				{
					// Load the file

					SharpSerializer serializer = new SharpSerializer( true );
					// The whole object graph is rebuilt through the public properties, so a member
					// without a get/set pair is not stored in the file and comes back at its
					// constructor default. A file that cannot be read back, such as one cut short
					// by an interrupted Save, gives a fresh Game.
					try
					{
						ret = ( Game )serializer.Deserialize( SAVE_FILE );
					}
					catch( Exception )
					{
						ret = new Game( );
					}
					// The hash comparison runs only when the stored version equals VERSION.
					if( ret.m_header.m_version == VERSION )
					{
						// Check the hash

						int before = ret.m_header.m_crc;
						ret.m_header.m_crc = 0;
						// Any mismatch between the stored value and a fresh hash replaces the
						// loaded data with a default Game.
						if( ret.GetHashCode() != before )
						{
							ret = new Game( );
						}
					}
				}
				else
				{
					// Create a new save

					ret = new Game( );
				}

				// Publishes the result globally and then advances the day counters, so this launch
				// counts toward the streak.
				Globals.m_saveData = ret;
				Globals.m_saveData.m_header.TodaysUpdate( );
			}
			public static void Save()
			{
				Game toSave = Globals.m_saveData;

				// The version and day are stamped before hashing so the hash covers them. m_crc is
				// written last.
				toSave.m_header.m_version = VERSION;
				toSave.m_header.TodaysUpdate( );

				toSave.m_header.m_crc = toSave.GetHashCode( );

				SharpSerializer serializer = new SharpSerializer( true );
				// Serializes the whole graph over the file at SAVE_FILE.
				serializer.Serialize( toSave, SAVE_FILE );
			}

			//-----------------------------------------------------------------
			// Public interface
			//-----------------------------------------------------------------

			public void UpdateClassicGems( GameData.Game someGameData, PlayData.Game somePlayData )
			{
				uint world = somePlayData.m_world;
				uint level = somePlayData.m_level;

				// Mark down which gems have been collected

				byte diff = ( byte )( somePlayData.m_gemFlags & ~m_worlds[ world ].m_levels[ level ].m_classicGems );
				if ( diff != 0 )
				{
					m_worlds[ world ].m_levels[ level ].m_classicGems |= diff;
					m_worlds[ world ].m_numGemsCollected += ( ushort )GemFlagsToCount( diff );

					// The total over all worlds is compared with each locked level's
					// m_gemsRequired.
					uint numGemsTotal = 0;
					for( int w = 0; w < NUM_WORLDS; w++ )
					{
						numGemsTotal += m_worlds[ w ].m_numGemsCollected;
					}

					// Check if any subsequent levels unlocked

					for( uint w = 0; w < NUM_WORLDS; w++ )
					{
						// Each world's scan resumes at its unlocked count. Every level meeting its
						// requirement gets the flag, a count increment and a banner. A level
						// unlocked in world 1 also tries A_WHOLE_NEW_WORLD, which Award makes a
						// one-time event.
						for( uint l = m_worlds[ w ].m_numClassicUnlocked; l < NUM_LEVELS_PER_WORLD; l++ )
						{
							if( numGemsTotal >= someGameData.m_worlds[ w ].m_levels[ l ].m_gemsRequired )
							{
								m_worlds[ w ].m_levels[ l ].m_genericFlags |= FLAG_UNLOCKED_CLASSIC;
								m_worlds[ w ].m_numClassicUnlocked++;
								someGameData.UnlockLevelBanner( w, l );

								// Achievements

								if( w == 1 )
								{
									m_achievements.Award( ACHIEVEMENT_A_WHOLE_NEW_WORLD );
								}
							}
						}
					}
				}
			}
			public void UpdateChallengeMedals( GameData.Game someGameData, PlayData.Game somePlayData )
			{
				// Counts every stored medal mask, including the level the caller has just updated.
				uint numMedalsTotal = MedalsCollected();

				// Check if any subsequent levels unlocked

				for( int w = 0; w < NUM_WORLDS; w++ )
				{
					for( int l = m_worlds[ w ].m_numChallengeUnlocked; l < NUM_LEVELS_PER_WORLD; l++ )
					{
						if( numMedalsTotal >= someGameData.m_worlds[ w ].m_levels[ l ].m_medalsRequired )
						{
							m_worlds[ w ].m_levels[ l ].m_genericFlags |= FLAG_UNLOCKED_CHALLENGE;
							m_worlds[ w ].m_numChallengeUnlocked++;
							someGameData.UnlockLevelBanner( (uint)w, (uint)l );
						}
					}
				}
			}

			/// <summary>
			/// Recounts from the per-level gem masks, independently of the running
			/// m_numGemsCollected counters.
			/// </summary>
			public uint GemsCollected()
			{
				uint retVal = 0;
				for( int w = 0; w < NUM_WORLDS; w++ )
				{
					for( int l = 0; l < NUM_LEVELS_PER_WORLD; l++ )
					{
						retVal += GemFlagsToCount( m_worlds[ w ].m_levels[ l ].m_classicGems );
					}
				}
				return retVal;
			}
			public uint MedalsCollected()
			{
				uint retVal = 0;
				for( int w = 0; w < NUM_WORLDS; w++ )
				{
					for( int l = 0; l < NUM_LEVELS_PER_WORLD; l++ )
					{
						retVal += GemFlagsToCount( m_worlds[ w ].m_levels[ l ].m_challengeMedals );
					}
				}
				return retVal;
			}

			public void ClassicLevelCompleted( GameData.Game someGameData, PlayData.Game somePlayData )
			{
				Level level = m_worlds[ ( int )somePlayData.m_world ].m_levels[ ( int )somePlayData.m_level ];

				// Mark down that the level has been finished

				level.m_genericFlags |= FLAG_COMPLETED_CLASSIC;

				// Mark down which gems have been collected

				byte diff = ( byte )( somePlayData.m_gemFlags & ~level.m_classicGems );
				m_worlds[ ( int )somePlayData.m_world ].m_numGemsCollected += ( ushort )GemFlagsToCount( diff );

				level.m_classicGems |= somePlayData.m_gemFlags;
				// Keeps the best banana and spline percentages across runs.
				level.m_bananaPercent = Math.Max( level.m_bananaPercent, somePlayData.m_bananaPercent );
				level.m_splinePercent = Math.Max( level.m_splinePercent, somePlayData.m_splinePercent );

				// Perfect needs all five gems in this single run plus over 99 percent for both
				// bananas and splines. Once set, it is cleared only by ResetGemsCollected.
				if( ( level.m_genericFlags & FLAG_COMPLETED_PERFECT ) == 0 )
				{
					if( GemFlagsToCount( somePlayData.m_gemFlags ) == NUM_GEMS_PER_LEVEL )
					{
						if( somePlayData.m_bananaPercent > 99 && somePlayData.m_splinePercent > 99 )
						{
							level.m_genericFlags |= FLAG_COMPLETED_PERFECT;
						}
					}
				}

				// Achievements

				uint unlockedCount = 0;
				uint numCompletedWith1 = 0;
				uint numCompletedWith5 = 0;
				uint numCompletedPerfect = 0;

				// Counts only levels unlocked in classic mode.
				for( int world = 0; world < NUM_WORLDS; world++ )
				{
					for( int lvl = 0; lvl < NUM_LEVELS_PER_WORLD; lvl++ )
					{
						if( ( m_worlds[ world ].m_levels[ lvl ].m_genericFlags & FLAG_UNLOCKED_CLASSIC ) != 0 )
						{
							unlockedCount++;

							// Check how many gems collected
							uint gemsCollected = GemFlagsToCount( m_worlds[ world ].m_levels[ lvl ].m_classicGems );
							if( gemsCollected >= 1 )
							{
								numCompletedWith1++;
							}
							if( gemsCollected >= NUM_GEMS_PER_LEVEL )
							{
								numCompletedWith5++;
							}

							if( ( m_worlds[ world ].m_levels[ lvl ].m_genericFlags & FLAG_COMPLETED_PERFECT ) != 0 )
							{
								numCompletedPerfect++;
							}
						}
					}
				}

				uint bananaPercent = somePlayData.m_bananaPercent;
				// 75 falls between the below-50 and exactly-100 checks in LevelEndClassic, so
				// neither banana award fires.
				if( somePlayData.m_world == 0 && somePlayData.m_level == 0 )
				{
					// The first level never earns a banana percentage achievement
					bananaPercent = 75;
				}

				// The count of unlocked levels is passed as the first argument.
				m_achievements.LevelEndClassic( unlockedCount, numCompletedWith1, numCompletedWith5, numCompletedPerfect, bananaPercent );

				// Only the highest tier reached is considered. For example 20 levels with a gem
				// offers Super Chuck if it is not owned, and no Lindy offer is made in the same
				// call.
				if( numCompletedWith1 >= 24 )
				{
					if( m_purchases.HasPurchasedCostume( IAP_COSTUMES_SUPER_LINDY ) == false )
					{
						Bonus.StartChimp( IAP_COSTUMES_SUPER_LINDY );
					}
				}
				else if( numCompletedWith1 >= 16 )
				{
					if( m_purchases.HasPurchasedCostume( IAP_COSTUMES_SUPER_CHUCK ) == false )
					{
						Bonus.StartChimp( IAP_COSTUMES_SUPER_CHUCK );
					}
				}
				else if( numCompletedWith1 >= 8 )
				{
					if( m_purchases.HasPurchasedCostume( IAP_COSTUMES_LINDY ) == false )
					{
						Bonus.StartChimp( IAP_COSTUMES_LINDY );
					}
				}
			}
			public void ChallengeLevelCompleted( GameData.Game someGameData, PlayData.Game somePlayData )
			{
				Level level = m_worlds[ ( int )somePlayData.m_world ].m_levels[ ( int )somePlayData.m_level ];

				// Mark down that the level has been finished

				level.m_genericFlags |= FLAG_COMPLETED_CHALLENGE;

				// Mark down which challenge medals have been collected

				uint challengeMask = ( uint )( 1 << ( int )somePlayData.m_challenge );
				if( ( level.m_challengeMedals & challengeMask ) == 0 )
				{
					level.m_challengeMedals |= ( byte )challengeMask;
					UpdateChallengeMedals( someGameData, somePlayData );
				}

				// Achievements

				string challengeMode = someGameData.m_worlds[ ( int )somePlayData.m_world ].m_levels[ ( int )somePlayData.m_level ].m_challenges[ ( int )somePlayData.m_challenge ].m_type;

				uint numCompletedWith1 = 0;
				uint numCompletedWith5 = 0;
				uint challengeTypeComplete = 0;
				uint challengeTypeTotal = 0;

				uint medalTotal = 0;

				// The medal tallies cover only unlocked levels. The same-type tally below covers
				// all 48 levels whether unlocked or not.
				for( uint world = 0; world < NUM_WORLDS; world++ )
				{
					for( uint lvl = 0; lvl < NUM_LEVELS_PER_WORLD; lvl++ )
					{
						if( ( m_worlds[ world ].m_levels[ lvl ].m_genericFlags & FLAG_UNLOCKED_CHALLENGE ) != 0 )
						{
							// Check how many gems collected
							uint medalsCollected = GemFlagsToCount( m_worlds[ world ].m_levels[ lvl ].m_challengeMedals );
							if( medalsCollected >= 1 )
							{
								numCompletedWith1++;
							}
							if( medalsCollected >= NUM_CHALLENGES_PER_LEVEL )
							{
								numCompletedWith5++;
							}

							medalTotal += medalsCollected;
						}

						// Which type was completed of the same type?
						for( uint chal = 0; chal < NUM_CHALLENGES_PER_LEVEL; chal++ )
						{
							if( ( someGameData.m_worlds[ world ].m_levels[ lvl ].m_challenges[ chal ].m_type == challengeMode ) )
							{
								challengeTypeTotal++;
								if( ( m_worlds[ world ].m_levels[ lvl ].m_challengeMedals & ( 1 << ( int )chal ) ) != 0 )
								{
									challengeTypeComplete++;
								}
							}
						}
					}
				}

				// Fires only when the total is exactly 10.
				if( medalTotal == 10 )
				{
					m_achievements.Award( ACHIEVEMENT_TEN_OF_THE_BEST );
				}

				m_achievements.LevelEndChallenge( numCompletedWith1, numCompletedWith5, challengeMode, challengeTypeComplete, challengeTypeTotal );
			}

			// Returns: Whether the next level (in world and level order) is available
			public bool IsNextLevelAvailable( PlayData.Game somePlayData )
			{
				uint w = somePlayData.m_world;		// Start world index
				uint l = somePlayData.m_level;		// Start Level index

				// Increment level index

				l++;

				// Check if next world is needed

				if( l == NUM_LEVELS_PER_WORLD )
				{
					l = 0;
					w++;
				}

				if( w < NUM_WORLDS )
				{
					// Chooses the unlock bit that matches the mode of the finished play.
					uint tool = ( uint )( somePlayData.m_mode == PlayData.MODE_CLASSIC ? FLAG_UNLOCKED_CLASSIC : FLAG_UNLOCKED_CHALLENGE );
					return ( ( m_worlds[ w ].m_levels[ l ].m_genericFlags & tool ) != 0 );
				}

				return false;
			}

			/// <summary>
			/// Counts levels with the classic unlock bit across 4 worlds of 12 levels each.
			/// </summary>
			public int NumUnlockedClassic()
			{
				int numUnlocked = 0;
				for( int w = 0; w < NUM_PLAYABLE_CLASSIC_WORLDS; w++ )
				{
					for( int l = 0; l < NUM_PLAYABLE_CLASSIC_LEVELS / NUM_PLAYABLE_CLASSIC_WORLDS; l++ )
					{
						if( (m_worlds[w].m_levels[l].m_genericFlags & FLAG_UNLOCKED_CLASSIC) != 0 )
						{
							numUnlocked++;
						}
					}
				}

				return numUnlocked;
			}
			public int NumUnlockedChallenge()
			{
				int numUnlocked = 0;
				for( int w = 0; w < NUM_PLAYABLE_CHALLENGE_WORLDS; w++ )
				{
					for( int l = 0; l < NUM_PLAYABLE_CHALLENGE_LEVELS / NUM_PLAYABLE_CHALLENGE_WORLDS; l++ )
					{
						if( (m_worlds[w].m_levels[l].m_genericFlags & FLAG_UNLOCKED_CHALLENGE) != 0 )
						{
							numUnlocked++;
						}
					}
				}

				return numUnlocked;
			}
			/// <summary>
			/// Counts levels with the classic completed bit, although the local variable is named
			/// numUnlocked.
			/// </summary>
			public int NumCompletedClassic()
			{
				int numUnlocked = 0;
				for( int w = 0; w < NUM_PLAYABLE_CLASSIC_WORLDS; w++ )
				{
					for( int l = 0; l < NUM_PLAYABLE_CLASSIC_LEVELS / NUM_PLAYABLE_CLASSIC_WORLDS; l++ )
					{
						if( (m_worlds[w].m_levels[l].m_genericFlags & FLAG_COMPLETED_CLASSIC) != 0 )
						{
							numUnlocked++;
						}
					}
				}

				return numUnlocked;
			}

			public void UnlockClassicAll()
			{
				for( int w = 0; w < NUM_PLAYABLE_CLASSIC_WORLDS; w++ )
				{
					UnlockClassicWorld( w );
				}
			}
			public void UnlockChallengeAll()
			{
				for( int w = 0; w < NUM_PLAYABLE_CHALLENGE_WORLDS; w++ )
				{
					UnlockChallengeWorld( w );
				}
			}

			public void UnlockClassicWorld( int aWorld )
			{
				// Setting the count to 12 leaves the unlock scans nothing more to do in this
				// world. No banners are raised here.
				m_worlds[aWorld].m_numClassicUnlocked = NUM_LEVELS_PER_WORLD;
				for( int l = 0; l < NUM_PLAYABLE_CLASSIC_LEVELS / NUM_PLAYABLE_CLASSIC_WORLDS; l++ )
				{
					m_worlds[ aWorld ].m_levels[ l ].m_genericFlags |= FLAG_UNLOCKED_CLASSIC;
				}
			}
			public void UnlockChallengeWorld( int aWorld )
			{
				m_worlds[aWorld].m_numChallengeUnlocked = NUM_LEVELS_PER_WORLD;
				for( int l = 0; l < NUM_PLAYABLE_CHALLENGE_LEVELS / NUM_PLAYABLE_CHALLENGE_WORLDS; l++ )
				{
					m_worlds[ aWorld ].m_levels[ l ].m_genericFlags |= FLAG_UNLOCKED_CHALLENGE;
				}
			}

			public void ResetGemsCollected()
			{
				for( uint w = 0; w < NUM_WORLDS; w++ )
				{
					m_worlds[ w ].m_numGemsCollected = 0;
					for( uint l = 0; l < NUM_LEVELS_PER_WORLD; l++ )
					{
						// Clears the perfect bit along with the gems. Unlock and completion flags
						// and the unlock counts stay.
						m_worlds[ w ].m_levels[ l ].m_genericFlags &= ( byte )( 0xFF & ~FLAG_COMPLETED_PERFECT );
						m_worlds[ w ].m_levels[ l ].m_classicGems = 0;
					}
				}
			}
			public void ResetMedalsCollected()
			{
				for( uint w = 0; w < NUM_WORLDS; w++ )
				{
					for( uint l = 0; l < NUM_LEVELS_PER_WORLD; l++ )
					{
						// Clears only the medal masks. Unlock flags and the challenge unlock
						// counts remain.
						m_worlds[ w ].m_levels[ l ].m_challengeMedals = 0;
					}
				}
			}
		}
	}
}
