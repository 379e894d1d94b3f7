using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Evteto;
using Render;

namespace Ui
{
	/// <summary>
	/// A line of text drawn with a Render.Font. Alignment bits: 1 left, 2 centre, 8 right, 16
	/// wrap at the width given to SetSplitString; x is the anchor of that alignment and y the top
	/// of the first line. Callers call IsVisible before GetSize.
	/// Glyph quads go into the UI batch as sprites do, drawn when the batch is flushed.
	/// </summary>
	public class UiString : RenderObj
	{
		public const uint TEXT_ALIGN_LEFT = 1;
		public const uint TEXT_ALIGN_HCENTRE = 2;
		public const uint TEXT_ALIGN_RIGHT = 8;
		public const uint TEXT_ALIGN_WRAP = 16;

		private string m_string;
		private bool m_hasBuffer;
		private Font m_font;
		private float m_scale;
		private Vector2 m_pos;
		private uint m_alignment;
		private uint m_colour;
		private float m_depth;
		private Parent m_parent;
		private float m_splitWidth;
		private bool m_enabled;

		/// <summary>
		/// Set when the text, font, scale or wrap width changed; the lines are rebuilt on the next
		/// IsVisible or GetSize.
		/// </summary>
		private bool m_dirty;
		private List<string> m_lines = new List<string>();
		private List<float> m_lineWidths = new List<float>();	// in font pixels
		private float m_maxWidth;								// in font pixels

		public UiString()
		{
			m_string = null;
			m_hasBuffer = false;
			m_font = null;
			m_scale = 1.0f;
			m_pos = Vector2.Zero;
			m_alignment = TEXT_ALIGN_LEFT;
			m_colour = Utils.MAKE_RGBA(255, 255, 255, 255);
			m_depth = 0.0f;
			m_parent = null;
			m_splitWidth = 0.0f;
			m_enabled = true;
			m_dirty = true;
		}

		public UiString(string aString, Font aFont, float aScale, float aX, float aY, uint anAlignment) : this()
		{
			Init(aFont, aScale, aX, aY, anAlignment);
			SetString(aString);
		}

		public void Init(Font aFont, float aScale, float aX, float aY, uint anAlignment)
		{
			m_font = aFont;
			m_scale = aScale;
			m_pos = new Vector2(aX, aY);
			m_alignment = anAlignment;
			m_dirty = true;
		}

		/// <summary>
		/// Null shows nothing.
		/// </summary>
		public void SetString(string aString)
		{
			m_string = aString;
			m_hasBuffer = false;
			m_dirty = true;
		}

		/// <summary>
		/// Keeps its own copy of the text; HasBuffer then tells Ui.Data.Refresh to leave it.
		/// </summary>
		public void CopyString(string aString)
		{
			m_string = aString;
			m_hasBuffer = true;
			m_dirty = true;
		}

		/// <summary>
		/// Words move to a new line where a line would grow wider than aWidth (in UI units).
		/// </summary>
		public void SetSplitString(float aWidth)
		{
			m_splitWidth = aWidth;
			m_dirty = true;
		}

		public bool HasBuffer()
		{
			return m_hasBuffer;
		}

		public void SetColour(uint aColour)
		{
			m_colour = aColour;
		}

		public void SetPos(Vector2 aPos)
		{
			m_pos = aPos;
		}

		public Vector2 GetPos()
		{
			return m_pos;
		}

		/// <summary>
		/// Width of the widest line and height of all lines, scaled.
		/// </summary>
		public Vector2 GetSize()
		{
			if (m_dirty)
			{
				UpdateLines();
			}
			if (m_font == null)
			{
				return Vector2.Zero;
			}
			return new Vector2(m_maxWidth * m_scale, m_lines.Count * m_font.GetPixelHeight() * m_scale);
		}

		/// <summary>
		/// Changes the horizontal alignment about the same anchor x.
		/// </summary>
		public void SetAlignment(uint anAlignment)
		{
			m_alignment = anAlignment;
		}

		public void SetDepth(float aDepth)
		{
			m_depth = aDepth;
		}

		public void SetFontScale(float aScale)
		{
			if (aScale != m_scale)
			{
				m_scale = aScale;
				m_dirty = true;
			}
		}

		public float GetFontScale()
		{
			return m_scale;
		}

		/// <summary>
		/// The text is drawn through the parent's matrix.
		/// </summary>
		public void SetParent(Parent aParent)
		{
			m_parent = aParent;
		}

		public override bool IsVisible()
		{
			if (!m_enabled || m_font == null || m_string == null)
			{
				return false;
			}
			if (m_dirty)
			{
				UpdateLines();
			}
			return true;
		}

