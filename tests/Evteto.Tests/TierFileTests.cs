/*
 * Checks the binary tier files in two ways. BuildBinaryIniFiles must write exactly two .bin tiers,
 * each byte-equal to its shipped copy. A tier processed from its ini text must also survive a
 * round trip through XSerializer. The test reaches XSerializer by reflection, looking it up by
 * name in the game assembly and creating it with a non-public constructor allowed. The copy is
 * compared with the original field by field, and then its parent lookup and refined types are
 * checked.
 */
using System;
using System.IO;
using System.Reflection;
using Evteto;
using Evteto.GameFiles;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The tier files: the binary copies AppMain.BuildBinaryIniFiles writes, which the level
	/// loader reads back through XSerializer.
	/// </summary>
	public class TierFileTests
	{
		/// <summary>
		/// BuildBinaryIniFiles writes /Documents/Resources_bin; the shipped
		/// Application/Resources_bin is a copy of what it writes.
		/// </summary>
		[Fact]
		public void BuiltBinaryTiersEqualTheShippedOnes()
		{
			TestGame.Boot();
			AppMain.BuildBinaryIniFiles();

			string[] built = Directory.GetFiles("/Documents/Resources_bin/env/tiers", "*.bin", SearchOption.AllDirectories);
			string[] shipped = Directory.GetFiles("/Application/Resources_bin/env/tiers", "*.bin", SearchOption.AllDirectories);
			// The count of two is fixed here, so adding or removing a tier file means changing it.
			Assert.Equal(2, built.Length);
			Assert.Equal(built.Length, shipped.Length);
			for (int i = 0; i < built.Length; i++)
			{
				// Stripping "/Documents/" leaves the path from Resources_bin down, so the same
				// path under "/Application/" names the shipped copy.
				string name = built[i].Substring("/Documents/".Length);
				Assert.Equal(File.ReadAllBytes(built[i]), File.ReadAllBytes("/Application/" + name));
			}
		}

		[Fact]
		public void SerializedTierReadsBackTheSame()
		{
			TestGame.Boot();
			// 7 is the UID given here, which the copy must carry back; Process parses the file
			// before it is serialized.
			TierIniFile tier = new TierIniFile("env/tiers/jungle/climb.ini", 7);
			tier.Process();

			Type serializerType = typeof(AppMain).Assembly.GetType("Evteto.XSerializer");
			// Passing true lets Activator use a non-public constructor.
			object serializer = Activator.CreateInstance(serializerType, true);
			MemoryStream stream = new MemoryStream();
			serializerType.GetMethod("Serialize").Invoke(serializer, new object[] { tier, stream, null });
			// The stream must be rewound, or Deserialize would start at the end of what was just
			// written.
			stream.Position = 0;
			TierIniFile copy = (TierIniFile)serializerType.GetMethod("Deserialize").Invoke(serializer, new object[] { stream, null });

			Assert.Equal(7u, copy.UID);
			Assert.Equal(tier.GetNumEntries(), copy.GetNumEntries());
			for (int i = 0; i < tier.GetNumEntries(); i++)
			{
				TierIniFile.Entry entry = tier.GetEntry(i);
				TierIniFile.Entry entryCopy = copy.GetEntry(i);
				Assert.Equal(entry.m_name, entryCopy.m_name);
				Assert.Equal(entry.m_nameLocal, entryCopy.m_nameLocal);
				Assert.Equal(entry.m_type, entryCopy.m_type);
				Assert.Equal(entry.m_source, entryCopy.m_source);
				Assert.Equal(entry.m_parent, entryCopy.m_parent);
				Assert.Equal(entry.m_position, entryCopy.m_position);
				Assert.Equal(entry.m_scale, entryCopy.m_scale);
				Assert.Equal(entry.m_remixFlags, entryCopy.m_remixFlags);
			}
			// The hive's nest still finds its parent; the types were refined from the objects file.
			TierIniFile.Entry nest = copy.GetEntry(FindEntry(copy, "hive1_nest"));
			// Same, not Equal: FindParent on the copy must return the very entry object the copy
			// holds for "hive1".
			Assert.Same(copy.GetEntry(FindEntry(copy, "hive1")), copy.FindParent(ref nest));
			Assert.Equal(TierIniFile.Type.CRITTER_HORNET, copy.GetEntry(FindEntry(copy, "hive1")).m_type);
			Assert.Equal(TierIniFile.Type.INSTANCE_HAMMOC, copy.GetEntry(FindEntry(copy, "hammock1")).m_type);
		}

		private static int FindEntry(TierIniFile aTier, string aName)
		{
			for (int i = 0; i < aTier.GetNumEntries(); i++)
			{
				if (aTier.GetEntry(i).m_name == aName)
				{
					return i;
				}
			}
			// Returns -1 when no entry has the name, and the callers pass the result straight to
			// GetEntry without checking it.
			return -1;
		}
	}
}
