using System;
using Sce.PlayStation.Core;
using Evteto;
using Render;

namespace Ui
{
	/// <summary>
	/// A line of text drawn with a Render.Font. Alignment bits: 1 left, 2 centre, 8 right, 16
	/// wrap at the width given to SetSplitString; x is the anchor of that alignment. Callers call
	/// IsVisible before GetSize.
	/// </summary>
	public class UiString : RenderObj
	{
		public UiString()
		{
			throw new NotImplementedException();
		}

		public UiString(string aString, Font aFont, float aScale, float aX, float aY, uint anAlignment)
		{
			throw new NotImplementedException();
		}

		public void Init(Font aFont, float aScale, float aX, float aY, uint anAlignment)
		{
			throw new NotImplementedException();
		}

		public void SetString(string aString)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Keeps its own copy of the text; HasBuffer then tells Ui.Data.Refresh to leave it.
		/// </summary>
		public void CopyString(string aString)
		{
			throw new NotImplementedException();
		}

		public void SetSplitString(float aWidth)
		{
			throw new NotImplementedException();
		}

		public bool HasBuffer()
		{
			throw new NotImplementedException();
		}

		public void SetColour(uint aColour)
		{
			throw new NotImplementedException();
		}

		public void SetPos(Vector2 aPos)
		{
			throw new NotImplementedException();
		}

		public Vector2 GetPos()
		{
			throw new NotImplementedException();
		}

		public Vector2 GetSize()
		{
			throw new NotImplementedException();
		}

		public void SetAlignment(uint anAlignment)
		{
			throw new NotImplementedException();
		}

		public void SetDepth(float aDepth)
		{
			throw new NotImplementedException();
		}

		public void SetFontScale(float aScale)
		{
			throw new NotImplementedException();
		}

		public float GetFontScale()
		{
			throw new NotImplementedException();
		}

		public void SetParent(Parent aParent)
		{
			throw new NotImplementedException();
		}

		public override bool IsVisible()
		{
			throw new NotImplementedException();
		}

		public override void DoRender()
		{
			throw new NotImplementedException();
		}

		public override void GetBbox(out Box2f anArea)
		{
			throw new NotImplementedException();
		}

		public override void GetBbox(out Box3f anArea)
		{
			throw new NotImplementedException();
		}

		public override float GetDepth()
		{
			throw new NotImplementedException();
		}

		public override uint GetDepthSortId()
		{
			throw new NotImplementedException();
		}

		public override void Enable(bool aFlag)
		{
			throw new NotImplementedException();
		}

		public override void Dispose()
		{
			throw new NotImplementedException();
		}

		public override int GetType()
		{
			return TYPE_UISTRING;
		}
	}
}
