/*
 * Draws a horizontally stretchable three-part bar: a left cap, a middle piece that stretches to
 * fill the requested width, and a right cap, with one sprite each. As in Box, setters store the
 * size or position and mark the layout dirty. IsVisible then rebuilds the sprites and turns
 * rendering on, and the constructor starts with rendering off. All frame measurements are scaled
 * by the shared Box.s_locFrameScale.
 */
using System;
using Sce.PlayStation.Core;
using Evteto;
using Render;
using Ui;

namespace Ui
{
	public class Line : Render.RenderObj
	{
		public const int NUM_SPRITES = 3;
		public const int FLAG_ENABLE = 1;
		public const int FLAG_UPDATE = 2;

		Bits.Flags m_flags = new Bits.Flags();
		Vector2 m_size = Vector2.Zero;
		Vector2 m_pos = Vector2.Zero;
		uint m_colour = uint.MaxValue;
		float m_minWidth = 0;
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
			return TYPE_UILINE;
		}

		public void SetDepth(float aDepth)
		{
			m_depth = aDepth;
		}

		Sprite[] m_sprites;
		TexturePage.Frame[] m_frames = new TexturePage.Frame[NUM_SPRITES];
		float[] m_heightScale = new float[NUM_SPRITES];
		/// <summary>
		/// All three frames are dereferenced in the constructor, so none of them may be null.
		/// </summary>
		public Line(TexturePage.Frame aFrameLeft, TexturePage.Frame aFrameMiddle, TexturePage.Frame aFrameRight)
		{
			m_sprites = new Sprite[NUM_SPRITES];
			m_frames[0] = aFrameLeft;
			m_frames[1] = aFrameMiddle;
			m_frames[2] = aFrameRight;

			float maxHeight = 0.0f;
			for (int i = 0; i < NUM_SPRITES; ++i)
			{
				m_sprites[i] = new Sprite();
				m_sprites[i].SetTexture(m_frames[i].m_texture, m_frames[i].m_uv0, m_frames[i].m_uv1);

				if (i == 0 || i == 2)
				{
					m_minWidth += m_frames[i].m_origSize.X * Box.s_locFrameScale;
				}

				// The tallest scaled frame sets the starting height, and each piece stores its
				// height as a ratio of that maximum. For example, a 40-pixel cap and a 20-pixel
				// middle at scale 0.5 give a height of 20 and ratios of 1 and 0.5.
				maxHeight = Math.Max(maxHeight, m_frames[i].m_size.Y * Box.s_locFrameScale);

			}

			Enable(false);

			m_size.X = m_minWidth;
			m_size.Y = maxHeight;

			for (int i = 0; i < NUM_SPRITES; ++i)
			{
				m_heightScale[i] = (m_frames[i].m_size.Y * Box.s_locFrameScale) / maxHeight;
			}

		}

		public override bool IsVisible()
		{
			if (m_flags.Test(FLAG_UPDATE))
			{
				m_flags.Clear(FLAG_UPDATE);
				var pos = m_pos.Clone();
				var startPos = pos.Clone();
				for (int i = 0; i < NUM_SPRITES; ++i)
				{

					// Heights are the current height multiplied by each piece's ratio. After
					// SetHeight(30), the caps in the example above are 30 tall and the middle
					// piece is 15.
					Vector2 size = new Vector2(m_frames[i].m_size.X * Box.s_locFrameScale, m_size.Y * m_heightScale[i]);
					Vector2 origSize = new Vector2(m_frames[i].m_origSize.X * Box.s_locFrameScale, m_size.Y * m_heightScale[i]);

					if (i == 1)
					{
						// Only the middle piece stretches, taking whatever width the two caps
						// leave.
						origSize.X = m_size.X - m_minWidth;
						size.X = origSize.X;
					}


					Vector2 offsetSize = m_frames[i].m_origSize * Box.s_locFrameScale;
					offsetSize.X += (m_frames[i].m_offset.X * 2.0f) * Box.s_locFrameScale;
					offsetSize.Y += (m_frames[i].m_offset.Y * 2.0f) * Box.s_locFrameScale;


					// Placement matches Box: cell origin plus half the scaled original size plus
					// the scaled offset. The cursor then moves right by the cell width, and there
					// is no row wrap.
					m_sprites[i].SetPos(pos + (offsetSize * 0.5f));
					m_sprites[i].SetSize(size);
					m_sprites[i].SetColour(m_colour);
					pos.X += origSize.X;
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
			SetTotalWidth(aSize.X);
			SetHeight(aSize.Y);
		}

		public void SetHeight(float aHeight)
		{

			m_size.Y = aHeight;
			m_flags.Set(FLAG_UPDATE);
		}

		public void SetTotalWidth(float aWidth)
		{
			// Total width is clamped to at least the width of the two caps. SetMiddleWidth, by
			// contrast, adds the caps' width to its argument without clamping.
			m_size.X = Math.Max(m_minWidth, aWidth);
			m_flags.Set(FLAG_UPDATE);
		}

		public void SetMiddleWidth(float aWidth)
		{
			m_size.X = aWidth + m_minWidth;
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

		public float GetWidth()
		{
			return (m_size.X);
		}
		/// <summary>
		/// For example, with 32 units of caps and a total width of 100, this returns 68.
		/// </summary>
		public float GetMiddleWidth()
		{
			return (m_size.X - m_minWidth);
		}

		public float GetHeight()
		{
			return (m_size.Y);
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
