/*
 * Wraps a Box2D world behind a static Engine that the most recently constructed instance
 * registers, and the static accessors rely on one existing. CreateWorld builds the world and
 * installs a contact listener. Before each contact is solved, the listener passes both fixtures'
 * user data, the first contact point in game units and the normal to the engine's collision
 * callback, and disables the contact when the callback returns false. JointBox2D builds distance
 * joints in the registered engine's world.
 */
using System;
using Sce.PlayStation.Core;
using Box2D.XNA;
using Evteto;

namespace Physics
{
	public class Box2DContactListener : IContactListener
	{
        void IContactListener.BeginContact(Contact contact)
        {
        }

        void IContactListener.EndContact(Contact contact)
        {
        }

        void IContactListener.PreSolve(Contact aContact, ref Manifold oldManifold)
        {
            // GetCollis goes through the static engine, so an Engine must have been constructed.
            Engine.CollisFunc func = Engine.GetCollis();
            WorldManifold manifold = new WorldManifold();

            // Without a callback, every contact is solved normally.
            if (func == null)
                return;

            if (aContact.GetFixtureA() == null)
                return;

            if (aContact.GetFixtureB() == null)
                return;
                
            aContact.GetWorldManifold(ref manifold);

            float scale = Engine.DefaultUnitsPerMetre();

            Vector2 normal = new Vector2(manifold._normal.X, manifold._normal.Y);
            // Only the first manifold point is reported, scaled from metres to game units: a point
            // at x = 2.5 becomes 40 at 16 units per metre.
            float px = manifold._points[0].X;
            float py = manifold._points[0].Y;
            Vector2 pos = new Vector2(px * scale, py * scale);
            
            if (!func(aContact.GetFixtureA().GetUserData(), aContact.GetFixtureB().GetUserData(), ref pos, ref normal))
            {
                // Disabling the contact here stops the solver from producing a collision response
                // for it.
                aContact.SetEnabled(false);
            }
        }

        void IContactListener.PostSolve(Contact contact, ref ContactImpulse impulse)
        {
        }
    }

	public class Engine
	{
        private b2World m_world = null;
        /// <summary>
        /// Set by the constructor, so the last Engine created is the one the static helpers use.
        /// </summary>
        private static Engine s_engine;
        public static Box2DDebugRender s_renderInstance = new Box2DDebugRender();

        /// <summary>
        /// Returning false cancels the contact, and the position and normal are passed by
        /// reference.
        /// </summary>
        public delegate Boolean CollisFunc(object obj1, object obj2, ref Vector2 pos, ref Vector2 normal);

        public static Engine GetEngine()
        {
            return s_engine;
        }
        
        public static void SetEngine(Engine e)
        {
            s_engine = e;
        }
		
		public static float DefaultUnitsPerMetre()
		{
            return 16.0f;
		}
		
        private CollisFunc m_collisionCallback = null;
        
        public void SetCollisCallback(CollisFunc aCallback)
        {
            m_collisionCallback = aCallback;
        }
        
        public float UnitsPerMetre()
        {
            return DefaultUnitsPerMetre();
        }

        public b2World World()
        {
            return m_world;
        }

        public CollisFunc Collis()
        {
            return m_collisionCallback;
        }
		
		public static b2World GetWorld()
		{
			return GetEngine().World();
		}
        
        public static CollisFunc GetCollis()
        {
            return GetEngine().Collis();
        }
		
		public Engine()
		{
			SetEngine(this);
		}
		
		~Engine()
		{
		}
		
		public void CreateWorld()
		{
			Vector2 gravity = new Vector2(StartConfig.s_box2d.m_gravity.X, StartConfig.s_box2d.m_gravity.Y);
			// Allows resting bodies to sleep.
			bool doSleep = true;
			m_world = new b2World(gravity, doSleep);
			s_renderInstance.AppendFlags(DebugDrawFlags.Shape);
			m_world.DebugDraw = s_renderInstance;
            
            s_listenerInstace = new Box2DContactListener();
            m_world.ContactListener = s_listenerInstace;
		}
		
