/*
 * Loads tier files from serialized .bin resources and caches them by name. QueueLoadTier loads on
 * the calling thread through LoadIniFile, which renders the loading screen, deserializes with
 * XSerializer, fixes remix flags and optionally mirrors along X, then stores the result.
 * GetIniFile reads that cache under a lock, and ClearLoadedFiles empties it.
 */
using System.Collections.Generic;
using System.Threading;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using System.IO;

using Polenter.Serialization;
using Evteto.GameFiles;

namespace Evteto
{
	public class AsyncLoader
	{
		//////////////////////////////////////////////////////////////
		private static Thread mThread;

		static Queue<string> mLoadQueue = new Queue<string>();
		static Dictionary<string, TierIniFile> mLoadedQueue = new Dictionary<string, TierIniFile>();

		public static void Initialise()
		{
		}

		public static void Shutdown()
		{
		}

		public static void QueueLoadTier( string name, bool flipX )
		{
			// A name that is already cached is skipped, so a later call with a different flipX
			// keeps the first version.
			if(!mLoadedQueue.ContainsKey(name))
			{
				TierIniFile ini = LoadIniFile( name, flipX );
				mLoadedQueue.Add(name, ini);
			}
		}


		public static TierIniFile GetIniFile(string name)
		{
			while(true)
			{
				lock(mLoadedQueue)
				{
					TierIniFile ini;
					bool hadKey = mLoadedQueue.TryGetValue(name, out ini);
					// An unknown name returns null at once, while a present but null entry makes
					// the loop sleep 100 ms and check again.
					if(!hadKey) return null;
					if(ini!=null) return ini;
				}
				Thread.Sleep(100);
			}
		}

		public static void ClearLoadedFiles()
		{
			// After clearing, later QueueLoadTier calls load their files from disk again.
			lock(mLoadedQueue)
			{
				mLoadedQueue.Clear();
			}
		}

		//////////////////////////////////////////////////////////////
		private static TierIniFile LoadIniFile( string name, bool flipX )
		{
			// Render the loading screen
			Globals.m_loadingAppState.DoLoadingRender();

			TierIniFile ini = null;
			// For example, the name "tier1" reads /Application/Resources_bin/tier1.bin.
			string filepath = "/Application/Resources_bin/" + name + ".bin";

			// Create serializer
			XSerializer serializer = new XSerializer();

			// Read back
            using (FileStream read = File.OpenRead(filepath))
            {
                ini = (TierIniFile)serializer.Deserialize(read, null);
            }

			// Fixup remix flags...
			ini.FixupRemixFlags();

			// Finally, flip the ini if needed
			if(flipX) ini.FlipX();

			return ini;
		}
	}
}
