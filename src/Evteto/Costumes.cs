/*
 * Keeps at most one chimp costume texture page loaded at a time, tracked by a static index and
 * page. Load first unregisters and unloads the previous page from Meshes, then loads the new page
 * from a folder derived from the index, registers it and finalises the meshes.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;

namespace Evteto
{
	public class Costumes
	{
        /// <summary>
        /// -1 means no costume page is loaded.
        /// </summary>
        public static int		s_loadedIndex = -1;
        public static Render.TexturePage	s_loadedPage = null;
		
		public static bool IsLoaded(int aCostumeIndex)
		{
			return aCostumeIndex == s_loadedIndex;
		}
		
		public static void Load(int aCostumeIndex)
		{
            if (IsLoaded(aCostumeIndex) == false)
            {
                // The page is registered under the tag's hash plus the index, so removal must use
                // the same key formula as AddPage.
                if (s_loadedIndex >= 0)
                {
                    Meshes.RemovePage((uint)("CHMP".GetHashCode() + s_loadedIndex));
                    s_loadedPage.Unload();
                    s_loadedPage = null;
                    s_loadedIndex = -1;
                }

                // A negative index only unloads, leaving nothing loaded.
                if (aCostumeIndex >= 0)
                {
                    string chimpFolder = Globals.m_folders[Globals.FOLDER_CHARS] + "/chimp";
                    // Index 0 uses ".../chimp/chimp", while index 2 uses ".../chimp3/chimp".
                    if (aCostumeIndex > 0)
                        chimpFolder += (1 + aCostumeIndex);
                    chimpFolder += "/chimp";

                    s_loadedIndex = aCostumeIndex;
                    s_loadedPage = Globals.LoadTexturePage(chimpFolder);
                    Meshes.AddPage((uint)("CHMP".GetHashCode() + aCostumeIndex), s_loadedPage);
                    Meshes.Finalise();
                }

            }
		}

        public static Render.TexturePage GetTexturePage()
        {
            return s_loadedPage;
        }
	}
}