		public void UpdateWorld(float aTimeStep)
		{
			// Ten velocity and ten position iterations per step.
			int velocityIterations = 10;
			int positionIterations = 10;
			
			m_world.Step(aTimeStep, velocityIterations, positionIterations);
		}
		
		public void DebugRender(Mat44 aMatrix)
		{
            // The matrix is stored statically before drawing so the debug renderer can read it
            // during DrawDebugData.
            Box2DDebugRender.s_renderMatrix = aMatrix;
			m_world.DrawDebugData();
		}
		
		public void AddBody(ref Body aBody)
		{
		}
		
		public void RemoveBody(ref Body aBody)
		{
			m_world.DestroyBody(aBody.GetBody());
			// Clears the caller's reference through the ref parameter.
			aBody = null;
		}
		
		public void RemoveAllBodies()
		{
			if (m_world == null)
				return;
				
			b2Body body = null;
			// Each pass re-reads the list head, because destroying a body removes it from the
			// list.
			while ((body = m_world.GetBodyList()) != null)
			{
				m_world.DestroyBody(body);
			}
			while ((body = m_world.GetProcessList()) != null)
			{
				m_world.DestroyBody(body);
			}
			
			// CreateWorld must be called again before any other world operation.
			m_world = null;
		}
		
		public void RemoveJoint(ref Joint aJoint)
		{
			m_world.DestroyJoint(aJoint.m_joint);
		}
		
		public Vector3 GetGravity()
		{
			return new Vector3(0.0f, 0.0f, 0.0f);
		}
		
		public void SetGravity(Vector3 aVector)
		{
			// The Z component is dropped.
			m_world.Gravity = new Vector2(aVector.X, aVector.Y);
		}
        
        private static Box2DContactListener s_listenerInstace = null;
	}
	
	
	public class JointBox2D : Joint
	{
		public JointBox2D(Type aType, ref Body aBody1, ref Body aBody2) :
		base(aType, ref aBody1, ref aBody2)
		{
			// Only SPRING_2D creates a joint, and any other type leaves m_joint null.
			m_joint = null;
			
			switch (aType)
			{
				case Type.SPRING_2D:
				{
					b2Body body1 = aBody1.GetBody();
					b2Body body2 = aBody2.GetBody();
					
					DistanceJointDef jd = new DistanceJointDef();
					// The rest length is the current distance between the two body positions.
					jd.Initialize(body1, body2, body1.GetPosition(), body2.GetPosition());
					jd.frequencyHz = StartConfig.s_box2d.m_defaultSpringFrequency;
					jd.dampingRatio = StartConfig.s_box2d.m_defaultSpringDamping;
					
					m_joint = Engine.GetWorld().CreateJoint(jd);
					break;
				}
			}
		}
		
		public override void SetSoftness(float aSoftValue)
		{
			// The cast requires the joint to have been created as SPRING_2D.
			DistanceJoint joint = (DistanceJoint)m_joint;
			
			// A softness below epsilon sets a frequency of 0, which Box2D treats as a rigid
			// distance joint. Any other value gives an undamped 30 Hz spring.
			if (aSoftValue < Globals.FLT_EPSILON)
			{
				joint.SetFrequency(0.0f);
				joint.SetDampingRatio(0.0f);
			}
			else
			{
				joint.SetFrequency(30.0f);
				joint.SetDampingRatio(0.0f);
			}
		}
		
		public override void Reset()
		{
			DistanceJoint joint = (DistanceJoint)m_joint;
			joint.Reset();
		}
		
		public override void Reset(float aLength)
		{
			DistanceJoint joint = (DistanceJoint)m_joint;
			joint.Reset();
			// The length is set after Reset, so it overrides whatever Reset restored.
			joint.SetLength(aLength);
		}
	}
}
