using System;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// Builds the game objects of one tier file into the map.
	/// </summary>
	public static class Tier
	{
		/// <summary>
		/// Builds the entries of the tier aName (queued before with AsyncLoader.QueueLoadTier)
		/// that this play keeps (IsKept), placed by aConfig: each through the factory of its
		/// type, added to the object manager, given the movement its spline entry names, then
		/// linked to the object its parent entry made. The chimp start sets the map's start
		/// position and makes the monkey there; hammocks and pickups count themselves in the map.
		/// </summary>
		public static void Load(string aName, MapConfig aConfig, uint aRemix)
		{
			TierIniFile tier = AsyncLoader.GetIniFile(aName);
			Map map = Map.Fetch();
			GameObj[] objects = new GameObj[tier.GetNumEntries()];

			for (int i = 0; i < tier.GetNumEntries(); i++)
			{
				TierIniFile.Entry entry = tier.GetEntry(i);
				if (!IsKept(entry.m_remixFlags, aRemix))
				{
					continue;
				}

				GameObj obj = null;
				EnvObject envObject = EnvObject.Find(entry.m_source);
				switch (entry.m_type)
				{
				case TierIniFile.Type.TYPE_CHIMPSTART:
					map.SetStartPos(EnvObject.GetMapPos(entry.m_position, entry.IsFlipTierX(), aConfig));
					obj = new MonkeyObj(map.GetStartPos());
					break;
				case TierIniFile.Type.INSTANCE_HAMMOC:
					obj = HammocObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.INSTANCE_PICKUP:
					obj = PickupObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.INSTANCE_CAMERA:
					obj = CameraObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.INSTANCE_LANDSCAPE:
				case TierIniFile.Type.INSTANCE_BACKGROUND:
					obj = BackgroundObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.INSTANCE_FLOWER:
					obj = FlowerObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.CRITTER_NESTBIRD1:
				case TierIniFile.Type.CRITTER_NESTBIRD2:
					obj = CritterNestBird1Obj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.CRITTER_TURRETBIRD:
					obj = CritterTurretBirdObj.Create(tier, entry, aConfig);
					break;
				case TierIniFile.Type.CRITTER_HORNET:
					obj = CritterHiveObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.INSTANCE_POD:
				case TierIniFile.Type.INSTANCE_SPIKE:
					obj = SpikeObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.CRITTER_CATERPILLAR:
					obj = CritterCaterpillarObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.CRITTER_CHIMP:
					obj = CritterChimpObj.Create(ref tier, ref entry, ref aConfig);
					break;
				case TierIniFile.Type.CRITTER_BEETLE:
					obj = CritterBeetleObj.Create(ref tier, ref entry, ref aConfig);
					break;
				}

				if (obj != null)
				{
					if (entry.m_spline != null)
					{
						GameObjSpline spline = GameObjSpline.Create(envObject, tier, entry, aConfig);
						if (spline != null)
						{
							obj.SetSpline(spline);
						}
					}
					Globals.m_gameObjManager.AddObj(obj);
					objects[i] = obj;
				}
			}

			for (int i = 0; i < tier.GetNumEntries(); i++)
			{
				TierIniFile.Entry entry = tier.GetEntry(i);
				if (objects[i] != null && entry.m_parent != null)
				{
					TierIniFile.Entry parentEntry = tier.FindParent(ref entry);
					for (int j = 0; j < tier.GetNumEntries(); j++)
					{
						if (tier.GetEntry(j) == parentEntry && objects[j] != null)
						{
							objects[i].SetParent(objects[j]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Whether an entry with the remix flags someEntryFlags is in the play whose map entry
		/// gives aRemix. In both, the low 16 bits are remix bits and the high 16 challenge bits
		/// (bit 1 &lt;&lt; ChallengeMode.INDEX_*; classic play is INDEX_GEM_QUEST). An entry is
		/// kept when it shares a challenge bit with the play and, if it has remix bits, shares
		/// one with the map entry too.
		/// </summary>
		public static bool IsKept(uint someEntryFlags, uint aRemix)
		{
			if ((someEntryFlags & aRemix & 0xFFFF0000u) == 0)
			{
				return false;
			}
			uint remix = someEntryFlags & 0xFFFFu;
			return remix == 0 || (remix & aRemix) != 0;
		}
	}
}
