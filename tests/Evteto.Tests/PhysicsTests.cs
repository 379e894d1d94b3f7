using Sce.PlayStation.Core;
using Render;
using Box2D.XNA;
using Evteto;
using Evteto.GameFiles;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The physics world LoadingScreen makes (Physics.Engine) with the level's bodies
	/// (GameObjBodies): a falling body meets the props' colliders, and the objects decide
	/// through the contact callback whether it lands or passes.
	/// </summary>
	public class PhysicsTests
	{
		private const float STEP = 1.0f / 60.0f;

		/// <summary>
		/// An object with one falling ball (radius 0.25 m), as the monkey will have; it counts
		/// its collisions and is always solid.
		/// </summary>
		private class Ball : GameObj
		{
			public b2Body m_body;
			public int m_collisions;

			public Ball(uint aFlags, Vector2 aPos) : base(aFlags)
			{
				BodyDef bodyDef = new BodyDef();
				bodyDef.type = BodyType.Dynamic;
				bodyDef.position = aPos;
				m_body = Physics.Engine.GetWorld().CreateBody(bodyDef);
				CircleShape shape = new CircleShape();
				shape._radius = 0.25f;
				FixtureDef fixtureDef = new FixtureDef();
				fixtureDef.shape = shape;
				fixtureDef.userData = this;
				fixtureDef.density = 1.0f;
				m_body.CreateFixture(fixtureDef);
			}

			public override Type GetType() { return Type.TYPE_IGNORE; }
			public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal) { m_collisions++; return true; }
			public override void SetCollide(bool aSetting) { }
			public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage) { }
			public override void Update() { }
		}

		/// <summary>
		/// A hornet that counts the times it is asked about a collision.
		/// </summary>
		private class CountingHornet : CritterHornetObj
		{
			public int m_collisions;

			public CountingHornet(EnvObject anObjectDef, MeshSprite aSprite, TierIniFile.Entry anEntry, MapConfig aConfig) : base(anObjectDef, aSprite, anEntry, aConfig)
			{
			}

			public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
			{
				m_collisions++;
				return base.CollideWith(ref anObject, ref aPos, ref aNormal);
			}
		}

		private static void Step(int aSteps)
		{
			for (int i = 0; i < aSteps; i++)
			{
				Physics.Engine.GetEngine().UpdateWorld(STEP);
			}
		}

		/// <summary>
		/// The branch at (2, 0, 0) units is (100, 0), 6.25 m along; its 1.28 x 0.32 unit box is
		/// 4 m by 1 m, so its top is at y -0.5 m.
		/// </summary>
		[Fact]
		public void BallFallsAndRestsOnABranch()
		{
			LevelTestSetup.NewLevel();
			BackgroundObj branch = (BackgroundObj)LevelTestSetup.Create("branch", 2.0f, 0.0f);
			Ball ball = new Ball(0, new Vector2(6.25f, -3.0f));

			Step(30);
			Assert.True(ball.m_body.GetPosition().Y > -3.0f);
			Step(150);

			Assert.Equal(-0.75f, ball.m_body.GetPosition().Y, 2);
			Assert.Equal(0.0f, ball.m_body.GetLinearVelocity().Y, 1);
			Assert.True(ball.m_collisions > 0);
			Assert.True(branch.IsObjectHit());
		}

		[Fact]
		public void BallIgnoringTheLevelFallsThroughABranch()
		{
			LevelTestSetup.NewLevel();
			BackgroundObj branch = (BackgroundObj)LevelTestSetup.Create("branch", 2.0f, 0.0f);
			Ball ball = new Ball(GameObj.Flags.IGNORE_LEVEL_COLLIDE, new Vector2(6.25f, -3.0f));

			Step(120);

			Assert.True(ball.m_body.GetPosition().Y > 2.0f);
			Assert.Equal(0, ball.m_collisions);
			Assert.False(branch.IsObjectHit());
		}

		/// <summary>
		/// The hornet's collider (a 0.48 unit sphere) sits at (2, 0, 0) units; a hornet is never
		/// solid, so the ball is hit but falls on through.
		/// </summary>
		[Fact]
		public void HornetIsAskedAndLetsTheBallThrough()
		{
			LevelTestSetup.NewLevel();
			EnvObject hornetDef = EnvObject.Find("hornet");
			TierIniFile.Entry entry = LevelTestSetup.Entry("hornet", 2.0f, 0.0f);
			MapConfig config = new MapConfig();
			CountingHornet hornet = new CountingHornet(hornetDef, hornetDef.CreateSprite(entry, config), entry, config);
			Ball ball = new Ball(0, new Vector2(6.25f, -3.0f));

			Step(120);

			Assert.True(hornet.m_collisions > 0);
			Assert.True(hornet.IsObjectHit());
			Assert.True(ball.m_body.GetPosition().Y > 2.0f);
		}

		/// <summary>
		/// Two balls 2 m apart joined by the game's spring, the second pulled out to 3 m: the
		/// spring pulls it back towards 2 m; made rigid at 1.5 m it holds them at that length.
		/// </summary>
		[Fact]
		public void SpringJointPullsTowardsItsLength()
		{
			LevelTestSetup.NewLevel();
			Physics.Engine.GetEngine().SetGravity(new Vector3(0.0f, 0.0f, 0.0f));
			Ball ballA = new Ball(0, new Vector2(0.0f, 0.0f));
			Ball ballB = new Ball(0, new Vector2(2.0f, 0.0f));
			Physics.Body bodyA = new Physics.Body(ballA.m_body);
			Physics.Body bodyB = new Physics.Body(ballB.m_body);
			Physics.JointBox2D joint = new Physics.JointBox2D(Physics.Joint.Type.SPRING_2D, ref bodyA, ref bodyB);

			ballB.m_body.SetTransform(new Vector2(3.0f, 0.0f), 0.0f);
			Step(1);
			float distance = ballB.m_body.GetPosition().X - ballA.m_body.GetPosition().X;
			Assert.True(distance < 3.0f);
			Assert.True(ballB.m_body.GetLinearVelocity().X < 0.0f);
			Assert.True(ballA.m_body.GetLinearVelocity().X > 0.0f);

			joint.SetSoftness(0.0f);
			joint.Reset(1.5f);
			Step(60);
			distance = ballB.m_body.GetPosition().X - ballA.m_body.GetPosition().X;
			Assert.Equal(1.5f, distance, 2);
		}
	}
}
