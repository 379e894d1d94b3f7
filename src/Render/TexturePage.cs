/*
 * Builds a page of named sprite frames from an ini definition and a set of numbered texture
 * plates, and looks frames up by name. Load reads the definition through Ini.Load and loads one
 * texture per plate. It then turns each line's pixel rectangle into normalised UVs on its plate.
 * Spare null slots after the loaded frames can be claimed later with AddFrame. Sort orders the
 * in-use frames by name hash once, after which FindFrame switches from a linear scan to a binary
 * search. The two-count constructor, with SetTexture and SetFrame, fills a page by hand instead.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto;

namespace Render
{
    public class TexturePage
    {
        /// <summary>
        /// One sprite: a lowercased name with its string hash for lookup, the plate texture,
        /// normalised UV corners, and pixel sizes.
        /// </summary>
        public class Frame
        {
            public string m_name;
            public int m_hash;
            public PSMTexture m_texture;
            public Mesh m_mesh;
            public Vector2 m_uv0;
            public Vector2 m_uv1;
            public Vector2 m_offset;
            public Vector2 m_size;  // mesh size
            public Vector2 m_origSize;  // size pre any fudging with 144 vs 128 pixel poster sizes
        }

        /// <summary>
        /// Counts frames in use; the spare slots after them are counted by m_extraFrames.
        /// </summary>
        public ushort m_numFrames;
        public ushort m_numTextures;
        public ushort m_extraFrames;
        /// <summary>
        /// Set once by Sort and read by FindFrame to choose between binary and linear search.
        /// </summary>
        public bool m_sorted;
        public Frame[] m_frames;
        public PSMTexture[] m_textures;

        public TexturePage()
        {
            m_numFrames = 0;
            m_numTextures = 0;
            m_extraFrames = 0;
            m_sorted = false;
            m_frames = null;
            m_textures = null;
        }

        public TexturePage(string aDefFile, string aPlateFile, string aPlateExtension)
    	{
            m_numFrames = 0;
            m_numTextures = 0;
            m_extraFrames = 0;
            m_sorted = false;
            m_frames = null;
            m_textures = null;
            // Passes no spare frames, so AddFrame on a page built this way returns null.
            Load(aDefFile, aPlateFile, aPlateExtension, 0);
    	}

        public void Load(string anIniName, string aTextureName, string aTextureExtension, uint aNumExtraFrames)
        {
            // Load ini file
            string filename = anIniName + ".ini";
            Ini.Load ini = new Ini.Load(filename);
            // Process must run before the plate count and the lines below are read.
            ini.Process();

            // One texture per plate number from 0 to the highest plate used; for example, plates 0
            // to 2 give 3 textures.
            m_numTextures = (ushort)ini.GetNumPlates();
            m_textures = new PSMTexture[m_numTextures];

            for(uint loop = 0; loop < m_numTextures; loop++)
            {
                // update loading screen
                if(Globals.m_bootAppState != null)
                {
                    Globals.m_bootAppState.DoLoadingRender();
                }
                // Plate numbers are zero-padded to two digits. Name "ui", extension "png" and
                // plate 3 give "/Application/Resources/ui03.png", while plate 100 would give
                // "100".
                filename = "/Application/Resources/" +
                aTextureName +
                loop.ToString("00") +
                "." +
                aTextureExtension;

                // create texture
                PixelFormat fmt = PixelFormat.Rgba4444;
                // The first matching rule wins. The default is Rgba4444, the background prefix
                // gets Rgb565, and the trees prefix and names ending in ingame, boot or frontend
                // get full Rgba.
                if( aTextureName.StartsWith("env/objects/background") ) {
                    fmt = PixelFormat.Rgb565;
                }
                else if( aTextureName.StartsWith("env/objects/trees") ) {
                    fmt = PixelFormat.Rgba;
                }
                else if( aTextureName.EndsWith("ingame") ) {
                    fmt = PixelFormat.Rgba;
                }
                else if( aTextureName.EndsWith("boot") ) {
                    fmt = PixelFormat.Rgba;
                }
                else if( aTextureName.EndsWith("frontend") ) {
                    fmt = PixelFormat.Rgba;
                }
                m_textures[loop] = AllocationTracker.LoadTexture(filename,fmt);
            }

            m_numFrames = 0;
            m_extraFrames = (ushort) aNumExtraFrames;
            m_sorted = false;
            // Spare slots sit after the loaded frames and stay null until AddFrame creates them.
            m_frames = new Frame[ini.m_numLines + aNumExtraFrames];
            for(uint loop = 0; loop < ini.m_numLines; loop++)
            {
                Ini.Line line = ini.GetLine((int)loop);
                // m_plate is within range because m_textures was sized from the highest plate in
                // the same ini.
                PSMTexture texture = m_textures[line.m_plate];
                // The pixel rectangle becomes UV corners. Position (64,32) and size (32,16) on a
                // 256 by 128 plate give uv0 (0.25,0.25) and uv1 (0.375,0.375).
                int maxx = line.m_pos_x + line.m_size_x;
                int maxy = line.m_pos_y + line.m_size_y;
                Vector2 uv0 = new Vector2(line.m_pos_x,line.m_pos_y);
                Vector2 uv1 = new Vector2(maxx,maxy);

                // normalise uv texcoords
                uv0.X = uv0.X/ texture.Width;
                uv0.Y = uv0.Y/ texture.Height;
                uv1.X = uv1.X/ texture.Width;
                uv1.Y = uv1.Y/ texture.Height;

                // Add stuff to frame
                m_frames[loop] = new Frame();
                // Names are lowercased to match the lowercasing in FindFrame. A line without a
                // name gets "uknwn" plus its index, for example "uknwn7".
                m_frames[loop].m_name = (line.m_name != null)?(line.m_name.ToLower()):"uknwn"+loop.ToString();
                // Sort and the binary search order by this hash, so it must come from the same
                // lowercased string that FindFrame hashes.
                m_frames[loop].m_hash = m_frames[loop].m_name.GetHashCode();
                m_frames[loop].m_texture = texture;
                m_frames[loop].m_mesh = null;
                m_frames[loop].m_uv0 = uv0;
                m_frames[loop].m_uv1 = uv1;
                m_frames[loop].m_offset = line.m_offset;
                m_frames[loop].m_size = new Vector2((float)line.m_size_x,(float)line.m_size_y);
                m_frames[loop].m_origSize = new Vector2((float)line.m_origSize_x, (float)line.m_origSize_y);

                m_numFrames++;
            }
        }

        /// <summary>
        /// Sorts the frames in use by name hash, once only, so FindFrame can binary search; spare
        /// slots stay after them. Frame indexes change, so indexes taken before sorting no longer
        /// refer to the same frames.
        /// </summary>
        public void Sort()
        {
            if(!m_sorted)
            {
                // The flag is set before sorting, so later calls do nothing, even after AddFrame
                // appends frames.
                m_sorted = true;
                // Only the first m_numFrames entries are sorted, leaving null spare slots at the
                // end. Array.Sort is not stable, so frames with equal hashes may end up in any
                // order.
                Array.Sort( m_frames, 0, m_numFrames, new CompareFrame() );
            }
        }

        public void Unload()
        {
            // With m_numFrames at 0, FindFrame returns null afterwards without reading the cleared
            // frame array. The texture array itself is kept, and each slot is passed by ref to
            // AllocationTracker.DisposeTexture.
            m_frames = null;
            m_numTextures = 0;
            m_numFrames = 0;
            for (int i = 0; i < m_textures.Length; i++)
            {
                AllocationTracker.DisposeTexture(ref m_textures[i]);
            }
        }

        public Frame FindFrame(string aName)
        {
            if(aName == null) return null;
            // Lowercasing here matches the names stored by Load, so "Walk" finds "walk".
            string lowerName = aName.ToLower();
            int hash = lowerName.GetHashCode();
            // if sorted we can do a binary search
            if(m_sorted)
            {
                // The search orders by hash and compares names for equality. Frames that share a
                // hash, or frames added after the sort, can send it the wrong way and return
                // null.
                int start = 0;
                int end = m_numFrames-1;
                while(start <= end)
                {
                    // With 7 frames the first probe is index 3; the search then narrows to 0 to 2
                    // or 4 to 6 depending on the hash comparison.
                    int mid = (start + end) >> 1;
                    if(lowerName == m_frames[mid].m_name) return m_frames[mid];
                    if(hash < m_frames[mid].m_hash)
                    {
                        end = mid-1;
                    }
                    else
                    {
                        start = mid+1;
                    }
                }
            }
            else
            {
                // otherwise do a linear search
                for(uint loop = 0; loop < m_numFrames; loop++)
                {
                    // Frames made by the two-count constructor or by AddFrame have no name until a
                    // caller sets one, so this check skips them.
                    if(m_frames[loop].m_name != null && 
                        lowerName == m_frames[loop].m_name) return m_frames[loop];
                }
            }
            return null;
        }

        public TexturePage(uint aNumTextures, uint aNumFrames)
        {
            // Every frame slot is created with zeroed vectors and a null name and counts as in
            // use, so AddFrame returns null. Texture slots stay null until SetTexture fills them.
            m_numFrames = (ushort)aNumFrames;
            m_numTextures = (ushort)aNumTextures;
            m_extraFrames = 0;
            m_sorted = false;
            m_frames = new Frame[aNumFrames];
            for (uint loop = 0; loop < aNumFrames; loop++)
            {
                m_frames[loop] = new Frame();

                m_frames[loop].m_offset = new Vector2(0,0);
                m_frames[loop].m_origSize = new Vector2(0,0);
                m_frames[loop].m_size = new Vector2(0,0);
                m_frames[loop].m_uv0 = new Vector2(0,0);
                m_frames[loop].m_uv1 = new Vector2(0,0);
            }
            m_textures = new PSMTexture[aNumTextures];
        }

        public void SetTexture(uint anIndex, PSMTexture aTexture)
        {
            m_textures[anIndex] = aTexture;
        }

        public Frame SetFrame(uint anIndex)
        {
            // Returns the frame object itself so the caller can fill its fields in place.
            return m_frames[anIndex];
        }

        /// <summary>
        /// Returns a new, empty frame in the next spare slot, or null once all spare slots are
        /// used. If the page was sorted, a frame added afterwards is not in hash order.
        /// </summary>
        public Frame AddFrame()
        {
            Frame f = null;
            if(m_extraFrames > 0)
            {
                // The new frame takes the slot at m_numFrames. With 10 loaded frames and 2 spare,
                // two calls fill slots 10 and 11, and a third returns null.
                f = m_frames[m_numFrames] = new Frame();
                m_extraFrames--;
                m_numFrames++;
            }
            return f;
        }

        public uint GetNumFrames()
        {
            return m_numFrames;
        }

        public int GetIndex(Frame aFrame)
        {
            // Searches the whole array by reference, spare slots included. A null argument matches
            // the first empty spare slot if there is one, and -1 means no match.
            for( int loop = 0; loop < m_frames.Length; loop++)
            {
                if(m_frames[loop] == aFrame) return loop;
            }
            return -1;
        }

        public Frame GetFrame(uint anIndex)
        {
            return m_frames[anIndex];
        }

        public PSMTexture GetTexture(uint anIndex)
        {
            return m_textures[anIndex];
        }

        class CompareFrame : System.Collections.Generic.IComparer<Frame>
        {
            #region IComparer members
            int System.Collections.Generic.IComparer<Frame>.Compare(Frame x, Frame y)
            {
                // Orders by name hash only; frames with equal hashes, or where either name is
                // null, compare as equal.
                if(x.m_name == null || y.m_name == null) return 0;
                if(x.m_hash < y.m_hash) return -1;
                if(x.m_hash > y.m_hash) return 1;
                return 0;
            }
            #endregion
        };
    }
}
