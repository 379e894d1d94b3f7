/*
 * Draws Box2D debug shapes as 2D lines: polygons edge by edge, circles as a loop of
 * CIRCLE_SEGMENTS chords. Every point goes through Transform, which applies the shared
 * s_renderMatrix, before Line2D.Add queues the line. Colour turns Box2D's 0..1 channels into an
 * opaque packed colour.
 */
using System;
using Sce.PlayStation.Core;
using Box2D.XNA;
using Evteto;

namespace Physics
{
	/// <summary>
	/// Draws the Box2D shapes as lines through Render.Line2D, transformed by s_renderMatrix.
	/// </summary>
	public class Box2DDebugRender : DebugDraw
	{
		/// <summary>
		/// Shared by every draw call, so it must be set before Box2D draws; Transform reads only
		/// its 2D scale/rotation terms and its r30, r31 translation.
		/// </summary>
		public static Mat44 s_renderMatrix = Mat44.Identity();

		private const int CIRCLE_SEGMENTS = 16;

		public override void DrawPolygon(Vector2[] someVertices, int aCount, float aRed, float aGreen, float aBlue)
		{
			uint colour = Colour(aRed, aGreen, aBlue);
			for (int i = 0; i < aCount; i++)
			{
				// The modulo closes the outline: with aCount 3 the edges are 0-1, 1-2 and 2-0.
				Render.Line2D.Add(Transform(someVertices[i]), Transform(someVertices[(i + 1) % aCount]), colour);
			}
		}

		public override void DrawCircle(Vector2 aCentre, float aRadius, float aRed, float aGreen, float aBlue)
		{
			uint colour = Colour(aRed, aGreen, aBlue);
			Vector2 previous = Transform(new Vector2(aCentre.X + aRadius, aCentre.Y));
			for (int i = 1; i <= CIRCLE_SEGMENTS; i++)
			{
				// The last step reaches 2π, landing back on the start point, so the loop closes.
				float angle = (float)(2.0 * Math.PI * i / CIRCLE_SEGMENTS);
				Vector2 next = Transform(new Vector2(aCentre.X + aRadius * (float)Math.Cos(angle), aCentre.Y + aRadius * (float)Math.Sin(angle)));
				Render.Line2D.Add(previous, next, colour);
				previous = next;
			}
		}

		private static Vector2 Transform(Vector2 aPoint)
		{
			return new Vector2(aPoint.X * s_renderMatrix.r00() + aPoint.Y * s_renderMatrix.r10() + s_renderMatrix.r30(),
			                   aPoint.X * s_renderMatrix.r01() + aPoint.Y * s_renderMatrix.r11() + s_renderMatrix.r31());
		}

		private static uint Colour(float aRed, float aGreen, float aBlue)
		{
			// The casts truncate, so a channel of 0.5 becomes 127.
			return Utils.MAKE_RGBA((uint)(aRed * 255.0f), (uint)(aGreen * 255.0f), (uint)(aBlue * 255.0f), 255);
		}
	}
}
