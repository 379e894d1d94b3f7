// Stands in for Box2D.XNA's collision routines: a small working replacement, written from the game's
// callers; circles and convex polygons (separating axes).
using System;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	internal static class Collision
	{
		/// <summary>
		/// True when the fixtures touch (closer than LINEAR_SLOP). aNormal is the unit normal from A to B,
		/// aPoint the world point half way between the surfaces, aSeparation the distance between them
		/// (negative when they overlap).
		/// </summary>
		internal static bool Collide(Fixture aFixtureA, Fixture aFixtureB, out Vector2 aNormal, out Vector2 aPoint, out float aSeparation)
		{
			aNormal = new Vector2(0.0f, 0.0f);
			aPoint = aNormal;
			aSeparation = float.MaxValue;

			Vector2 centreA;
			Vector2 centreB;
			float radiusA;
			float radiusB;
			aFixtureA.m_shape.ComputeBound(out centreA, out radiusA);
			aFixtureB.m_shape.ComputeBound(out centreB, out radiusB);
			Vector2 d = aFixtureB.m_body.GetWorldPoint(centreB) - aFixtureA.m_body.GetWorldPoint(centreA);
			float reach = radiusA + radiusB + b2World.LINEAR_SLOP;
			if (d.X * d.X + d.Y * d.Y > reach * reach)
			{
				return false;
			}

			CircleShape circleA = aFixtureA.m_shape as CircleShape;
			CircleShape circleB = aFixtureB.m_shape as CircleShape;
			if (circleA != null && circleB != null)
			{
				CircleCircle(aFixtureA.m_body.GetWorldPoint(circleA._p), circleA._radius, aFixtureB.m_body.GetWorldPoint(circleB._p), circleB._radius, out aNormal, out aPoint, out aSeparation);
			}
			else if (circleB != null)
			{
				aFixtureA.UpdateWorldPolygon();
				PolygonCircle(aFixtureA.m_worldVertices, aFixtureA.m_worldNormals, aFixtureB.m_body.GetWorldPoint(circleB._p), circleB._radius, out aNormal, out aPoint, out aSeparation);
			}
			else if (circleA != null)
			{
				aFixtureB.UpdateWorldPolygon();
				PolygonCircle(aFixtureB.m_worldVertices, aFixtureB.m_worldNormals, aFixtureA.m_body.GetWorldPoint(circleA._p), circleA._radius, out aNormal, out aPoint, out aSeparation);
				aNormal = aNormal * -1.0f;
			}
			else
			{
				aFixtureA.UpdateWorldPolygon();
				aFixtureB.UpdateWorldPolygon();
				PolygonPolygon(aFixtureA, aFixtureB, out aNormal, out aPoint, out aSeparation);
			}
			return aSeparation < b2World.LINEAR_SLOP;
		}

		private static float Dot(Vector2 a, Vector2 b)
		{
			return a.X * b.X + a.Y * b.Y;
		}

		private static void CircleCircle(Vector2 aCentreA, float aRadiusA, Vector2 aCentreB, float aRadiusB, out Vector2 aNormal, out Vector2 aPoint, out float aSeparation)
		{
			Vector2 d = aCentreB - aCentreA;
			float distance = MathF.Sqrt(Dot(d, d));
			aNormal = (distance > 1.0e-6f) ? d * (1.0f / distance) : new Vector2(1.0f, 0.0f);
			aSeparation = distance - aRadiusA - aRadiusB;
			aPoint = ((aCentreA + aNormal * aRadiusA) + (aCentreB - aNormal * aRadiusB)) * 0.5f;
		}

		/// <summary>
		/// aNormal points from the polygon to the circle.
		/// </summary>
		private static void PolygonCircle(Vector2[] someVertices, Vector2[] someNormals, Vector2 aCentre, float aRadius, out Vector2 aNormal, out Vector2 aPoint, out float aSeparation)
		{
			int count = someVertices.Length;
			int face = 0;
			float faceSeparation = -float.MaxValue;
			for (int i = 0; i < count; i++)
			{
				float s = Dot(someNormals[i], aCentre - someVertices[i]);
				if (s > faceSeparation)
				{
					faceSeparation = s;
					face = i;
				}
			}
			Vector2 v1 = someVertices[face];
			Vector2 v2 = someVertices[(face + 1) % count];
			Vector2 surface;
			if (faceSeparation > 0.0f && Dot(aCentre - v1, v2 - v1) <= 0.0f)
			{
				surface = v1;
			}
			else if (faceSeparation > 0.0f && Dot(aCentre - v2, v1 - v2) <= 0.0f)
			{
				surface = v2;
			}
			else
			{
				// Facing the edge, or the centre is inside the polygon.
				aNormal = someNormals[face];
				aSeparation = faceSeparation - aRadius;
				surface = aCentre - aNormal * faceSeparation;
				aPoint = (surface + (aCentre - aNormal * aRadius)) * 0.5f;
				return;
			}
			Vector2 d = aCentre - surface;
			float distance = MathF.Sqrt(Dot(d, d));
			aNormal = (distance > 1.0e-6f) ? d * (1.0f / distance) : someNormals[face];
			aSeparation = distance - aRadius;
			aPoint = (surface + (aCentre - aNormal * aRadius)) * 0.5f;
		}

		/// <summary>
		/// The face of aReference that separates most from aIncident, and the vertex of aIncident deepest
		/// past it.
		/// </summary>
		private static float MaxSeparation(Fixture aReference, Fixture anIncident, out int aFace, out int aVertex)
		{
			aFace = 0;
			aVertex = 0;
			float best = -float.MaxValue;
			for (int i = 0; i < aReference.m_worldVertices.Length; i++)
			{
				float deepest = float.MaxValue;
				int deepestVertex = 0;
				for (int j = 0; j < anIncident.m_worldVertices.Length; j++)
				{
					float s = Dot(aReference.m_worldNormals[i], anIncident.m_worldVertices[j] - aReference.m_worldVertices[i]);
					if (s < deepest)
					{
						deepest = s;
						deepestVertex = j;
					}
				}
				if (deepest > best)
				{
					best = deepest;
					aFace = i;
					aVertex = deepestVertex;
				}
			}
			return best;
		}

		/// <summary>
		/// One contact point, half way between the surfaces: at the incident polygon's deepest vertex, or
		/// when an edge lies along the reference face, at the middle of the part of it facing that face.
		/// </summary>
		private static Vector2 ContactPoint(Fixture aReference, int aFace, Fixture anIncident, int aVertex)
		{
			Vector2 normal = aReference.m_worldNormals[aFace];
			Vector2 r1 = aReference.m_worldVertices[aFace];
			Vector2 r2 = aReference.m_worldVertices[(aFace + 1) % aReference.m_worldVertices.Length];
			int count = anIncident.m_worldVertices.Length;
			Vector2 v = anIncident.m_worldVertices[aVertex];
			Vector2 previous = anIncident.m_worldVertices[(aVertex + count - 1) % count];
			Vector2 next = anIncident.m_worldVertices[(aVertex + 1) % count];
			Vector2 other = (Dot(normal, previous - r1) < Dot(normal, next - r1)) ? previous : next;
			if (Dot(normal, other - r1) - Dot(normal, v - r1) < b2World.LINEAR_SLOP)
			{
				Vector2 tangent = r2 - r1;
				float faceLength = MathF.Sqrt(Dot(tangent, tangent));
				tangent = tangent * (1.0f / faceLength);
				float a = Dot(tangent, v - r1);
				float b = Dot(tangent, other - r1);
				float low = MathF.Max(MathF.Min(a, b), 0.0f);
				float high = MathF.Min(MathF.Max(a, b), faceLength);
				if (low <= high && MathF.Abs(b - a) > 1.0e-6f)
				{
					v = v + (other - v) * ((0.5f * (low + high) - a) / (b - a));
				}
			}
			return v - normal * (0.5f * Dot(normal, v - r1));
		}
		private static void PolygonPolygon(Fixture aFixtureA, Fixture aFixtureB, out Vector2 aNormal, out Vector2 aPoint, out float aSeparation)
		{
			int faceA;
			int vertexB;
			int faceB;
			int vertexA;
			float separationA = MaxSeparation(aFixtureA, aFixtureB, out faceA, out vertexB);
			float separationB = MaxSeparation(aFixtureB, aFixtureA, out faceB, out vertexA);
			// Face A is preferred unless face B separates clearly more.
			if (separationB > 0.98f * separationA + 0.001f)
			{
				aNormal = aFixtureB.m_worldNormals[faceB] * -1.0f;
				aSeparation = separationB;
				aPoint = ContactPoint(aFixtureB, faceB, aFixtureA, vertexA);
			}
			else
			{
				aNormal = aFixtureA.m_worldNormals[faceA];
				aSeparation = separationA;
				aPoint = ContactPoint(aFixtureA, faceA, aFixtureB, vertexB);
			}
		}
	}
}
