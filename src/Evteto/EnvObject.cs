using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// An object definition from the objects file, looked up by name when a tier places it.
	/// Load builds them all at boot: each object section becomes one definition, the collider
	/// sections join the object their "parent" names, and every image folder the file names is
	/// registered with Map.AddPage as the texture page env/objects/&lt;folder&gt;.
	/// </summary>
	public class EnvObject
	{
		/// <summary>
		/// The definition's collide bits (falling or shooting up); either one set means the
		/// object can collide.
		/// </summary>
		public const uint SOURCE_CAN_COLLIDE = (uint)ObjectsIniFile.ObjectFlags.COLLIDE_ALWAYS;

		/// <summary>
		/// One animation of the definition. m_flags holds the ObjectsIniFile.ObjectFlags ANIM_*
		/// bits: kind, trigger, loop and lerp.
		/// </summary>
		public class Anim
		{
			public uint m_flags;
			public string m_broadcast;
			public int m_frameCount;
			/// <summary>
			/// The least hit speed that starts a collide-triggered animation.
			/// </summary>
			public float m_threshold;
			/// <summary>
			/// Above 0, the hit speed times this scales how far the animation moves.
			/// </summary>
			public float m_inheritForce;
			public AnimFrame[] m_frames;

			public AnimFrame GetFrame(int anIndex)
			{
				return m_frames[anIndex];
			}
		}

		/// <summary>
		/// One frame of an animation and how long it shows, in seconds. An image animation uses
		/// the texture, a position, rotation or scale animation the vector, a trigger animation
		/// the message sent to its targets (ANIM_TARGET_* bits); a null message only waits.
		/// </summary>
		public class AnimFrame
		{
			public float m_durationF;
			public string m_textureFolder;
			public string m_textureName;
			public Vector3 m_vec;
			public string m_message;
			public uint m_target;
			public string m_value;
		}

		/// <summary>
		/// One path movement of the definition (an animspline line): key distances along the
		/// path, each held for its duration in seconds, as the frames of an Anim.
		/// </summary>
		public class Spline
		{
			public uint m_flags;
			public string m_broadcast;
			public float m_threshold;
			public uint m_followType;
			public uint m_flipType;
			/// <summary>
			/// The last key as read; the keys after it are the way back of a ping-pong.
			/// </summary>
			public int m_flipFrame;
			public int m_frameCount;
			public float[] m_distances;
			public float[] m_durations;
		}

		/// <summary>
		/// A colbox, colcapsule or colsphere section: its offset from the object's centre and
		/// its full size, in map units.
		/// </summary>
		public class Collider
		{
			public ObjectsIniFile.Type m_type;
			public Vector3 m_origin;
			public Vector3 m_size;
			public float m_rotation;
		}

		private static Dictionary<string, EnvObject> s_objects = new Dictionary<string, EnvObject>();

		private string m_name;
		private ObjectsIniFile.Type m_type;
		private ObjectsIniFile.SubType m_subType;
		private uint m_flags;
		private string m_imageFolder;
		private string m_imageName;
		private Vector3 m_size;
		private float m_rotation;
		private float m_reboundMax;
		private float m_reboundScale;
		private uint m_colourTint;
		private string m_particleName;
		private string m_particleBroadcast;
		private Anim[] m_anims;
		private Spline[] m_splines;
		private List<Collider> m_colliders = new List<Collider>();

		/// <summary>
		/// Reads the objects file (a name under /Application/Resources/) into the definitions,
		/// replacing any read before, and registers its image folders as texture pages. The
		/// critters folder is the page BootUp already loaded (Globals.m_crittersPage), so it
		/// must be loaded first; Meshes.Finalise must follow.
		/// </summary>
		public static void Load(string aFilename)
		{
			ObjectsIniFile ini = new ObjectsIniFile(aFilename);
			ini.Process();

			s_objects = new Dictionary<string, EnvObject>();
			for (int i = 0; i < ini.GetNumEntries(); i++)
			{
				ObjectsIniFile.Entry entry = ini.GetEntry(i);
				if (entry.IsObject() && !s_objects.ContainsKey(entry.m_name))
				{
					s_objects.Add(entry.m_name, new EnvObject(ini, entry));
				}
			}
			for (int i = 0; i < ini.GetNumEntries(); i++)
			{
				ObjectsIniFile.Entry entry = ini.GetEntry(i);
				EnvObject parent = Find(entry.m_parentName);
				if (entry.IsCollider() && parent != null)
				{
					Collider collider = new Collider();
					collider.m_type = entry.m_type;
					collider.m_origin = entry.m_origin;
					collider.m_size = entry.m_size;
					collider.m_rotation = entry.m_rotation;
					parent.m_colliders.Add(collider);
				}
			}

			for (int i = 0; i < ini.GetNumFolders(); i++)
			{
				string folder = ini.GetFolder(i);
				string page = Globals.m_name1.Set(Globals.FOLDER_OBJECTS, folder, null);
				// The id is the one BootUp gives a page it loads (the name's hash), so the
				// critters page keeps the meshes made for it there.
				if (folder == "critters")
				{
					Map.AddPage((uint)page.GetHashCode(), folder, ref Globals.m_crittersPage);
				}
				else
				{
					Map.AddPage((uint)page.GetHashCode(), folder, page);
				}
			}
		}

		public static EnvObject Find(string aName)
		{
			EnvObject envObject;
			if (aName != null && s_objects.TryGetValue(aName, out envObject))
			{
				return envObject;
			}
			return null;
		}

		private EnvObject(ObjectsIniFile anIni, ObjectsIniFile.Entry anEntry)
		{
			m_name = anEntry.m_name;
			m_type = anEntry.m_type;
			m_subType = anEntry.m_subType;
			m_flags = anEntry.m_flags;
			m_imageFolder = anEntry.m_imageFolder;
			m_imageName = anEntry.m_imageName;
			m_size = anEntry.m_size;
			m_rotation = anEntry.m_rotation;
			m_reboundMax = anEntry.m_reboundMax;
			m_reboundScale = anEntry.m_reboundScale;
			m_colourTint = anEntry.m_colourTint;
			m_particleName = anEntry.m_particleName;
			m_particleBroadcast = anEntry.m_particleBroadcast;

			// Frame counts in the file are animation ticks.
			float tickTime = 1.0f / Globals.m_animTickFps;

			m_anims = new Anim[anEntry.m_animCount];
			for (int i = 0; i < anEntry.m_animCount; i++)
			{
				ObjectsIniFile.Anim source = anIni.GetAnim(anEntry.m_animIndex + i);
				Anim anim = new Anim();
				anim.m_flags = source.m_flags;
				anim.m_broadcast = source.m_broadcast;
				anim.m_threshold = source.m_threshold;
				anim.m_inheritForce = source.m_inheritForce;
				anim.m_frameCount = source.m_frameCount;
				anim.m_frames = new AnimFrame[source.m_frameCount];
				for (int j = 0; j < source.m_frameCount; j++)
				{
					ObjectsIniFile.AnimFrame sourceFrame = anIni.GetAnimFrame(source.m_frameIndex + j);
					AnimFrame frame = new AnimFrame();
					frame.m_durationF = sourceFrame.m_frameCountF * tickTime;
					frame.m_textureFolder = sourceFrame.m_image.m_textureFolder;
					frame.m_textureName = sourceFrame.m_image.m_textureName;
					frame.m_vec = new Vector3(sourceFrame.m_vec.m_x, sourceFrame.m_vec.m_y, sourceFrame.m_vec.m_z);
					frame.m_message = sourceFrame.m_trigger.m_message;
					frame.m_target = sourceFrame.m_trigger.m_target;
					frame.m_value = sourceFrame.m_trigger.m_value;
					anim.m_frames[j] = frame;
				}
				m_anims[i] = anim;
			}

			m_splines = new Spline[anEntry.m_splineCount];
			for (int i = 0; i < anEntry.m_splineCount; i++)
			{
				ObjectsIniFile.Spline source = anIni.GetSpline(anEntry.m_splineIndex + i);
				Spline spline = new Spline();
				spline.m_flags = source.m_flags;
				spline.m_broadcast = source.m_broadcast;
				spline.m_threshold = source.m_threshold;
				spline.m_followType = source.m_followType;
				spline.m_flipType = source.m_flipType;
				spline.m_flipFrame = (int)source.m_flipFrame;
				spline.m_frameCount = source.m_frameCount;
				spline.m_distances = new float[source.m_frameCount];
				spline.m_durations = new float[source.m_frameCount];
				for (int j = 0; j < source.m_frameCount; j++)
				{
					ObjectsIniFile.SplineFrame sourceFrame = anIni.GetSplineFrame(source.m_frameIndex + j);
					spline.m_distances[j] = sourceFrame.m_distancePercent;
					spline.m_durations[j] = sourceFrame.m_frameCount * tickTime;
				}
				m_splines[i] = spline;
			}
		}

		/// <summary>
		/// A sprite of the definition's image placed as the tier entry says (GetMapPos), rotated by the entry and the definition, sized so the image covers the
		/// definition's size times the entry's scale, mirrored for a flipped entry, drawn at the
		/// entry's depth under the map's parent. Null when the image is on no registered page.
		/// </summary>
		public MeshSprite CreateSprite(TierIniFile.Entry anEntry, MapConfig aConfig)
		{
			TexturePage.Frame frame = Map.FindFrame(m_imageFolder, m_imageName);
			if (frame == null)
			{
				return null;
			}

			MeshSprite sprite = new MeshSprite();
			Parent parent = Map.Instance().GetParent();
			sprite.SetParent(ref parent, 1.0f);
			sprite.SetFrame(frame);
			sprite.SetFlags((uint)MeshSprite.Flags.FLAG_CHECK_ONSCREEN);

			sprite.SetPos(GetMapPos(anEntry.m_position, anEntry.IsFlipTierX(), aConfig));

			float rotation = anEntry.m_rotation + m_rotation;
			if (anEntry.IsFlipEntryX())
			{
				sprite.SetFlags((uint)MeshSprite.Flags.FLAG_XFLIP);
				rotation = -rotation;
			}
			while (rotation < 0.0f)
			{
				rotation += 360.0f;
			}
			while (rotation >= 360.0f)
			{
				rotation -= 360.0f;
			}
			sprite.SetRotation(rotation);

			Vector2 scale = new Vector2(anEntry.m_scale, anEntry.m_scale);
			if (frame.m_origSize.X > 0.0f && frame.m_origSize.Y > 0.0f)
			{
				scale = scale * (GetSize() * Map.MAP_SCALE / frame.m_origSize);
			}
			sprite.SetScale(scale);
			sprite.SetDepth(anEntry.m_position.Y);
			sprite.SetColour(m_colourTint);
			return sprite;
		}

		/// <summary>
		/// Where a tier position (map units: x, depth, z upwards) lies in the map: x mirrored in
		/// a flipped tier, times Map.MAP_SCALE with y downwards, plus the tier's offset.
		/// </summary>
		public static Vector2 GetMapPos(Vector3 aPos, bool aFlipTierX, MapConfig aConfig)
		{
			float x = aFlipTierX ? -aPos.X : aPos.X;
			return new Vector2(x * Map.MAP_SCALE + aConfig.m_xOffset, -aPos.Z * Map.MAP_SCALE + aConfig.m_yOffset);
		}

		/// <summary>
		/// The first image animation called aName, or null.
		/// </summary>
		public Anim FindImageAnim(string aName)
		{
			for (int i = 0; i < m_anims.Length; i++)
			{
				if ((m_anims[i].m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_BITS) == (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_IMAGES
					&& m_anims[i].m_broadcast == aName)
				{
					return m_anims[i];
				}
			}
			return null;
		}

		public Anim GetAnim(uint anIndex)
		{
			return m_anims[anIndex];
		}

		public uint GetNumAnims()
		{
			return (uint)m_anims.Length;
		}

		public Spline GetSpline(int anIndex)
		{
			return m_splines[anIndex];
		}

		public int GetNumSplines()
		{
			return m_splines.Length;
		}

		/// <summary>
		/// The definition's ObjectsIniFile.Type.
		/// </summary>
		public int GetEnvType()
		{
			return (int)m_type;
		}

		public ObjectsIniFile.SubType GetSubType()
		{
			return m_subType;
		}

		public uint GetFlags()
		{
			return m_flags;
		}

		public string GetName()
		{
			return m_name;
		}

		public int GetNumColliders()
		{
			return m_colliders.Count;
		}

		public Collider GetCollider(int anIndex)
		{
			return m_colliders[anIndex];
		}

		public float GetReboundMax()
		{
			return m_reboundMax;
		}

		public float GetReboundScale()
		{
			return m_reboundScale;
		}

		/// <summary>
		/// Width and height in map units.
		/// </summary>
		public Vector2 GetSize()
		{
			return new Vector2(m_size.X, m_size.Z);
		}

		public string GetTextureFolder()
		{
			return m_imageFolder;
		}

		/// <summary>
		/// The particle effect of the definition and the broadcast that starts it.
		/// </summary>
		public string GetParticleName()
		{
			return m_particleName;
		}

		public string GetParticleBroadcast()
		{
			return m_particleBroadcast;
		}

		public bool IsEnabled()
		{
			return (m_flags & unchecked((uint)ObjectsIniFile.ObjectFlags.FLAG_ENABLE)) != 0;
		}

		public bool IsPhysicsSet()
		{
			return (m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_PHYSICS) != 0;
		}

		public bool IsPropogateSet()
		{
			return (m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_PROPOGATE) != 0;
		}
	}
}
