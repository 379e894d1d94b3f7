/*
 * Draws a resizable nine-slice panel from nine texture frames laid out as a 3x3 grid, one sprite
 * per frame. The corners keep their frame size and the middle row and column stretch. SetSize and
 * SetPos only store the new value and mark the layout dirty. IsVisible then rebuilds every
 * sprite's position, size and colour when the layout is dirty, and turns rendering on. The
 * constructor turns rendering off, so nothing draws before the first layout.
 */
using System;
using Sce.PlayStation.Core;
using Evteto;
using Render;
using Ui;

namespace Ui
{
	public class Box : Render.RenderObj
	{
		/// <summary>
		/// Index i maps to grid row i / 3 and column i % 3, so 0, 2, 6 and 8 are the corners and 4
		/// is the centre.
		/// </summary>
		public const int NUM_SPRITES = 9;
		public const int FLAG_ENABLE = 1;
		public const int FLAG_UPDATE = 2;

		/// <summary>
		/// Shared by every Box and Line through this static. The minimum sizes are computed from it
		/// in the constructors, so changing it later alters the frame sizes and offsets in later
		/// layouts but not the stored minimums.
		/// </summary>
		public static float s_locFrameScale = 0.5f;

		Bits.Flags m_flags = new Bits.Flags();
		Vector2 m_size = new Vector2(200, 400);
		Vector2 m_pos = Vector2.Zero;
		uint m_colour = uint.MaxValue;
		float m_minWidth = 0;
		float m_minHeight = 0;
		float m_depth;

		public override float GetDepth()
		{
			return m_depth;
		}

		public override uint GetDepthSortId()
		{
			return 0;
		}

		public override int GetType()
		{
			return TYPE_UIBOX;
		}

		public void SetDepth(float aDepth)
		{
			m_depth = aDepth;
		}

		Sprite[] m_sprites;
		TexturePage.Frame[] m_frames = new TexturePage.Frame[NUM_SPRITES];

		public Box(TexturePage aPage, string aBaseName)
		{
			m_sprites = new Sprite[NUM_SPRITES];
			for (int i = 0; i < NUM_SPRITES; ++i)
			{
				m_sprites[i] = new Sprite();
				// Frames are looked up as the base name followed by a digit from 0 to 8. A frame
				// that is not found leaves its sprite untextured, and that cell is skipped during
				// layout.
				m_frames[i] = aPage.FindFrame(aBaseName + i.ToString());
				if (m_frames[i] != null)
				{
					m_sprites[i].SetTexture(m_frames[i].m_texture, m_frames[i].m_uv0, m_frames[i].m_uv1);

					if (i == 0 || i == 2)
					{
						// The minimum width is the two top corner widths and the minimum height is
						// the two left corner heights. For example, 32-pixel corners at scale 0.5
						// give a 32 by 32 minimum, which is also the starting size.
						m_minWidth += m_frames[i].m_origSize.X * s_locFrameScale;
					}

					if (i == 0 || i == 6)
					{
						m_minHeight += m_frames[i].m_origSize.Y * s_locFrameScale;
					}
				}
			}

			Enable(false);

			m_size = new Vector2(m_minWidth, m_minHeight);

		}

		public override bool IsVisible()
		{

			// Layout is rebuilt lazily here, driven by the dirty flag that SetSize and SetPos set.
			// The sprites are re-enabled only in this branch.
			if (m_flags.Test(FLAG_UPDATE))
			{
				m_flags.Clear(FLAG_UPDATE);
				var pos = m_pos.Clone();
				var startPos = pos.Clone();
				for (int i = 0; i < NUM_SPRITES; ++i)
				{
					if (m_frames[i] != null)
					{

						Vector2 size = m_frames[i].m_size * s_locFrameScale;
						Vector2 origSize = m_frames[i].m_origSize * s_locFrameScale;

						// The middle column and middle row stretch to fill what the corners leave.
						// With m_size.X at 100 and a minimum width of 32, cells 1, 4 and 7 get a
						// width of 68.
						if (i % 3 == 1)
						{
							origSize.X = m_size.X - m_minWidth;
							size.X = origSize.X;
						}

						if (i / 3 == 1)
						{
							origSize.Y = m_size.Y - m_minHeight;
							size.Y = origSize.Y;
						}

						Vector2 offsetSize = m_frames[i].m_origSize * s_locFrameScale;
						offsetSize.X += (m_frames[i].m_offset.X * 2.0f) * s_locFrameScale;
						offsetSize.Y += (m_frames[i].m_offset.Y * 2.0f) * s_locFrameScale;


						// Each sprite is placed at the cell origin plus half the frame's scaled
						// original size plus its scaled offset. The cursor then advances by the
						// cell width and wraps to the next row after column 2.
						m_sprites[i].SetPos(pos + (offsetSize * 0.5f));
						m_sprites[i].SetSize(size);
						m_sprites[i].SetColour(m_colour);
						pos.X += origSize.X;
						if (i % 3 == 2)
						{
							pos.Y += origSize.Y;
							pos.X = startPos.X;
						}
					}
				}
				Enable(true);

			}

			return (true);
		}

		public override void Dispose()
		{
			for (int i = 0; i < m_sprites.Length; ++i)
			{
				if (m_sprites[i] != null)
				{
					m_sprites[i].Dispose();
				}
			}
		}

		public void SetFrameScale(float aFrameScale)
		{
			s_locFrameScale = aFrameScale;
		}

		public override void DoRender()
		{

			for (int i = 0; i < NUM_SPRITES; ++i)
			{

				if (m_sprites[i].TestFlag((UInt16)Sprite.Flags.FLAG_RENDER) &&
					m_sprites[i].IsVisible())
				{
					m_sprites[i].DoRender();
				}
			}
		}



		public override void GetBbox(out Box2f anArea)
		{
			anArea = new Box2f();
			// The bounds span the whole float range, so any overlap test against this object
			// passes.
			anArea.m_min = new Vector2(float.MinValue, float.MinValue);
			anArea.m_max = new Vector2(float.MaxValue, float.MaxValue);
		}

		public override void GetBbox(out Box3f anArea)
		{
			anArea = new Box3f();
			anArea.m_min = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			anArea.m_max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		}

		public override void Enable(bool aFlag)
		{
			if (aFlag)
			{
				for (int i = 0; i < NUM_SPRITES; ++i)
				{
					m_sprites[i].SetFlags((UInt16)Sprite.Flags.FLAG_RENDER);
				}
			}
			else
			{
				for (int i = 0; i < NUM_SPRITES; ++i)
				{
					m_sprites[i].ClearFlags((UInt16)Sprite.Flags.FLAG_RENDER);
				}
			}
		}

		public void SetSize(Vector2 aSize)
		{

			m_size = aSize;
			m_flags.Set(FLAG_UPDATE);

		}

		public void SetPos(Vector2 aPos)
		{
			m_pos = aPos;
			m_flags.Set(FLAG_UPDATE);
		}

		public void SetColour(uint aColour)
		{
			if (aColour != m_colour)
			{
				m_colour = aColour;
				for (int i = 0; i < NUM_SPRITES; ++i)
				{
					m_sprites[i].SetColour(m_colour);
				}
			}

		}

		public void SetParent(Parent aParent)
		{

			for (int i = 0; i < NUM_SPRITES; ++i)
			{
				m_sprites[i].SetParent(aParent, 1.0f);
			}

		}

		public Sprite GetSprite(int anIndex)
		{
			return (m_sprites[anIndex]);
		}

		public Vector2 GetPos()
		{
			return (m_pos);
		}

		public Vector2 GetSize()
		{
			return (m_size);
		}
	}
}
