/*
 * Holds the fixed layout of the game: 4 worlds of 12 levels, each level with 5 challenges whose
 * data slots are addressed by the CHALLENGE_DATA_ constants. Game.Initialise processes levels.ini
 * through GameFiles.LevelsIniFile, then copies each world and level entry into these arrays. Any
 * level that lists fewer challenges is padded with default time-attack ones, so afterwards every
 * world, level and challenge slot is filled. Game.UnlockLevelBanner reads the level titles built
 * this way, so it depends on Initialise having run first.
 */
namespace Evteto
{
	public class GameData
	{
		public class Challenge
		{
			public string m_type;
			public uint m_numNanas;
			public ushort m_remixOff;
			public ushort m_remixOn;
			/// <summary>
			/// Six slots (NUM_CHALLENGE_DATA): slot 0 is CHALLENGE_DATA_COUNT and slots 1 to 5 are
			/// TIME1 to TIME5; any slot not set stays 0.
			/// </summary>
			public ushort[] m_data = new ushort[NUM_CHALLENGE_DATA];
		}

		public class Level
		{
			public string m_filename;
			public string m_titleString;
			public ushort m_gemsRequired;
			public ushort m_medalsRequired;
			public Challenge[] m_challenges = new Challenge[NUM_CHALLENGES_PER_LEVEL];
		}

		public class World
		{
			public string m_titleString;
			public Level[] m_levels = new Level[NUM_LEVELS_PER_WORLD];
		}

		public const int NUM_WORLDS = 4;
  		public const int NUM_LEVELS_PER_WORLD = 12;

		public const int NUM_GEMS_PER_LEVEL = 5;		// aka: Challenges

		public const int NUM_CHALLENGES_PER_LEVEL = 5;	// depends on # gems in a level

		public const int MAX_FILENAME_LEN = 64;

		public const int CHALLENGE_DATA_COUNT = 0;
		public const int CHALLENGE_DATA_TIME1 = 1;
		public const int CHALLENGE_DATA_TIME2 = 2;
		public const int CHALLENGE_DATA_TIME3 = 3;
		public const int CHALLENGE_DATA_TIME4 = 4;
		public const int CHALLENGE_DATA_TIME5 = 5;
		public const int NUM_CHALLENGE_DATA = (CHALLENGE_DATA_TIME5 + 1);
		
		public class Game
		{
			public World[] m_worlds = new World[NUM_WORLDS];

			public void Initialise()
			{
				GameFiles.LevelsIniFile lif = new GameFiles.LevelsIniFile("levels.ini");
				lif.Process();
				
				for(int n=0; n!=NUM_WORLDS; n++)
				{
					GameFiles.LevelsIniFile.WorldEntry w = lif.GetWorldEntry(System.Math.Min(n, lif.GetNumWorlds()));

					m_worlds[n] = new World();
					m_worlds[n].m_titleString = w.m_name;
					
					for(int m=0; m!=NUM_LEVELS_PER_WORLD; m++)
					{
						GameFiles.LevelsIniFile.LevelEntry lev = lif.GetLevelEntry(w, m);

						m_worlds[n].m_levels[m] = new GameData.Level();
						m_worlds[n].m_levels[m].m_filename = lev.m_filename;
						m_worlds[n].m_levels[m].m_titleString = lev.m_name;
						m_worlds[n].m_levels[m].m_gemsRequired = (ushort)w.m_levelGems[m];
						m_worlds[n].m_levels[m].m_medalsRequired = (ushort)w.m_levelGems[m];
						
						int cnt = 0;
						// Copies the challenges the file lists. cnt is declared outside the loop
						// so the padding loop below continues where this one stops; for example, a
						// level listing 3 challenges gets slots 0 to 2 from the file and slots 3
						// and 4 padded.
						for(; cnt<lev.m_numChallenges; cnt++)
						{
							m_worlds[n].m_levels[m].m_challenges[cnt] = new Challenge();
							m_worlds[n].m_levels[m].m_challenges[cnt].m_type = lev.m_challenges[cnt].m_type;
							m_worlds[n].m_levels[m].m_challenges[cnt].m_remixOn = lev.m_challenges[cnt].m_remixOn;
							m_worlds[n].m_levels[m].m_challenges[cnt].m_remixOff = lev.m_challenges[cnt].m_remixOff;
							m_worlds[n].m_levels[m].m_challenges[cnt].m_numNanas = lev.m_challenges[cnt].m_numNanas;
							for(int a=0; a!=NUM_CHALLENGE_DATA; a++)
							{
								m_worlds[n].m_levels[m].m_challenges[cnt].m_data[a] = lev.m_challenges[cnt].m_data[a];
							}
						}

						// pad out the rest
						for(; cnt<NUM_CHALLENGES_PER_LEVEL; cnt++)
						{
							m_worlds[n].m_levels[m].m_challenges[cnt] = new Challenge();
							m_worlds[n].m_levels[m].m_challenges[cnt].m_type = "timeattack";
							m_worlds[n].m_levels[m].m_challenges[cnt].m_remixOn = 0;
							m_worlds[n].m_levels[m].m_challenges[cnt].m_remixOff = 0;
							m_worlds[n].m_levels[m].m_challenges[cnt].m_numNanas = (10000);
							// Only TIME1 is set, to 50; the other five data slots keep the 0 they
							// were created with.
							m_worlds[n].m_levels[m].m_challenges[cnt].m_data[CHALLENGE_DATA_TIME1] = (50 * 1);
						}
					}
				}		
			}
			
			public void UnlockLevelBanner(uint aWorld, uint aLevel)
			{
				string str = null;
				// Pieces are buffered in order: the unlocked_level text, a divider, the level
				// title looked up by its m_titleString key, then another divider, before the
				// buffered banner is added. aWorld must be below 4 and aLevel below 12, or the
				// array access throws.
				str = Banner.Buffer(str, Globals.m_langDatabase.FindString("unlocked_level"));
				str = Banner.Buffer(str, Globals.m_bannerDivide);
				str = Banner.Buffer(str, Globals.m_langDatabase.FindString(m_worlds[aWorld].m_levels[aLevel].m_titleString));
				str = Banner.Buffer(str, Globals.m_bannerDivide);
				Banner.AddBufferedBanner();					
			}
		}
	}
}
