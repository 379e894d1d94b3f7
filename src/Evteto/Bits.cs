namespace Evteto
{
	/// <summary>
	/// Bit sets held in one field, tested and changed by mask.
	/// </summary>
	public static class Bits
	{
		/// <summary>
		/// 32 bits. FlagsAccessor is the property the serializers store.
		/// </summary>
		public class Flags
		{
			public uint m_flags;

			public uint FlagsAccessor
			{
				get { return m_flags; }
				set { m_flags = value; }
			}

			public void Set(uint aFlags)
			{
				m_flags |= aFlags;
			}

			public void Set(uint aFlags, bool aSetting)
			{
				if (aSetting)
				{
					m_flags |= aFlags;
				}
				else
				{
					m_flags &= ~aFlags;
				}
			}

			public void Clear(uint aFlags)
			{
				m_flags &= ~aFlags;
			}

			/// <summary>
			/// True when any bit of the mask is set.
			/// </summary>
			public bool Test(uint aFlags)
			{
				return (m_flags & aFlags) != 0;
			}

			public void Reset()
			{
				m_flags = 0;
			}
		}

		/// <summary>
		/// 16 bits, for the per-batch flags of a mesh.
		/// </summary>
		public class Flags16
		{
			public ushort m_flags;

			public void Set(ushort aFlags)
			{
				m_flags |= aFlags;
			}

			public void Set(ushort aFlags, bool aSetting)
			{
				if (aSetting)
				{
					m_flags |= aFlags;
				}
				else
				{
					m_flags &= (ushort)~aFlags;
				}
			}

			/// <summary>
			/// True when any bit of the mask is set.
			/// </summary>
			public bool Test(ushort aFlags)
			{
				return (m_flags & aFlags) != 0;
			}
		}
	}
}
