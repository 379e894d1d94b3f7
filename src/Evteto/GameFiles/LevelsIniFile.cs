/*
 * Parses a level list from an INI-style text resource into fixed arrays of world and level
 * entries, and serves lookups from those arrays. Process reads the file line by line and skips
 * lines starting with ';'. On a "[world" or "[level m" header it creates the next entry and passes
 * the lines below it to ProcessLineWorld or ProcessLineLevel until the next header or comment
 * line. ProcessSection and the ProcessLine override route "key = value" lines through the shared
 * m_section, m_currentWorld and m_currentLevel state. Each world lists level filenames, and
 * GetLevelEntry finds a level by comparing that name with each level's m_filenameHashRev.
 */
using System;

namespace Evteto.GameFiles
{
    public class LevelsIniFile : IniFile
    {
        public static int MAX_FILENAME_LEN = 64;
        /// <summary>
        /// Read when the constructor sizes m_levels, and again by ProcessSection as its cap on the
        /// level count.
        /// </summary>
        public static int MAX_PARSED_LEVELS = 64;

        public LevelsIniFile(string aFilename) : base(aFilename)
        {
            // Slots start null; Process creates each entry when it reads that entry's header.
            m_worlds = new WorldEntry[8];
            m_levels = new LevelEntry[MAX_PARSED_LEVELS];
        }

        public int GetNumWorlds() { return m_numWorlds; }
        public int GetNumLevels() { return m_numLevels; }

		/// <summary>
		/// anIndex is zero-based and is matched against the one-based m_number, so index 0 finds
		/// world 1. Process numbers worlds 1, 2, 3 in file order, so index i normally finds
		/// m_worlds[i]. An index with no match returns the last parsed world.
		/// </summary>
		public WorldEntry GetWorldEntry(int anIndex)
		{
			for (int i = 0; i < m_numWorlds; i++)
			{
				if (m_worlds[i].m_number == (anIndex+1))
					return m_worlds[i];
			}
			return m_worlds[m_numWorlds-1]; // try and return the last one!
		}

		public LevelEntry GetLevelEntry(WorldEntry aWorld, int anIndex)
		{
			// The index is clamped by the total level count, not by this world's m_numLevels: with
			// 3 levels parsed, anIndex 5 reads slot 3 of the world's list. The name is compared
			// with ==, an ordinal string match, and no match falls back to the last parsed level.
			string rev = aWorld.m_levelNamesRev[Math.Min(anIndex, m_numLevels)];

			for (int i = 0; i < m_numLevels; i++)
			{
				if (rev == m_levels[i].m_filenameHashRev)
				{
					return m_levels[i];
				}
			}

			return m_levels[m_numLevels-1]; // try and return the last one!
		}

        protected void ProcessSection(string aLine)
        {
            // Every header resets the section first, so ProcessLine drops the lines under a header
            // that is neither world nor level.
            m_section = Section.UNKNOWN_SECTION;
            m_data = 0;

            // Splits around the '=' and any spaces beside it: "world = 2" gives ["world", "2"].
            string[] sections = System.Text.RegularExpressions.Regex.Split(aLine, @"\s*=\s*");

            // Special cases
            if (sections[0] == "world")
            {
                // At most four worlds are taken here. Later world headers leave m_section unknown,
                // so their lines are dropped.
                if (m_numWorlds == 4)
                   return;
                m_section = Section.SECTION_WORLD;
                m_currentWorld = m_worlds[m_numWorlds];
                // Convert.ToInt32 throws if the value isn't an integer.
                m_currentWorld.m_number = Convert.ToInt32(sections[1]);
                m_numWorlds++;
            }
            else if (sections[0] == "level")
            {
                // Once MAX_PARSED_LEVELS levels exist, later level headers are ignored the same
                // way.
                if (m_numLevels == MAX_PARSED_LEVELS)
                    return;

                m_section = Section.SECTION_LEVEL;
                m_currentLevel = m_levels[m_numLevels];
                m_currentLevel.m_filename = GetTrimmedName(sections[1]);
                // The lookup key equals the filename, so a world's level list must name each level
                // exactly as written here.
                m_currentLevel.m_filenameHashRev = m_currentLevel.m_filename;
                m_numLevels++;
            }
        }

