/*
 * Tracks the current play session: the selected world, level and challenge, the mode, and per-run
 * progress such as gem flags and percentages. Initialise sets the boot defaults and Reset clears
 * per-run progress. The Set...Mode methods switch mode, and quick play picks a random level and
 * challenge.
 */
using Sce.PlayStation.Core;

namespace Evteto
{
	public class PlayData
	{
		public const int MODE_UNKNOWN = 0;
		public const int MODE_CLASSIC = 1;
		public const int MODE_CHALLENGE = 2;
		
		public const int INVALID_CHALLENGE = 255;

		public class Game
		{
			public ushort m_world;
			public ushort m_level;
			public ushort m_mode;
			public byte m_challenge;
			public bool m_quickPlay;
			
			public ushort m_lastChallengeLevel;
			public ushort m_lastChallengeIndex;
			
			public byte m_gemFlags;
			public byte m_bananaPercent;
			public byte m_splinePercent;
			public bool m_completed;
			
			public void Initialise()		// at boot
			{
				m_world = 0;
				m_level = 0;
				m_mode = MODE_UNKNOWN;
				m_challenge = INVALID_CHALLENGE;
				m_quickPlay = false;
			}

			public void Reset(SaveData.Game someSaveData)	// for a new game
			{
				m_gemFlags = 0;
				m_bananaPercent = 0;
				m_splinePercent = 0;
				m_completed = false;
			}
			
			/// <summary>
			/// Moves to the next level, rolling over to level 0 of the next world after level 11;
			/// for example, world 1 level 11 becomes world 2 level 0. From world 3 level 11 the
			/// next world would be 4, so the method returns false and leaves the position
			/// unchanged.
			/// </summary>
			public bool IncLevel()
			{
				uint w = m_world, lev = m_level;
				
				lev += 1;
				if(lev == GameData.NUM_LEVELS_PER_WORLD)
				{
					lev = 0;
					w += 1;
				}
				
				if(w < GameData.NUM_WORLDS)
				{
					m_world = (ushort)w;
					m_level = (ushort)lev;
					return true;
				}
				return false;
			}

			public void SetClassicMode()
			{
				m_mode = MODE_CLASSIC;
				m_challenge = INVALID_CHALLENGE;
				m_quickPlay = false;
			}
			
			public void SetChallengeMode(uint aChallenge)
			{
				m_mode = MODE_CHALLENGE;
				m_challenge = (byte)aChallenge;
				m_quickPlay = false;
			}
			
			public void SetQuickPlayMode(uint aNumLevelsAvailable)
			{
				uint randomLevel = m_lastChallengeLevel, randomIndex = m_lastChallengeIndex;
				
				// avoid last random level being the same and avoid too many loops
				for(uint i=0u, c=300u; i!=c && (randomLevel == m_lastChallengeLevel && randomIndex == m_lastChallengeIndex); i++)
				{
					randomLevel = Random.U32(aNumLevelsAvailable);
					randomIndex = Random.U32(GameData.NUM_CHALLENGES_PER_LEVEL);
				}
				m_lastChallengeLevel = (ushort)randomLevel;
				m_lastChallengeIndex = (ushort)randomIndex;
				
				m_mode = MODE_CHALLENGE;
				m_quickPlay = true;
				m_world = (ushort)(randomLevel/GameData.NUM_LEVELS_PER_WORLD);
				m_level = (ushort)(randomLevel % GameData.NUM_LEVELS_PER_WORLD);
				m_challenge = (byte)randomIndex;
			}
		}		
	}
}
