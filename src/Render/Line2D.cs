using System;
using Sce.PlayStation.Core;

namespace Render
{
	/// <summary>
	/// Debug lines (the outlines of UI tap and drag areas, UiObject.RenderDebug). Like Quad2D, each
	/// line is queued at once into the UI batch, as a quad one unit thick sampling the same opaque
	/// texel of the UI page, and is drawn when the batch is flushed.
	/// </summary>
	public static class Line2D
	{
		static float[] s_uvs = { 193.5f / 256.0f, 37.5f / 256.0f, 193.75f / 256.0f, 37.75f / 256.0f };

		public static void EngineCreation()
		{
		}

		public static void EngineReset()
		{
		}

		public static void Add(Vector2 aFrom, Vector2 aTo, uint aColour)
		{
			Vector2 dir = aTo - aFrom;
			float length = (float)Math.Sqrt(dir.X * dir.X + dir.Y * dir.Y);
			if (length <= 0.0f)
			{
				return;
			}
			// Half a unit either side of the line.
			Vector2 side = new Vector2(-dir.Y, dir.X) * (0.5f / length);

			Evteto.UiScreen.SetFontTexture(Evteto.Globals.m_uiPage.GetTexture(0));
			Evteto.UiScreen.AddBatchVert(aFrom.X + side.X, aFrom.Y + side.Y, s_uvs[0], s_uvs[1], aColour);
			Evteto.UiScreen.AddBatchVert(aTo.X + side.X, aTo.Y + side.Y, s_uvs[2], s_uvs[1], aColour);
			Evteto.UiScreen.AddBatchVert(aFrom.X - side.X, aFrom.Y - side.Y, s_uvs[0], s_uvs[3], aColour);
			Evteto.UiScreen.AddBatchVert(aTo.X - side.X, aTo.Y - side.Y, s_uvs[2], s_uvs[3], aColour);
		}
	}
}
