// Stands in for Box2D.XNA (its Body, named b2Body in the game's port, with BodyDef and BodyType): a
// small working replacement of the members the game calls, written from the game's callers.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	public enum BodyType
	{
		Static,
		Kinematic,
		Dynamic,
	}

	public class BodyDef
	{
		public BodyType type = BodyType.Static;
		public Vector2 position;
		public float angle;
		public Vector2 linearVelocity;
	}

	/// <summary>
	/// A rigid body: position, angle and linear velocity. Dynamic bodies fall under the world's gravity
	/// and are pushed by contacts and joints; kinematic bodies move by their velocity only; static bodies
	/// do not move. There is no rotation dynamics: the angle changes through SetTransform.
	/// </summary>
	public class b2Body
	{
		internal b2World m_world;
		internal b2Body m_prev;
		internal b2Body m_next;
		internal List<Fixture> m_fixtures = new List<Fixture>();
		internal BodyType m_type;
		internal Vector2 m_position;
		internal float m_angle;
		internal Vector2 m_linearVelocity;
		internal float m_mass = 0.0f;
		internal float m_invMass;

		internal b2Body(b2World aWorld, BodyDef aDef)
		{
			m_world = aWorld;
			m_type = aDef.type;
			m_position = aDef.position;
			m_angle = aDef.angle;
			m_linearVelocity = aDef.linearVelocity;
			m_invMass = (m_type == BodyType.Dynamic) ? 1.0f : 0.0f;
		}

		/// <summary>
		/// The shape is copied. A dynamic body's mass is the sum of density times area of its fixtures
		/// (1 when that is 0).
		/// </summary>
		public Fixture CreateFixture(FixtureDef aDef)
		{
			Fixture fixture = new Fixture(this, aDef);
			m_fixtures.Add(fixture);
			m_mass += aDef.density * fixture.m_shape.ComputeArea();
			if (m_type == BodyType.Dynamic && m_mass > 0.0f)
			{
				m_invMass = 1.0f / m_mass;
			}
			return fixture;
		}

		public Vector2 GetPosition()
		{
			return m_position;
		}

		public float GetAngle()
		{
			return m_angle;
		}

		public void SetTransform(Vector2 aPosition, float anAngle)
		{
			m_position = aPosition;
			m_angle = anAngle;
		}

		public Vector2 GetLinearVelocity()
		{
			return m_linearVelocity;
		}

		public void SetLinearVelocity(Vector2 aVelocity)
		{
			m_linearVelocity = aVelocity;
		}

		/// <summary>
		/// A point given in body coordinates, in world coordinates.
		/// </summary>
		public Vector2 GetWorldPoint(Vector2 aLocalPoint)
		{
			float c = MathF.Cos(m_angle);
			float s = MathF.Sin(m_angle);
			return new Vector2(m_position.X + c * aLocalPoint.X - s * aLocalPoint.Y, m_position.Y + s * aLocalPoint.X + c * aLocalPoint.Y);
		}

		/// <summary>
		/// A point given in world coordinates, in body coordinates.
		/// </summary>
		public Vector2 GetLocalPoint(Vector2 aWorldPoint)
		{
			float c = MathF.Cos(m_angle);
			float s = MathF.Sin(m_angle);
			float x = aWorldPoint.X - m_position.X;
			float y = aWorldPoint.Y - m_position.Y;
			return new Vector2(c * x + s * y, -s * x + c * y);
		}
	}
}
