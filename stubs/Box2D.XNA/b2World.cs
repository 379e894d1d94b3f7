// Stands in for Box2D.XNA (its World, named b2World in the game's port): a small working replacement
// of the members the game calls, written from the game's callers.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	/// <summary>
	/// The physics world. Each Step moves the bodies, finds the contacts between fixtures of two bodies
	/// (at least one of them dynamic), reports them to the ContactListener and pushes apart the ones still
	/// enabled after PreSolve. Bodies never sleep.
	/// </summary>
	public class b2World
	{
		/// <summary>
		/// Fixtures closer than this (in metres) count as touching.
		/// </summary>
		internal const float LINEAR_SLOP = 0.005f;

		/// <summary>
		/// Contacts approaching slower than this (metres a second) do not bounce.
		/// </summary>
		internal const float VELOCITY_THRESHOLD = 1.0f;

		private b2Body m_bodyList = null;
		private b2Body m_processList = null;
		private List<b2Joint> m_joints = new List<b2Joint>();
		private Dictionary<(Fixture, Fixture), Contact> m_contacts = new Dictionary<(Fixture, Fixture), Contact>();
		private List<Contact> m_touching = new List<Contact>();
		private List<Contact> m_ended = new List<Contact>();
		private bool m_locked = false;
		private int m_stepCount = 0;

		public Vector2 Gravity { get; set; }
		public IContactListener ContactListener { get; set; }
		public DebugDraw DebugDraw { get; set; }

		/// <summary>
		/// aDoSleep is accepted and ignored: bodies never sleep here.
		/// </summary>
		public b2World(Vector2 aGravity, bool aDoSleep)
		{
			Gravity = aGravity;
		}

		/// <summary>
		/// A body created during Step (from a contact callback) waits on the process list and joins the
		/// body list when the step ends.
		/// </summary>
		public b2Body CreateBody(BodyDef aDef)
		{
			b2Body body = new b2Body(this, aDef);
			if (m_locked)
			{
				Link(ref m_processList, body);
			}
			else
			{
				Link(ref m_bodyList, body);
			}
			return body;
		}

		/// <summary>
		/// Ends the body's touching contacts (EndContact) and destroys its joints.
		/// </summary>
		public void DestroyBody(b2Body aBody)
		{
			List<Contact> ended = new List<Contact>();
			foreach (Contact contact in m_contacts.Values)
			{
				if (contact.m_fixtureA.m_body == aBody || contact.m_fixtureB.m_body == aBody)
				{
					ended.Add(contact);
				}
			}
			EndContacts(ended);
			for (int i = m_joints.Count - 1; i >= 0; i--)
			{
				if (m_joints[i].m_bodyA == aBody || m_joints[i].m_bodyB == aBody)
				{
					m_joints.RemoveAt(i);
				}
			}
			if (aBody.m_prev != null)
			{
				aBody.m_prev.m_next = aBody.m_next;
			}
			else if (m_bodyList == aBody)
			{
				m_bodyList = aBody.m_next;
			}
			else if (m_processList == aBody)
			{
				m_processList = aBody.m_next;
			}
			if (aBody.m_next != null)
			{
				aBody.m_next.m_prev = aBody.m_prev;
			}
			aBody.m_prev = null;
			aBody.m_next = null;
			aBody.m_world = null;
		}

		public b2Body GetBodyList()
		{
			return m_bodyList;
		}

		/// <summary>
		/// Bodies created during the current Step; empty (null) between steps.
		/// </summary>
		public b2Body GetProcessList()
		{
			return m_processList;
		}

		public b2Joint CreateJoint(JointDef aDef)
		{
			b2Joint joint = new DistanceJoint((DistanceJointDef)aDef);
			m_joints.Add(joint);
			return joint;
		}

		public void DestroyJoint(b2Joint aJoint)
		{
			m_joints.Remove(aJoint);
		}

		/// <summary>
		/// Gravity on dynamic bodies, joints, positions, then contacts: the ones still enabled after
		/// PreSolve push the dynamic bodies out and stop their approach along the normal.
		/// </summary>
		public void Step(float aDt, int aVelocityIterations, int aPositionIterations)
		{
			if (aDt <= 0.0f)
			{
				return;
			}
			m_locked = true;
			m_stepCount++;

			for (b2Body body = m_bodyList; body != null; body = body.m_next)
			{
				if (body.m_type == BodyType.Dynamic)
				{
					body.m_linearVelocity = body.m_linearVelocity + Gravity * aDt;
				}
			}
			foreach (b2Joint joint in m_joints)
			{
				joint.InitVelocityConstraints(aDt);
			}
			for (int i = 0; i < aVelocityIterations; i++)
			{
				foreach (b2Joint joint in m_joints)
				{
					joint.SolveVelocityConstraints();
				}
			}
			for (b2Body body = m_bodyList; body != null; body = body.m_next)
			{
				if (body.m_type != BodyType.Static)
				{
					body.m_position = body.m_position + body.m_linearVelocity * aDt;
				}
			}
			for (int i = 0; i < aPositionIterations; i++)
			{
				foreach (b2Joint joint in m_joints)
				{
					joint.SolvePositionConstraints();
				}
			}

			Collide();

			while (m_processList != null)
			{
				b2Body body = m_processList;
				m_processList = body.m_next;
				Link(ref m_bodyList, body);
			}
			m_locked = false;
		}

		/// <summary>
		/// Draws every fixture's shape through the DebugDraw when its flags ask for shapes.
		/// </summary>
		public void DrawDebugData()
		{
			if (DebugDraw == null || (DebugDraw.Flags & DebugDrawFlags.Shape) == 0)
			{
				return;
			}
			for (b2Body body = m_bodyList; body != null; body = body.m_next)
			{
				float red = 0.5f;
				float green = 0.9f;
				float blue = 0.5f;
				if (body.m_type == BodyType.Kinematic)
				{
					green = 0.5f;
					blue = 0.9f;
				}
				else if (body.m_type == BodyType.Dynamic)
				{
					red = 0.9f;
					green = 0.7f;
					blue = 0.7f;
				}
				foreach (Fixture fixture in body.m_fixtures)
				{
					CircleShape circle = fixture.m_shape as CircleShape;
					if (circle != null)
					{
						DebugDraw.DrawCircle(body.GetWorldPoint(circle._p), circle._radius, red, green, blue);
					}
					else
					{
						fixture.UpdateWorldPolygon();
						DebugDraw.DrawPolygon(fixture.m_worldVertices, fixture.m_worldVertices.Length, red, green, blue);
					}
				}
			}
		}

		private static void Link(ref b2Body aList, b2Body aBody)
		{
			aBody.m_prev = null;
			aBody.m_next = aList;
			if (aList != null)
			{
				aList.m_prev = aBody;
			}
			aList = aBody;
		}

		private void Collide()
		{
			m_touching.Clear();
			for (b2Body bodyA = m_bodyList; bodyA != null; bodyA = bodyA.m_next)
			{
				for (b2Body bodyB = bodyA.m_next; bodyB != null; bodyB = bodyB.m_next)
				{
					if (bodyA.m_type != BodyType.Dynamic && bodyB.m_type != BodyType.Dynamic)
					{
						continue;
					}
					foreach (Fixture fixtureA in bodyA.m_fixtures)
					{
						foreach (Fixture fixtureB in bodyB.m_fixtures)
						{
							Vector2 normal;
							Vector2 point;
							float separation;
							if (!Collision.Collide(fixtureA, fixtureB, out normal, out point, out separation))
							{
								continue;
							}
							Contact contact;
							if (!m_contacts.TryGetValue((fixtureA, fixtureB), out contact))
							{
								contact = new Contact(fixtureA, fixtureB);
								m_contacts.Add((fixtureA, fixtureB), contact);
							}
							contact.m_normal = normal;
							contact.m_point = point;
							contact.m_separation = separation;
							contact.m_stepStamp = m_stepCount;
							m_touching.Add(contact);
						}
					}
				}
			}

			m_ended.Clear();
			foreach (Contact contact in m_contacts.Values)
			{
				if (contact.m_stepStamp != m_stepCount)
				{
					m_ended.Add(contact);
				}
			}
			EndContacts(m_ended);

			foreach (Contact contact in m_touching)
			{
				// A callback may have destroyed one of the bodies.
				if (contact.m_fixtureA.m_body.m_world != this || contact.m_fixtureB.m_body.m_world != this)
				{
					continue;
				}
				if (!contact.m_touching)
				{
					contact.m_touching = true;
					if (ContactListener != null)
					{
						ContactListener.BeginContact(contact);
					}
				}
				contact.m_enabled = true;
				if (ContactListener != null)
				{
					Manifold oldManifold = new Manifold();
					ContactListener.PreSolve(contact, ref oldManifold);
				}
				if (contact.m_enabled)
				{
					ContactImpulse impulse = new ContactImpulse();
					impulse.normalImpulses[0] = Solve(contact);
					if (ContactListener != null)
					{
						ContactListener.PostSolve(contact, ref impulse);
					}
				}
			}
		}

		private void EndContacts(List<Contact> someContacts)
		{
			foreach (Contact contact in someContacts)
			{
				m_contacts.Remove((contact.m_fixtureA, contact.m_fixtureB));
				if (contact.m_touching && ContactListener != null)
				{
					ContactListener.EndContact(contact);
				}
				contact.m_touching = false;
			}
		}

		/// <summary>
		/// Pushes the dynamic bodies out along the normal (A to B), shared by inverse mass, and takes
		/// away their approaching velocity. As in Box2D, the contact's restitution is the larger of
		/// its fixtures' (0 by default: no bounce), and an approach faster than VELOCITY_THRESHOLD
		/// is reflected times it. Returns the normal impulse applied.
		/// </summary>
		private static float Solve(Contact aContact)
		{
			b2Body bodyA = aContact.m_fixtureA.m_body;
			b2Body bodyB = aContact.m_fixtureB.m_body;
			float invMass = bodyA.m_invMass + bodyB.m_invMass;
			if (invMass <= 0.0f)
			{
				return 0.0f;
			}
			Vector2 normal = aContact.m_normal;
			Vector2 relative = bodyB.m_linearVelocity - bodyA.m_linearVelocity;
			float approach = relative.X * normal.X + relative.Y * normal.Y;
			float impulse = 0.0f;
			if (approach < 0.0f)
			{
				float restitution = MathF.Max(aContact.m_fixtureA.m_restitution, aContact.m_fixtureB.m_restitution);
				impulse = -approach / invMass;
				if (approach < -VELOCITY_THRESHOLD)
				{
					impulse *= 1.0f + restitution;
				}
				bodyA.m_linearVelocity = bodyA.m_linearVelocity - normal * (impulse * bodyA.m_invMass);
				bodyB.m_linearVelocity = bodyB.m_linearVelocity + normal * (impulse * bodyB.m_invMass);
			}
			if (aContact.m_separation < 0.0f)
			{
				float depth = -aContact.m_separation / invMass;
				bodyA.m_position = bodyA.m_position - normal * (depth * bodyA.m_invMass);
				bodyB.m_position = bodyB.m_position + normal * (depth * bodyB.m_invMass);
			}
			return impulse;
		}
	}
}
