using System;
using Sce.PlayStation.Core;
using Box2D.XNA;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// The physics bodies of one game object, built from the colliders of its definition: one
	/// body in the physics world at the object's place, one fixture per colbox, colsphere or
	/// colcapsule (a box with a circle at each end). The game moves the body (Animate); the
	/// fixtures' user data is the object, which the world's contact callback (GameObj.Collide)
	/// asks. Box2D works in metres, Physics.Engine.DefaultUnitsPerMetre game units each.
	/// </summary>
	public class GameObjBodies
	{
		private b2World m_world;
		private b2Body m_body;
		private Vector2 m_startPos;
		private float m_startAngle;
		private bool m_collide = true;
		private int m_category = 0;

		/// <summary>
		/// Builds the body for anObj from the colliders of its tier entry's definition, placed as
		/// EnvObject.CreateSprite places the sprite. The bodies are level bodies
		/// (Globals.COLLISION_BACKGROUND). A definition without colliders makes no body.
		/// </summary>
		public void Initialise(ref GameObj anObj, ref TierIniFile.Entry anEntry, float aXoffset, float aYoffset)
		{
			m_category = Globals.COLLISION_BACKGROUND;
			EnvObject envObject = EnvObject.Find(anEntry.m_source);
			if (envObject == null || envObject.GetNumColliders() == 0)
			{
				return;
			}

			float metres = Map.MAP_SCALE / Physics.Engine.DefaultUnitsPerMetre();
			bool flip = anEntry.IsFlipEntryX();
			MapConfig config = new MapConfig();
			config.m_xOffset = aXoffset;
			config.m_yOffset = aYoffset;
			float angle = anEntry.m_rotation;
			if (flip)
			{
				angle = -angle;
			}

			BodyDef bodyDef = new BodyDef();
			bodyDef.type = BodyType.Kinematic;
			bodyDef.position = EnvObject.GetMapPos(anEntry.m_position, anEntry.IsFlipTierX(), config) * (1.0f / Physics.Engine.DefaultUnitsPerMetre());
			bodyDef.angle = Utils.DegreesToRadians(angle);
			m_world = Physics.Engine.GetWorld();
			m_body = m_world.CreateBody(bodyDef);
			m_startPos = bodyDef.position;
			m_startAngle = bodyDef.angle;

			for (int i = 0; i < envObject.GetNumColliders(); i++)
			{
				EnvObject.Collider collider = envObject.GetCollider(i);
				Vector2 centre = new Vector2(collider.m_origin.X, -collider.m_origin.Z) * (metres * anEntry.m_scale);
				Vector2 size = new Vector2(collider.m_size.X, collider.m_size.Z) * (metres * anEntry.m_scale);
				float rotation = Utils.DegreesToRadians(collider.m_rotation);
				if (flip)
				{
					centre.X = -centre.X;
					rotation = -rotation;
				}

				switch (collider.m_type)
				{
				case ObjectsIniFile.Type.COLLISION_BOX:
					AddBox(centre, size, rotation, anObj);
					break;
				case ObjectsIniFile.Type.COLLISION_SPHERE:
					AddCircle(centre, size.X * 0.5f, anObj);
					break;
				case ObjectsIniFile.Type.COLLISION_CAPSULE:
				{
					// A box along the longer side, closed by a circle at each end.
					bool wide = size.X >= size.Y;
					float radius = (wide ? size.Y : size.X) * 0.5f;
					float half = (wide ? size.X : size.Y) * 0.5f - radius;
					Vector2 along = (wide ? new Vector2(half, 0.0f) : new Vector2(0.0f, half)).Rotate(rotation);
					if (half > 0.0f)
					{
						AddBox(centre, wide ? new Vector2(2.0f * half, size.Y) : new Vector2(size.X, 2.0f * half), rotation, anObj);
					}
					AddCircle(centre + along, radius, anObj);
					AddCircle(centre - along, radius, anObj);
					break;
				}
				}
			}
		}

		/// <summary>
		/// Builds a dynamic body for anObj (the monkey): one circle of radius aRadius at aPos
		/// (game units), moved by the world under its gravity, its contacts and its velocity.
		/// aRestitution is how much of its speed it keeps bouncing off a solid body; aCategory
		/// is its Globals.COLLISION_* bit.
		/// </summary>
		public void InitialiseDynamic(ref GameObj anObj, Vector2 aPos, float aRadius, float aRestitution, int aCategory)
		{
			m_category = aCategory;
			float metres = 1.0f / Physics.Engine.DefaultUnitsPerMetre();
			BodyDef bodyDef = new BodyDef();
			bodyDef.type = BodyType.Dynamic;
			bodyDef.position = aPos * metres;
			m_world = Physics.Engine.GetWorld();
			m_body = m_world.CreateBody(bodyDef);
			m_startPos = bodyDef.position;

			CircleShape shape = new CircleShape();
			shape._radius = aRadius * metres;
			FixtureDef fixtureDef = new FixtureDef();
			fixtureDef.shape = shape;
			fixtureDef.userData = anObj;
			fixtureDef.density = 1.0f;
			fixtureDef.restitution = aRestitution;
			m_body.CreateFixture(fixtureDef);
		}

		/// <summary>
		/// The body, null when the object has none.
		/// </summary>
		public b2Body GetBody()
		{
			return m_body;
		}

		private void AddBox(Vector2 aCentre, Vector2 aSize, float aRotation, GameObj anObj)
		{
			PolygonShape shape = new PolygonShape();
			shape.SetAsBox(aSize.X * 0.5f, aSize.Y * 0.5f, aCentre, aRotation);
			FixtureDef fixtureDef = new FixtureDef();
			fixtureDef.shape = shape;
			fixtureDef.userData = anObj;
			m_body.CreateFixture(fixtureDef);
		}

		private void AddCircle(Vector2 aCentre, float aRadius, GameObj anObj)
		{
			CircleShape shape = new CircleShape();
			shape._p = aCentre;
			shape._radius = aRadius;
			FixtureDef fixtureDef = new FixtureDef();
			fixtureDef.shape = shape;
			fixtureDef.userData = anObj;
			m_body.CreateFixture(fixtureDef);
		}

		/// <summary>
		/// Off: the bodies meet nothing (they stay in the world).
		/// </summary>
		public void SetCollide(bool aSetting)
		{
			m_collide = aSetting;
		}

		public bool IsColliding()
		{
			return m_collide;
		}

		/// <summary>
		/// The Globals.COLLISION_* bit of the bodies, 0 when none was given.
		/// </summary>
		public int GetCategory()
		{
			return m_category;
		}

		/// <summary>
		/// Moves the bodies by the change of the object's position (game units) and angle
		/// (degrees) since it was placed.
		/// </summary>
		public void Animate(Vector2 aPosDiff, float anAngleDiff)
		{
			if (m_body != null)
			{
				m_body.SetTransform(m_startPos + aPosDiff * (1.0f / Physics.Engine.DefaultUnitsPerMetre()), m_startAngle + Utils.DegreesToRadians(anAngleDiff));
			}
		}

		/// <summary>
		/// Takes the bodies out of the world they were made in.
		/// </summary>
		public void Destroy()
		{
			if (m_body != null)
			{
				m_world.DestroyBody(m_body);
				m_body = null;
			}
		}
	}
}
