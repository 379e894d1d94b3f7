// Stands in for Box2D.XNA (its Contact, IContactListener, Manifold, ContactImpulse, WorldManifold and
// FixedArray2): a small working replacement of the members the game calls, written from the game's callers.
using System;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	/// <summary>
	/// Told about contacts during b2World.Step: BeginContact when two fixtures start touching, PreSolve
	/// every step while they touch (SetEnabled(false) lets them pass this step), PostSolve after an
	/// enabled contact is solved, EndContact when they stop touching or a body is destroyed.
	/// </summary>
	public interface IContactListener
	{
		void BeginContact(Contact contact);
		void EndContact(Contact contact);
		void PreSolve(Contact contact, ref Manifold oldManifold);
		void PostSolve(Contact contact, ref ContactImpulse impulse);
	}

	/// <summary>
	/// The previous step's manifold; no data is kept here.
	/// </summary>
	public struct Manifold
	{
	}

	public struct ContactImpulse
	{
		/// <summary>
		/// [0]: the impulse along the normal that stopped the bodies' approach (0 if they were not
		/// approaching).
		/// </summary>
		public FixedArray2<float> normalImpulses;
	}

	public struct WorldManifold
	{
		/// <summary>
		/// Unit normal, world coordinates, from fixture A towards fixture B.
		/// </summary>
		public Vector2 _normal;

		/// <summary>
		/// [0]: the contact point in world coordinates, half way between the two surfaces. [1] is unused.
		/// </summary>
		public FixedArray2<Vector2> _points;
	}

	public struct FixedArray2<T>
	{
		public T _value0;
		public T _value1;

		public T this[int anIndex]
		{
			get
			{
				switch (anIndex)
				{
					case 0:
						return _value0;
					case 1:
						return _value1;
					default:
						throw new IndexOutOfRangeException();
				}
			}
			set
			{
				switch (anIndex)
				{
					case 0:
						_value0 = value;
						break;
					case 1:
						_value1 = value;
						break;
					default:
						throw new IndexOutOfRangeException();
				}
			}
		}
	}

	/// <summary>
	/// Two touching fixtures of different bodies.
	/// </summary>
	public class Contact
	{
		internal Fixture m_fixtureA;
		internal Fixture m_fixtureB;
		internal Vector2 m_normal;
		internal Vector2 m_point;
		internal float m_separation;
		internal bool m_enabled = true;
		internal bool m_touching = false;
		internal int m_stepStamp;

		internal Contact(Fixture aFixtureA, Fixture aFixtureB)
		{
			m_fixtureA = aFixtureA;
			m_fixtureB = aFixtureB;
		}

		public Fixture GetFixtureA()
		{
			return m_fixtureA;
		}

		public Fixture GetFixtureB()
		{
			return m_fixtureB;
		}

		public void GetWorldManifold(ref WorldManifold aWorldManifold)
		{
			aWorldManifold._normal = m_normal;
			aWorldManifold._points[0] = m_point;
		}

		/// <summary>
		/// false: this contact is not solved in the current step (PreSolve enables it again each step).
		/// </summary>
		public void SetEnabled(bool aFlag)
		{
			m_enabled = aFlag;
		}
	}
}