        protected override void ProcessLine(string aLine)
        {
            // Lines are routed by the section that the last header set; in UNKNOWN_SECTION they
            // are dropped.
            switch (m_section)
            {
                case Section.SECTION_WORLD:
                    ProcessLineWorld(aLine);
                    break;
                case Section.SECTION_LEVEL:
                    ProcessLineLevel(aLine);
                    break;
            }
        }

        /// <summary>
        /// Handles one "key = value" line of the current world; unknown keys are ignored. Keys must
        /// match exactly, with no leading spaces, because only the '=' and the spaces around it are
        /// split off.
        /// </summary>
        private void ProcessLineWorld(string aLine)
        {
            string[] data = System.Text.RegularExpressions.Regex.Split(aLine, @"\s*=\s*");

            if (data[0] == "name")
            {
                m_currentWorld.m_name = Convert.ToString(data[1]);
            }
            else if (data[0] == "levels")
            {
                // Each "levels" line appends to the world's list, so several lines add up: "levels
                // = m01, m02" adds two names. The array holds 12 names in total, and a 13th raises
                // IndexOutOfRangeException.
                string[] levels = System.Text.RegularExpressions.Regex.Split(data[1], @"\s*,\s*");
                for (int i = 0; i < levels.Length; i++)
                {
                    m_currentWorld.m_levelNamesRev[m_currentWorld.m_numLevels] = Convert.ToString(levels[i]);
                    m_currentWorld.m_numLevels++;
                }
            }
            else if (data[0] == "unlock")
            {
                // Values under "unlock" append to m_levelGems the same way, up to 12 in total, and
                // each must parse as an unsigned integer.
                string[] levels = System.Text.RegularExpressions.Regex.Split(data[1], @"\s*,\s*");
                for (int i = 0; i < levels.Length; i++)
                {
                    m_currentWorld.m_levelGems[m_currentWorld.m_numGems] = Convert.ToUInt32(levels[i]);
                    m_currentWorld.m_numGems++;
                }
            }
        }

        private void ProcessLineLevel(string aLine)
        {
            string[] data = System.Text.RegularExpressions.Regex.Split(aLine, @"\s*=\s*");
            // Only the name and challenge keys are read; other keys are ignored.
            switch (data[0])
            {
                case "name":
                    m_currentLevel.m_name = Convert.ToString(data[1]);
                    break;
                case "challenge":
                    // A challenge is type, remixOff, remixOn, numNanas, then up to six data
                    // values. "challenge = time, 1, 2, 3, 10, 20" stores type "time", remixOff 1,
                    // remixOn 2, numNanas 3, m_data[0] 10 and m_data[1] 20. The first four fields
                    // are required, or indexing throws.
                    string[] challengeData = System.Text.RegularExpressions.Regex.Split(data[1], @"\s*,\s*");
                    // Post-increment uses the current count as the slot and then raises it;
                    // Process gives each level eight slots.
                    int id = m_currentLevel.m_numChallenges++;
                    m_currentLevel.m_challenges[id] = new ChallengeEntry();
                    m_currentLevel.m_challenges[id].m_type = Convert.ToString(challengeData[0]);
                    m_currentLevel.m_challenges[id].m_remixOff = (ushort)Convert.ToUInt32(challengeData[1]);
                    m_currentLevel.m_challenges[id].m_remixOn = (ushort)Convert.ToUInt32(challengeData[2]);
                    m_currentLevel.m_challenges[id].m_numNanas = Convert.ToUInt32(challengeData[3]);
                    // Values past the sixth are ignored, and missing ones leave zeros in m_data.
                    for (int i = 0; i < 6 && challengeData.Length > (i + 4); i++)
                    {
                        m_currentLevel.m_challenges[id].m_data[i] = (ushort)Convert.ToUInt32(challengeData[i + 4]);
                    }
                    break;
            }
        }

