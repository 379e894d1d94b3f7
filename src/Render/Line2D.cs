using System;
using Sce.PlayStation.Core;

namespace Render
{
	/// <summary>
	/// Debug lines (the outlines of UI tap and drag areas, UiObject.RenderDebug).
	/// </summary>
	public static class Line2D
	{
		public static void EngineCreation()
		{
			throw new NotImplementedException();
		}

		public static void EngineReset()
		{
			throw new NotImplementedException();
		}

		public static void Add(Vector2 aFrom, Vector2 aTo, uint aColour)
		{
			throw new NotImplementedException();
		}
	}
}
