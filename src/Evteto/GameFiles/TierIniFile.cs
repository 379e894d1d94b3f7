/*
 * Parses a tier file in which each bracketed section starts a new Entry and the key=value lines
 * after it fill that entry. The constructor sizes the entry array from the base section count.
 * ProcessEnded then turns the generic instance and critter types into specific ones and indexes
 * splines by local name. The UID is appended to entry names and to spline references, so
 * references resolve against splines of the same UID. Remix flags keep remix bits in the low 16
 * bits and the challenge mask in the high 16.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sce.PlayStation.Core;

namespace Evteto.GameFiles
{
	public class TierIniFile : IniFile
	{
		/// <summary>
		/// ENABLE_DEFAULT stays unless an "enable" line overrides it with true or false.
		/// </summary>
		[Serializable]
		public enum Enable
		{
			ENABLE_DEFAULT,
			ENABLE_OVERRIDE_FALSE,
			ENABLE_OVERRIDE_TRUE
		}

		/// <summary>
		/// Built from an "animtweak" line, where the delay is already multiplied by the animation
		/// tick step.
		/// </summary>
		public class Tweak
		{
			public string m_name;
			public float m_delay;
			public float m_scale;

			public float Delay
			{
				get
				{
					return m_delay;
				}
				set
				{
					m_delay = value;
				}
			}

			public string Name
			{
				get
				{
					return m_name;
				}
				set
				{
					m_name = value;
				}
			}

			public float Scale
			{
				get
				{
					return m_scale;
				}
				set
				{
					m_scale = value;
				}
			}

			/// <summary>
			/// A shallow copy is enough because the fields are a string and floats.
			/// </summary>
			public TierIniFile.Tweak Clone()
			{
				return (TierIniFile.Tweak)MemberwiseClone();
			}
		}

		/// <summary>
		/// One per section, filled field by field by ProcessLine and typed finally by ProcessEnded.
		/// </summary>
		public class Entry
		{
			/// <summary>
			/// Holds the GENERAL_FLAG_ bits; Clone gives a copy its own instance.
			/// </summary>
			public Bits.Flags m_generalFlags = new Bits.Flags();

			public TierIniFile.Type m_type;

			public TierIniFile.Enable m_enable;

			public string m_name;

			public string m_nameLocal;

			public Vector3 m_position;

			public Vector3 m_targetPos;

			public Vector2 m_targetRectPos;

			public Vector2 m_targetRecSize;

			public float m_rotation;

			public Vector2 m_rectPos;

			public Vector2 m_rectSize;

			public float m_scale;

			public string m_source;

			public string m_parent;

			public string m_spline;

			public string m_splineBlend;

			/// <summary>
			/// Low 16 bits come from "remix" lines and the high 16 bits from "challenge" or the
			/// challenge mask.
			/// </summary>
			public uint m_remixFlags;

			/// <summary>
			/// Fixed four slots; m_numTweaks counts how many are filled from index 0.
			/// </summary>
			public TierIniFile.Tweak[] m_tweaks = new TierIniFile.Tweak[4];

			public ushort m_numTweaks;

			public ushort m_numSplineEntries;

			/// <summary>
			/// Control points from a "pos" line, filled only for spline entries.
			/// </summary>
			public Vector3[] m_splineEntries;

			public bool IsFlipEntryX()
			{
				return m_generalFlags.Test(GENERAL_FLAG_ENTRY_X);
			}

			public bool IsFlipTierX()
			{
				return m_generalFlags.Test(GENERAL_FLAG_TIER_X);
			}

			public bool HasRect()
			{
				return m_generalFlags.Test(GENERAL_FLAG_HAS_RECT);
			}

			public bool HasSpikes()
			{
				return m_generalFlags.Test(GENERAL_FLAG_HAS_SPIKES);
			}

			public bool IsDoubleScore()
			{
				return m_generalFlags.Test(GENERAL_FLAG_DOUBLE_SCORE);
			}

			public bool StopSolid()
			{
				return m_generalFlags.Test(GENERAL_FLAG_STOP_SOLID);
			}

			/// <summary>
			/// Returns a constant, not m_source; use Source for the parsed value.
			/// </summary>
			public string GetSourceName()
			{
				return "NONE";
			}

			public string GetParentName()
			{
				return "NONE";
			}

			public Vector3 GetOriginalPos()
			{
				return Globals.gZeroVec3f;
			}

			public string GetEntryName()
			{
				return "NONE";
			}

			/// <summary>
			/// MemberwiseClone shares reference fields, so the flags and tweak array are rebuilt so
			/// that changes on the copy don't reach the original; m_splineEntries stays shared.
			/// </summary>
			public TierIniFile.Entry Clone()
			{
				TierIniFile.Entry entry = (TierIniFile.Entry)MemberwiseClone();
				entry.m_generalFlags = new Bits.Flags();
				entry.m_generalFlags.FlagsAccessor = m_generalFlags.FlagsAccessor;
				entry.m_tweaks = new TierIniFile.Tweak[m_tweaks.Length];
				for (int i = 0; i < m_tweaks.Length; i++)
				{
					if (m_tweaks[i] != null)
					{
						entry.m_tweaks[i] = m_tweaks[i].Clone();
					}
				}
				return entry;
			}

			public TierIniFile.Enable Enable
			{
				get
				{
					return m_enable;
				}
				set
				{
					m_enable = value;
				}
			}

			public Bits.Flags GeneralFlags
			{
				get
				{
					return m_generalFlags;
				}
				set
				{
					m_generalFlags = value;
				}
			}

			public string Name
			{
				get
				{
					return m_name;
				}
				set
				{
					m_name = value;
				}
			}

			public string NameLocal
			{
				get
				{
					return m_nameLocal;
				}
				set
				{
					m_nameLocal = value;
				}
			}

			public ushort NumSplineEntries
			{
				get
				{
					return m_numSplineEntries;
				}
				set
				{
					m_numSplineEntries = value;
				}
			}

			public ushort NumTweaks
			{
				get
				{
					return m_numTweaks;
				}
				set
				{
					m_numTweaks = value;
				}
			}

			public string Parent
			{
				get
				{
					return m_parent;
				}
				set
				{
					m_parent = value;
				}
			}

			public Vector3 Position
			{
				get
				{
					return m_position;
				}
				set
				{
					m_position = value;
				}
			}

			public Vector2 RectPos
			{
				get
				{
					return m_rectPos;
				}
				set
				{
					m_rectPos = value;
				}
			}

			public Vector2 RectSize
			{
				get
				{
					return m_rectSize;
				}
				set
				{
					m_rectSize = value;
				}
			}

			public float Rotation
			{
				get
				{
					return m_rotation;
				}
				set
				{
					m_rotation = value;
				}
			}

			public float Scale
			{
				get
				{
					return m_scale;
				}
				set
				{
					m_scale = value;
				}
			}

			public string Source
			{
				get
				{
					return m_source;
				}
				set
				{
					m_source = value;
				}
			}

			public string Spline
			{
				get
				{
					return m_spline;
				}
				set
				{
					m_spline = value;
				}
			}

			public string SplineBlend
			{
				get
				{
					return m_splineBlend;
				}
				set
				{
					m_splineBlend = value;
				}
			}

			public uint RemixFlags
			{
				get
				{
					return m_remixFlags;
				}
				set
				{
					m_remixFlags = value;
				}
			}

			public Vector3[] SplineEntries
			{
				get
				{
					return m_splineEntries;
				}
				set
				{
					m_splineEntries = value;
				}
			}

			public Vector3 TargetPos
			{
				get
				{
					return m_targetPos;
				}
				set
				{
					m_targetPos = value;
				}
			}

			public Vector2 TargetRecSize
			{
				get
				{
					return m_targetRecSize;
				}
				set
				{
					m_targetRecSize = value;
				}
			}

			public Vector2 TargetRectPos
			{
				get
				{
					return m_targetRectPos;
				}
				set
				{
					m_targetRectPos = value;
				}
			}

			public TierIniFile.Tweak[] Tweaks
			{
				get
				{
					return m_tweaks;
				}
				set
				{
					m_tweaks = value;
				}
			}

			public TierIniFile.Type Type
			{
				get
				{
					return m_type;
				}
				set
				{
					m_type = value;
				}
			}
		}

		/// <summary>
		/// The TYPE_ values come from a "type" line; ProcessEnded replaces instance and critter
		/// types with INSTANCE_ and CRITTER_ values.
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// MAX_NUM_TWEAKS shares the value 4 with TYPE_CHIMPSTART, which comes after UNKNOWN =
			/// 0.
			/// </summary>
			MAX_NUM_TWEAKS = 4,
			UNKNOWN = 0,
			TYPE_INSTANCE,
			TYPE_CRITTER,
			TYPE_SPLINE,
			TYPE_CHIMPSTART,
			INSTANCE_LANDSCAPE,
			INSTANCE_HAMMOC,
			INSTANCE_PICKUP,
			INSTANCE_POD,
			INSTANCE_REBOUND,
			INSTANCE_PLUNGER,
			INSTANCE_BACKGROUND,
			INSTANCE_SPIKE,
			INSTANCE_FLOWER,
			INSTANCE_CAMERA,
			INSTANCE_IGNORED,
			CRITTER_NESTBIRD1,
			CRITTER_NESTBIRD2,
			CRITTER_TURRETBIRD,
			CRITTER_CATERPILLAR,
			CRITTER_CHIMP,
			CRITTER_BEETLE,
			CRITTER_FROG,
			CRITTER_HORNET,
			CRITTER_SPIDER,
			CRITTER_BACKGROUND
		}

		/// <summary>
		/// Distinct powers of two, so they combine in one flag set.
		/// </summary>
		public const int GENERAL_FLAG_ENTRY_X = 1;

		public const int GENERAL_FLAG_TIER_X = 2;

		public const int GENERAL_FLAG_HAS_RECT = 4;

		public const int GENERAL_FLAG_HAS_SPIKES = 8;

		public const int GENERAL_FLAG_DOUBLE_SCORE = 16;

		public const int GENERAL_FLAG_STOP_SOLID = 32;

		private int m_entryIndex;

		private int m_numEntries;

		private TierIniFile.Entry[] m_entries;

		/// <summary>
		/// Appended to section names and spline references to make local names.
		/// </summary>
		private uint m_uid;

		/// <summary>
		/// Keyed by m_nameLocal and filled in ProcessEnded.
		/// </summary>
		private Dictionary<string, TierIniFile.Entry> m_splineEntries;

		/// <summary>
		/// Leaves every field at its default, including a null spline dictionary, until set through
		/// the properties.
		/// </summary>
		public TierIniFile() : base("")
		{
		}

		public int EntryIndex
		{
			get
			{
				return m_entryIndex;
			}
			set
			{
				m_entryIndex = value;
			}
		}

		public int NumEntries
		{
			get
			{
				return m_numEntries;
			}
			set
			{
				m_numEntries = value;
			}
		}

		public TierIniFile.Entry[] Entries
		{
			get
			{
				return m_entries;
			}
			set
			{
				m_entries = value;
			}
		}

		public uint UID
		{
			get
			{
				return m_uid;
			}
			set
			{
				m_uid = value;
			}
		}

		public Dictionary<string, TierIniFile.Entry> SplineEntries
		{
			get
			{
				return m_splineEntries;
			}
			set
			{
				m_splineEntries = value;
			}
		}

		/// <summary>
		/// Keys are local names (name plus UID), the same form m_spline is stored in.
		/// </summary>
		public TierIniFile.Entry FindSpline(string aName)
		{
			if (aName == null)
			{
				return null;
			}
			if (m_splineEntries.ContainsKey(aName))
			{
				return m_splineEntries[aName];
			}
			return null;
		}

		/// <summary>
		/// m_entryIndex starts at -1 because ProcessSection increments before writing, which puts
		/// the first section at slot 0.
		/// </summary>
		public TierIniFile(string aFilename, uint aUid) : base(aFilename)
		{
			m_numEntries = 0;
			m_entries = null;
			m_uid = aUid;
			m_splineEntries = new Dictionary<string, TierIniFile.Entry>(128);
			m_numEntries = GetSectionCount();
			m_entries = new TierIniFile.Entry[m_numEntries];
			m_entryIndex = -1;
		}

		public int GetNumEntries()
		{
			return m_numEntries;
		}

		public TierIniFile.Entry GetEntry(int anIndex)
		{
			return m_entries[anIndex];
		}

		/// <summary>
		/// Wraps into [0, 360): -90 becomes 270 and 450 becomes 90.
		/// </summary>
		private float GetRotation(float aValue)
		{
			while (aValue < 0f)
			{
				aValue += 360f;
			}
			while (aValue >= 360f)
			{
				aValue -= 360f;
			}
			return aValue;
		}

		/// <summary>
		/// With UID 3, a section named tree gets the local name "tree3".
		/// </summary>
		protected void ProcessSection(string aLine)
		{
			m_entryIndex++;
			m_entries[m_entryIndex] = new TierIniFile.Entry();
			string trimmedName = GetTrimmedName(aLine);
			m_entries[m_entryIndex].m_name = trimmedName;
			m_entries[m_entryIndex].m_nameLocal = trimmedName + m_uid;
			// Puts the current challenge mask in the high half; binary builds clear it to 0.
			m_entries[m_entryIndex].m_remixFlags = Globals.m_gameAppState.GetChallengeMask() << 16;
			if (AppMain.IsBuildingBinaryIniFiles)
			{
				m_entries[m_entryIndex].m_remixFlags = 0u;
			}
		}

		/// <summary>
		/// An entry whose value is at most 65535 has an empty high half, so the mask is ORed in
		/// there: remix 3 with mask 5 gives 0x00050003. Entries already given a challenge are left
		/// alone.
		/// </summary>
		public void FixupRemixFlags()
		{
			for (int i = 0; i < m_numEntries; i++)
			{
				if (m_entries[i].m_remixFlags <= 65535u)
				{
					m_entries[i].m_remixFlags |= Globals.m_gameAppState.GetChallengeMask() << 16;
				}
			}
		}

		/// <summary>
		/// Matches the exact, case-sensitive name only.
		/// </summary>
		public void FixupSolidFlag()
		{
			for (int i = 0; i < m_numEntries; i++)
			{
				if (m_entries[i].m_name == "A_vine2_01")
				{
					m_entries[i].m_generalFlags.Set(GENERAL_FLAG_STOP_SOLID);
				}
			}
		}

		/// <summary>
		/// A section line must come before any data line; while m_entryIndex is still -1 the array
		/// index is out of range.
		/// </summary>
		protected override void ProcessLine(string aLine)
		{
			if (aLine.StartsWith("["))
			{
				ProcessSection(aLine);
				return;
			}
			TierIniFile.Entry entry = m_entries[m_entryIndex];
			// A line with no '=' splits into one part and is ignored.
			string[] values = Regex.Split(aLine, "\\s*=\\s*");
			if (values.Length == 1)
			{
				return;
			}
			string[] fields = Regex.Split(values[1], "\\s*,\\s*");
			// Keys match case-insensitively, and unknown keys are ignored.
			switch (values[0].ToLower())
			{
			case "type":
				entry.m_type = GetType(values[1]);
				break;
			case "subtype":
				// Only wins if no later "type" line overwrites it.
				if (values[1].ToLower() == "chimpstart")
				{
					entry.m_type = TierIniFile.Type.TYPE_CHIMPSTART;
				}
				break;
			case "position":
				GetVector3(ref entry.m_position, fields, 0);
				break;
			case "rotation":
			{
				// Uses the second and third components. When the third is 180 or -180 the angle is
				// mirrored: "0, 30, 180" and "0, 30, -180" both give 150, and "0, -30, 0" gives
				// 330.
				float angle = float.Parse(fields[1]);
				if (float.Parse(fields[2]) == 180f)
				{
					angle = 180f - angle;
				}
				else if (float.Parse(fields[2]) == -180f)
				{
					angle = -(angle - 180f);
				}
				entry.m_rotation = GetRotation(angle);
				break;
			}
			case "scale":
				entry.m_scale = float.Parse(fields[0]);
				break;
			case "source":
				entry.m_source = fields[0];
				break;
			case "parent":
				entry.m_parent = fields[0];
				break;
			case "spline":
				// Given the UID suffix so it matches the spline dictionary keys.
				entry.m_spline = fields[0] + m_uid;
				break;
			case "remix":
				// Repeated remix lines accumulate by OR.
				entry.m_remixFlags |= uint.Parse(fields[0]);
				break;
			case "challenge":
				// Replaces the high half and keeps the low: remix 3 then challenge 2 gives
				// 0x00020003.
				entry.m_remixFlags = ((entry.m_remixFlags & 65535u) | (uint)(int.Parse(fields[0]) << 16));
				break;
			case "enable":
				// bool.Parse accepts only true or false, in any case, and throws otherwise.
				entry.m_enable = (bool.Parse(fields[0]) ? TierIniFile.Enable.ENABLE_OVERRIDE_TRUE : TierIniFile.Enable.ENABLE_OVERRIDE_FALSE);
				break;
			case "flipx":
				entry.m_generalFlags.Set(GENERAL_FLAG_ENTRY_X, bool.Parse(fields[0]));
				break;
			case "animtweak":
				// Any tweak line after the fourth is dropped.
				if (entry.m_numTweaks < 4)
				{
					entry.m_tweaks[entry.m_numTweaks] = new TierIniFile.Tweak();
					entry.m_tweaks[entry.m_numTweaks].m_name = fields[0];
					entry.m_tweaks[entry.m_numTweaks].m_delay = float.Parse(fields[1]) * Globals.m_animTickStep;
					entry.m_tweaks[entry.m_numTweaks].m_scale = float.Parse(fields[2]);
					entry.m_numTweaks++;
				}
				break;
			case "cliprect":
			{
				Vector3 position = default(Vector3);
				GetVector3(ref position, fields, 0);
				// Position is X and negated Z from the first three fields, size is fields 3 and 4:
				// "10, 0, 5, 4, 2" gives position (10, -5) and size (4, 2).
				entry.m_rectPos = new Vector2(position.X, -position.Z);
				entry.m_rectSize = new Vector2(float.Parse(fields[3]), float.Parse(fields[4]));
				entry.m_generalFlags.Set(GENERAL_FLAG_HAS_RECT);
				break;
			}
			case "blend":
				// Keeps the whole value lowercased, commas included.
				entry.m_splineBlend = values[1].ToLower();
				break;
			case "target":
				GetVector3(ref entry.m_targetPos, fields, 0);
				break;
			case "pos":
				// The "type" line must come first, or the points are skipped.
				if (entry.m_type == TierIniFile.Type.TYPE_SPLINE)
				{
					// Integer division drops a partial point: 7 values give 2 points.
					entry.m_numSplineEntries = (ushort)(fields.Length / 3);
					entry.m_splineEntries = new Vector3[entry.m_numSplineEntries];
					for (int i = 0; i < entry.m_numSplineEntries; i++)
					{
						GetVector3(ref entry.m_splineEntries[i], fields, i * 3);
					}
				}
				break;
			case "targetrect":
			{
				Vector3 position = default(Vector3);
				GetVector3(ref position, fields, 0);
				entry.m_targetRectPos = new Vector2(position.X, -position.Z);
				entry.m_targetRecSize = new Vector2(float.Parse(fields[3]), float.Parse(fields[4]));
				// Moves the stored position to the corner by half the size: center (10, -5) with
				// size (4, 2) becomes (8, -6). The cliprect case has no such shift.
				entry.m_targetRectPos -= entry.m_targetRecSize * 0.5f;
				break;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Runs over every entry after all lines are read, so types depend on the final source
		/// values.
		/// </summary>
		protected override void ProcessEnded()
		{
			for (int i = 0; i < m_numEntries; i++)
			{
				TierIniFile.Type type = m_entries[i].m_type;
				if (type == TierIniFile.Type.TYPE_INSTANCE)
				{
					// If no object matches the source, the entry stays TYPE_INSTANCE; a match with
					// an unlisted object type becomes UNKNOWN.
					EnvObject envObject = EnvObject.Find(m_entries[i].m_source);
					if (envObject != null)
					{
						switch ((ObjectsIniFile.Type)envObject.GetEnvType())
						{
						case ObjectsIniFile.Type.OBJ_BRANCH:
							type = TierIniFile.Type.INSTANCE_LANDSCAPE;
							break;
						case ObjectsIniFile.Type.OBJ_VINE:
							type = TierIniFile.Type.INSTANCE_HAMMOC;
							break;
						case ObjectsIniFile.Type.OBJ_PICKUP:
							type = TierIniFile.Type.INSTANCE_PICKUP;
							break;
						case ObjectsIniFile.Type.OBJ_POD:
							type = TierIniFile.Type.INSTANCE_POD;
							break;
						case ObjectsIniFile.Type.OBJ_REBOUND:
							type = TierIniFile.Type.INSTANCE_REBOUND;
							break;
						case ObjectsIniFile.Type.OBJ_PLUNGER:
							type = TierIniFile.Type.INSTANCE_PLUNGER;
							break;
						case ObjectsIniFile.Type.OBJ_GENERIC:
							type = TierIniFile.Type.INSTANCE_BACKGROUND;
							break;
						case ObjectsIniFile.Type.OBJ_SPIKE:
							type = TierIniFile.Type.INSTANCE_SPIKE;
							break;
						case ObjectsIniFile.Type.OBJ_FLOWER:
							type = TierIniFile.Type.INSTANCE_FLOWER;
							break;
						case ObjectsIniFile.Type.OBJ_CAMERA:
							type = TierIniFile.Type.INSTANCE_CAMERA;
							break;
						default:
							type = TierIniFile.Type.UNKNOWN;
							break;
						}
					}
				}
				else if (type == TierIniFile.Type.TYPE_CRITTER)
				{
					// Critter sources not listed below, which match case-sensitively, end up
					// ignored.
					type = TierIniFile.Type.INSTANCE_IGNORED;
					string source = m_entries[i].m_source;
					switch (source)
					{
					case "bird_nester1":
						type = TierIniFile.Type.CRITTER_NESTBIRD1;
						break;
					case "bird_nester2":
						type = TierIniFile.Type.CRITTER_NESTBIRD2;
						break;
					case "bird_gunner1":
						type = TierIniFile.Type.CRITTER_TURRETBIRD;
						break;
					case "caterpillar_spike":
						m_entries[i].m_generalFlags.Set(GENERAL_FLAG_HAS_SPIKES);
						type = TierIniFile.Type.CRITTER_CATERPILLAR;
						break;
					case "caterpillar":
						type = TierIniFile.Type.CRITTER_CATERPILLAR;
						break;
					case "cyrus":
					case "lindy":
					case "melville":
					case "petunia":
					case "pogo":
					case "chuck":
						type = TierIniFile.Type.CRITTER_CHIMP;
						break;
					case "beetle3":
						m_entries[i].m_generalFlags.Set(GENERAL_FLAG_DOUBLE_SCORE);
						type = TierIniFile.Type.CRITTER_BEETLE;
						break;
					case "beetle1":
					case "beetle2":
					case "beetle4":
						type = TierIniFile.Type.CRITTER_BEETLE;
						break;
					case "frog":
						type = TierIniFile.Type.CRITTER_FROG;
						break;
					case "hornet":
						type = TierIniFile.Type.CRITTER_HORNET;
						break;
					case "spider_spike":
						m_entries[i].m_generalFlags.Set(GENERAL_FLAG_HAS_SPIKES);
						type = TierIniFile.Type.CRITTER_SPIDER;
						break;
					case "spider":
						type = TierIniFile.Type.CRITTER_SPIDER;
						break;
					case "bird_nester1_far":
					case "bird_nester2_far":
					case "bird_gunner1_far":
					case "bee":
						type = TierIniFile.Type.CRITTER_BACKGROUND;
						break;
					}
				}
				else if (type == TierIniFile.Type.TYPE_SPLINE)
				{
					// Dictionary.Add throws on a duplicate local name.
					m_splineEntries.Add(m_entries[i].m_nameLocal, m_entries[i]);
				}
				m_entries[i].m_type = type;
			}
		}

		/// <summary>
		/// Compares plain names, not local names, and returns the first match, or null if none
		/// matches; anEntry is only read.
		/// </summary>
		public TierIniFile.Entry FindParent(ref TierIniFile.Entry anEntry)
		{
			string parent = anEntry.m_parent;
			for (int i = 0; i < m_numEntries; i++)
			{
				if (m_entries[i].m_name == parent)
				{
					return m_entries[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Case-insensitive, and anything else gives UNKNOWN.
		/// </summary>
		public TierIniFile.Type GetType(string aString)
		{
			if (aString.ToLower() == "instance")
			{
				return TierIniFile.Type.TYPE_INSTANCE;
			}
			if (aString.ToLower() == "critter")
			{
				return TierIniFile.Type.TYPE_CRITTER;
			}
			if (aString.ToLower() == "spline")
			{
				return TierIniFile.Type.TYPE_SPLINE;
			}
			return TierIniFile.Type.UNKNOWN;
		}

		/// <summary>
		/// Toggles each entry's own flip bit but always sets the tier bit, so a second call
		/// restores the entry bit while the tier bit stays set.
		/// </summary>
		public void FlipX()
		{
			for (int i = 0; i < m_numEntries; i++)
			{
				m_entries[i].m_generalFlags.Set(GENERAL_FLAG_ENTRY_X, !m_entries[i].IsFlipEntryX());
				m_entries[i].m_generalFlags.Set(GENERAL_FLAG_TIER_X);
			}
		}

		/// <summary>
		/// Returns a constant; the file name is not kept.
		/// </summary>
		public string FileName()
		{
			return "NOT STORED";
		}
	}
}
