// Stands in for Box2D.XNA (its Fixture and FixtureDef): a small working replacement of the members the
// game calls, written from the game's callers.
using System;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	public class FixtureDef
	{
		public Shape shape;
		public object userData;
		public float density;
		/// <summary>
		/// 0 to 1: how much of the approach speed a contact gives back as bounce.
		/// </summary>
		public float restitution;
	}

	/// <summary>
	/// A shape attached to a body, with the game's user data.
	/// </summary>
	public class Fixture
	{
		internal b2Body m_body;
		internal Shape m_shape;
		internal Vector2[] m_worldVertices;
		internal Vector2[] m_worldNormals;
		internal float m_restitution;
		private object m_userData;

		internal Fixture(b2Body aBody, FixtureDef aDef)
		{
			m_body = aBody;
			m_shape = aDef.shape.Clone();
			m_userData = aDef.userData;
			m_restitution = aDef.restitution;
			PolygonShape polygon = m_shape as PolygonShape;
			if (polygon != null)
			{
				m_worldVertices = new Vector2[polygon._vertexCount];
				m_worldNormals = new Vector2[polygon._vertexCount];
			}
		}

		public object GetUserData()
		{
			return m_userData;
		}

		/// <summary>
		/// Fills the world vertices and normals of a polygon fixture from the body's transform.
		/// </summary>
		internal void UpdateWorldPolygon()
		{
			PolygonShape polygon = (PolygonShape)m_shape;
			float c = MathF.Cos(m_body.m_angle);
			float s = MathF.Sin(m_body.m_angle);
			for (int i = 0; i < polygon._vertexCount; i++)
			{
				m_worldVertices[i] = m_body.GetWorldPoint(polygon._vertices[i]);
				Vector2 n = polygon._normals[i];
				m_worldNormals[i] = new Vector2(c * n.X - s * n.Y, s * n.X + c * n.Y);
			}
		}
	}
}
