using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// An object definition from the objects file, looked up by name when a tier places it.
	/// </summary>
	public class EnvObject
	{
		/// <summary>
		/// The definition's collide bits (falling or shooting up); either one set means the
		/// object can collide.
		/// </summary>
		public const uint SOURCE_CAN_COLLIDE = (uint)ObjectsIniFile.ObjectFlags.COLLIDE_ALWAYS;

		/// <summary>
		/// One animation of the definition.
		/// </summary>
		public class Anim
		{
			public uint m_flags;
			public string m_broadcast;
			public int m_frameCount;

			public AnimFrame GetFrame(int anIndex)
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// One image of an image animation and how long it shows.
		/// </summary>
		public class AnimFrame
		{
			public float m_durationF;
			public string m_textureName;
		}

		public static EnvObject Find(string aName)
		{
			throw new NotImplementedException();
		}

		public MeshSprite CreateSprite(TierIniFile.Entry anEntry, MapConfig aConfig)
		{
			throw new NotImplementedException();
		}

		public Anim FindImageAnim(string aName)
		{
			throw new NotImplementedException();
		}

		public Anim GetAnim(uint anIndex)
		{
			throw new NotImplementedException();
		}

		public uint GetNumAnims()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The definition's ObjectsIniFile.Type.
		/// </summary>
		public int GetEnvType()
		{
			throw new NotImplementedException();
		}

		public uint GetFlags()
		{
			throw new NotImplementedException();
		}

		public string GetName()
		{
			throw new NotImplementedException();
		}

		public int GetNumColliders()
		{
			throw new NotImplementedException();
		}

		public float GetReboundMax()
		{
			throw new NotImplementedException();
		}

		public float GetReboundScale()
		{
			throw new NotImplementedException();
		}

		public Vector2 GetSize()
		{
			throw new NotImplementedException();
		}

		public string GetTextureFolder()
		{
			throw new NotImplementedException();
		}

		public bool IsEnabled()
		{
			throw new NotImplementedException();
		}

		public bool IsPhysicsSet()
		{
			throw new NotImplementedException();
		}

		public bool IsPropogateSet()
		{
			throw new NotImplementedException();
		}
	}
}
