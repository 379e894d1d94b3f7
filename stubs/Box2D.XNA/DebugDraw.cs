// Stands in for Box2D.XNA (its DebugDraw and DebugDrawFlags): a small working replacement of the members
// the game calls, written from the game's callers.
using System;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	[Flags]
	public enum DebugDrawFlags
	{
		Shape = 1 << 0,
	}

	/// <summary>
	/// Told by b2World.DrawDebugData what to draw, in world coordinates; colours are 0 to 1.
	/// </summary>
	public abstract class DebugDraw
	{
		public DebugDrawFlags Flags { get; set; }

		public void AppendFlags(DebugDrawFlags someFlags)
		{
			Flags |= someFlags;
		}

		public abstract void DrawPolygon(Vector2[] someVertices, int aCount, float aRed, float aGreen, float aBlue);

		public abstract void DrawCircle(Vector2 aCentre, float aRadius, float aRed, float aGreen, float aBlue);
	}
}