		public override void DoRender()
		{
			float y = m_pos.Y;
			for (int line = 0; line < m_lines.Count; line++)
			{
				string text = m_lines[line];
				float x = GetLineLeft(m_lineWidths[line]);
				for (int i = 0; i < text.Length; i++)
				{
					TexturePage.Frame glyph = m_font.GetGlyph(text[i]);
					if (glyph != null && glyph.m_size.X > 0.0f && glyph.m_size.Y > 0.0f)
					{
						AddGlyph(glyph, x, y);
					}
					x += m_font.GetAdvance(text[i]) * m_scale;
				}
				y += m_font.GetPixelHeight() * m_scale;
			}
		}

		/// <summary>
		/// Queues one glyph quad with its pen at aX, aY (the top of the line).
		/// </summary>
		private void AddGlyph(TexturePage.Frame aGlyph, float aX, float aY)
		{
			float left = aX + aGlyph.m_offset.X * m_scale;
			float top = aY + aGlyph.m_offset.Y * m_scale;
			float right = left + aGlyph.m_size.X * m_scale;
			float bottom = top + aGlyph.m_size.Y * m_scale;

			// TL, TR, BL, BR, the vertex order of a sprite in the batch.
			UiScreen.SetFontTexture(aGlyph.m_texture);
			AddVert(left, top, aGlyph.m_uv0.X, aGlyph.m_uv0.Y);
			AddVert(right, top, aGlyph.m_uv1.X, aGlyph.m_uv0.Y);
			AddVert(left, bottom, aGlyph.m_uv0.X, aGlyph.m_uv1.Y);
			AddVert(right, bottom, aGlyph.m_uv1.X, aGlyph.m_uv1.Y);
		}

		private void AddVert(float aX, float aY, float aU, float aV)
		{
			if (m_parent != null)
			{
				Extensions.Vector2Transform(ref aX, ref aY, ref m_parent.m_matrix);
			}
			UiScreen.AddBatchVert(aX, aY, aU, aV, m_colour);
		}

		/// <summary>
		/// Left edge of a line of the given width (font pixels) under the current alignment.
		/// </summary>
		private float GetLineLeft(float aWidth)
		{
			if ((m_alignment & TEXT_ALIGN_RIGHT) != 0)
			{
				return m_pos.X - aWidth * m_scale;
			}
			if ((m_alignment & TEXT_ALIGN_HCENTRE) != 0)
			{
				return m_pos.X - aWidth * m_scale * 0.5f;
			}
			return m_pos.X;
		}

		/// <summary>
		/// Splits the text into lines and measures them.
		/// </summary>
		private void UpdateLines()
		{
			m_dirty = false;
			m_lines.Clear();
			m_lineWidths.Clear();
			m_maxWidth = 0.0f;
			if (m_font == null || m_string == null)
			{
				return;
			}

			if (m_splitWidth <= 0.0f)
			{
				AddLine(m_string);
				return;
			}

			string[] words = m_string.Split(' ');
			string line = null;
			for (int i = 0; i < words.Length; i++)
			{
				string longer = (line == null) ? words[i] : line + " " + words[i];
				// A word wider than the split width still goes on a line of its own.
				if (line != null && MeasureWidth(longer) * m_scale > m_splitWidth)
				{
					AddLine(line);
					line = words[i];
				}
				else
				{
					line = longer;
				}
			}
			AddLine(line);
		}

		private void AddLine(string aLine)
		{
			float width = MeasureWidth(aLine);
			m_lines.Add(aLine);
			m_lineWidths.Add(width);
			m_maxWidth = Math.Max(m_maxWidth, width);
		}

		/// <summary>
		/// Sum of the advances, in font pixels.
		/// </summary>
		private float MeasureWidth(string aText)
		{
			float width = 0.0f;
			for (int i = 0; i < aText.Length; i++)
			{
				width += m_font.GetAdvance(aText[i]);
			}
			return width;
		}

		/// <summary>
		/// The area of the text before any parent matrix.
		/// </summary>
		public override void GetBbox(out Box2f anArea)
		{
			Vector2 size = GetSize();
			anArea = new Box2f();
			anArea.m_min = new Vector2(GetLineLeft(m_maxWidth), m_pos.Y);
			anArea.m_max = anArea.m_min + size;
		}

		/// <summary>
		/// Same area as the 2D box, flattened to Z = 0.
		/// </summary>
		public override void GetBbox(out Box3f anArea)
		{
			Box2f b;
			GetBbox(out b);
			anArea = new Box3f();
			anArea.m_min = new Vector3(b.m_min.X, b.m_min.Y, 0.0f);
			anArea.m_max = new Vector3(b.m_max.X, b.m_max.Y, 0.0f);
		}

		public override float GetDepth()
		{
			return m_depth;
		}

		public override uint GetDepthSortId()
		{
			if (m_font == null || m_font.GetTexture() == null)
			{
				return 0;
			}
			return (uint)m_font.GetTexture().DepthSortId;
		}

		public override void Enable(bool aFlag)
		{
			m_enabled = aFlag;
		}

		/// <summary>
		/// Holds no pooled slot or buffer, so there is nothing to give back.
		/// </summary>
		public override void Dispose()
		{
		}

		public override int GetType()
		{
			return TYPE_UISTRING;
		}
	}
}