        public override void Process()
        {
            // The path is fixed under /Application/Resources/, with m_filename appended unchanged.
            System.IO.TextReader file = new System.IO.StreamReader("/Application/Resources/" + m_filename);

            String line;
            while ((line = file.ReadLine()) != null)
            {
                if (!line.StartsWith(";")) // its not a comment!
                {
                    // Non-comment lines outside a section, and headers of any other kind, fall
                    // through and are skipped.
                    if (line.StartsWith("["))
                    {
                        // its a section!
                        if (line.StartsWith("[world"))
                        {
                            m_section = Section.SECTION_WORLD;

                            // Each world header fills the next slot with a new entry. The text
                            // after "[world" is not read: m_number is the slot index plus one.
                            m_worlds[m_numWorlds] = new WorldEntry();

                            m_currentWorld = m_worlds[m_numWorlds];
                            m_currentWorld.m_number = (m_numWorlds + 1);
                            m_numWorlds++;

                            bool done = false;
                            while (done == false)
                            {
                                // A world section ends at the next '[' or ';' line. Peeking for
                                // '[' stops before the next header, so the outer loop reads it.
                                if (file.Peek() == '[')
                                {
                                    break;
                                }
                                // Lines read here never reach the outer loop, so they always stay
                                // with this world.
                                string l = file.ReadLine();
                                if (l == null || l.StartsWith(";"))
                                {
                                    break;
                                }

                                ProcessLineWorld(l);
                            }
                        }
                        else if( line.StartsWith("[level m") )
                        {
                            m_section = Section.SECTION_LEVEL;

                            m_levels[m_numLevels] = new LevelEntry();

                            m_currentLevel = m_levels[m_numLevels];
                            // Replaces the default five-slot array with eight slots, so a level
                            // can hold up to eight challenge lines.
                            m_currentLevel.m_challenges = new ChallengeEntry[8];
                            // Drops the seven-character "[level " prefix and the last character:
                            // "[level m01]" has 11 characters and gives Substring(7, 3) = "m01".
                            m_currentLevel.m_filename = line.Substring(7, line.Length - 8);
                            m_currentLevel.m_filenameHashRev = m_currentLevel.m_filename;

                            // Level lines run until null, a '[' line or a ';' line. The peek after
                            // each processed line stops before the next header so that the outer
                            // loop reads it.
                            line = file.ReadLine();
                            while (line != null && !line.StartsWith("[") && !line.StartsWith(";") )
                            {
                                ProcessLineLevel(line);
                                if( file.Peek() == '[' )
                                    break;
                                line = file.ReadLine();
                            }

                            m_levels[m_numLevels] = m_currentLevel;
                            m_numLevels++;
                        }
                    }
                }
            }
            // Signal that we're done
            file.Close();
        }

        public class WorldEntry
        {
            public int m_number;
            public string m_name;
            /// <summary>
            /// Filenames of this world's levels in list order, looked up by GetLevelEntry;
            /// m_numLevels counts the filled slots.
            /// </summary>
            public string[] m_levelNamesRev = new string[12];
            public int m_numLevels;
            public uint[] m_levelGems = new uint[12];
            public int m_numGems;
        };

        public class ChallengeEntry
        {
            public string m_type;
            public uint m_numNanas;
            public ushort m_remixOff;
            public ushort m_remixOn;
            public ushort[] m_data = new ushort[6];
        };

        public class LevelEntry
        {
            public string m_filename;
            public string m_filenameHashRev;
            public string m_name;
            public ushort m_numChallenges;
            /// <summary>
            /// Process replaces this five-slot default with eight slots.
            /// </summary>
            public ChallengeEntry[] m_challenges = new ChallengeEntry[5];
        };

        public enum Section
        {
            UNKNOWN_SECTION = 0,

            SECTION_WORLD = 1,
            SECTION_LEVEL = 2,
        };

        Section m_section;
        public ushort m_data;

        public WorldEntry m_currentWorld;
        public LevelEntry m_currentLevel;

        public int m_numWorlds;
        public WorldEntry[] m_worlds;

        public int m_numLevels;
        public LevelEntry[] m_levels;
    };
}
