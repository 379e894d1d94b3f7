/*
 * Reads a sprite-sheet definition in ini form into fixed arrays of sections and frame lines, which
 * TexturePage.Load turns into texture frames. The constructor sizes both arrays from the base
 * class counts. Each "[" line then opens a Section, and each other line fills the next Line;
 * m_currentSection and m_currentLine are the shared cursors. ProcessEnded trims the counts to what
 * was stored, and m_maxPlate gathers the highest plate index so GetNumPlates can say how many
 * textures to load.
 */
using System;
using System.Text.RegularExpressions;
using Evteto;

using Sce.PlayStation.Core;

namespace Ini
{
    class Load : IniFile
    {
        public static int maxSections = 20;
        public static int maxLines = 100;

        /// <summary>
        /// Start as the counts reported by the base class and are replaced in ProcessEnded by the
        /// number of entries actually stored.
        /// </summary>
        public int m_numSections;
        public int m_numLines;
        public Section [] m_sections;
        public Line [] m_lines;
        /// <summary>
        /// Both cursors start at -1 so the first increment lands on index 0; each then points at
        /// the last entry written.
        /// </summary>
        public int m_currentSection;
        public int m_currentLine;
        /// <summary>
        /// Highest plate number seen in any line; it stays 0 when no line was read, so GetNumPlates
        /// then reports 1.
        /// </summary>
        public uint m_maxPlate;

	    public Load(string aFilename) : base(aFilename)
        {
            m_numSections = GetSectionCount();
            m_numLines = GetLineCount();
            m_sections = null;
            m_lines = null;
            m_maxPlate = 0;
            m_sections = new Section[m_numSections];
            m_lines = new Line[m_numLines];
            m_currentSection = -1;
            m_currentLine = -1;
        }

        ~Load()
        {
        }

        /// <summary>
        /// Opens the next section and stores the whole header line, brackets included, as its name.
        /// The section's first frame is the line stored next, at m_currentLine + 1. When that index
        /// is past the line count, as for a trailing empty section, m_frameIndex stays -1.
        /// </summary>
        public void ProcessSection(string aLine)
        {
            m_currentSection++;
            m_sections[m_currentSection].m_name = aLine;
            m_sections[m_currentSection].m_frameIndex = -1;
            m_sections[m_currentSection].m_numFrames = 0;
            int index = m_currentLine+1;
            if (index < m_numLines)
            {
                m_sections[m_currentSection].m_frameIndex = index;
            }
        }

        /// <summary>
        /// Header lines go to ProcessSection and any other line is a frame of the current section,
        /// so a frame line before the first header indexes section -1 and throws.
        /// </summary>
        protected override void ProcessLine(string aLine)
        {
            if (aLine.StartsWith("["))
            {
                ProcessSection(aLine);
                return;
            }

            // record the number of frmes in the current section.  So we can tell when we're in a new section
            m_sections[m_currentSection].m_numFrames++;

            m_currentLine++;
            // Split the name from the rest
            string[] tokens = Regex.Split(aLine, "\\s*=\\s*");
            // Split the rest
            string[] fields = Regex.Split(tokens[1], "\\s*,\\s*");

            // Fields 0 to 6 are required: position x and y, size x and y, offset x and y, then
            // plate. Convert.ToUInt32 throws on a negative or non-numeric plate.
            uint plate = Convert.ToUInt32(fields[6]);

            if (plate >m_maxPlate)
            {
                m_maxPlate = plate;
            }

            int origSize_x = 0;
            int origSize_y = 0;
            // Original size needs at least nine fields; with fewer, both values stay 0.
            if (fields.Length > 8)
            {
                origSize_x = Convert.ToInt32(fields[7]);
                origSize_y = Convert.ToInt32(fields[8]);
            }

            // Duration is scaled by 1/60, so the default 1 becomes about 0.0167 and a field of 6
            // becomes 0.1.
            float duration = 1.0f;
            if (fields.Length > 9)
            {
                duration = Convert.ToSingle(fields[9]);
            }
            duration *= 1.0f / 60.0f;
            
            m_lines[m_currentLine].m_name = tokens[0];
            m_lines[m_currentLine].m_pos_x = Convert.ToInt32(fields[0]);
            m_lines[m_currentLine].m_pos_y = Convert.ToInt32(fields[1]);
            m_lines[m_currentLine].m_size_x = Convert.ToInt32(fields[2]);
            m_lines[m_currentLine].m_size_y = Convert.ToInt32(fields[3]);
            m_lines[m_currentLine].m_offset = new Vector2( Convert.ToSingle(fields[4]) , Convert.ToSingle(fields[5]) );
            m_lines[m_currentLine].m_plate = (int ) plate;
            m_lines[m_currentLine].m_origSize_x = origSize_x;
            m_lines[m_currentLine].m_origSize_y = origSize_y;
            m_lines[m_currentLine].m_duration = duration;
        }

        /// <summary>
        /// Turns the last written cursors into counts; for example, cursors at 11 and 2 give 12
        /// lines and 3 sections.
        /// </summary>
        protected override void ProcessEnded()
        {
            m_numLines = m_currentLine +1;
            m_numSections = m_currentSection +1;
        }

        /// <summary>
        /// Plates are numbered from 0, so a highest plate of 3 gives 4; unused numbers below the
        /// maximum still count.
        /// </summary>
        public uint GetNumPlates()
        {
            return  m_maxPlate +1;
        }

        public Line GetLine(int aFrame)
        {
            // The argument is a position in the whole line array, not a frame number within one
            // section.
            return m_lines[aFrame];
        }

        public Section GetSection(int aSection)
        {
            return m_sections[aSection];
        }
    } // class Load
} // namespace Ini
// EOF
