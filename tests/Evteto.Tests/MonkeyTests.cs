using System;
using System.Reflection;
using Sce.PlayStation.Core;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The monkey in level 1_1, played as the app plays it (LoadingScreen, then Game), with the
	/// finger put straight into Input: dragged from the monkey in the start hammock it is aimed
	/// through the launch pointer, and released it flies.
	/// </summary>
	public class MonkeyTests
	{
		[Fact]
		public void LaunchFliesTheWayThePointerSays()
		{
			StartLevel();
			try
			{
				MonkeyObj monkey = MonkeyObj.Instance();
				Assert.Equal(MonkeyObj.State.STATE_SITTING, monkey.GetState());

				// Dragged 30 left and 80 up from the monkey on the screen.
				Vector2 seat = TestGame.ScreenPos(monkey);
				Drag(seat, seat + new Vector2(-30.0f, -80.0f));
				Assert.True(monkey.IsFlying());

				LaunchPointer pointer = (LaunchPointer)Globals.m_gameUi.FindComponent(LaunchPointer.GetID());
				Assert.Equal(360.0 + Math.Atan2(-80.0, -30.0) * 180.0 / Math.PI, pointer.GetAngle(), 2);
				Assert.Equal(Math.Sqrt(30.0 * 30.0 + 80.0 * 80.0) / Globals.m_compassLength, pointer.GetPower(), 4);

				// Nothing has moved it since the launch: its body's velocity (metres a second) is
				// the pointer's direction times its power of the full launch speed.
				float angle = Utils.DegreesToRadians(pointer.GetAngle());
				Vector2 velocity = Body(monkey).GetLinearVelocity();
				float speed = pointer.GetPower() * MonkeyObj.LAUNCH_SPEED;
				Assert.Equal(Math.Cos(angle) * speed, velocity.X, 3);
				Assert.Equal(Math.Sin(angle) * speed, velocity.Y, 3);
			}
			finally
			{
				EndLevel();
			}
		}

		[Fact]
		public void BananaTouchedForManyStepsIsCountedOnce()
		{
			StartLevel();
			try
			{
				MonkeyObj monkey = MonkeyObj.Instance();
				Map map = Map.Fetch();
				Vector2 banana = new Vector2(135.0f, -110.0f);

				// A short hop up past the climb's first banana and back into the start hammock.
				Vector2 seat = TestGame.ScreenPos(monkey);
				Drag(seat, seat + new Vector2(-4.6f, -43.1f));
				Assert.True(monkey.IsFlying());

				int framesTouching = 0;
				for (int i = 0; i < 200 && monkey.IsFlying(); i++)
				{
					TestGame.PlayFrame();
					// Monkey (24) and banana (16) radii apart.
					if ((monkey.GetPos() - banana).LengthSquared() < 40.0f * 40.0f)
					{
						framesTouching++;
					}
				}
				Assert.Equal(MonkeyObj.State.STATE_SITTING, monkey.GetState());
				Assert.True(framesTouching > 1);
				Assert.Equal(1, map.GetBananaCollected());
				Assert.Equal(1, map.GetBananaCurrent());
			}
			finally
			{
				EndLevel();
			}
		}

		/// <summary>
		/// Level 1_1 loaded and playing, its first frames run.
		/// </summary>
		private static void StartLevel()
		{
			TestGame.Boot();
			Globals.m_playData.m_world = 0;
			Globals.m_playData.m_level = 0;
			Globals.m_playData.SetClassicMode();
			App.Manager.ChangeState(Globals.m_loadingAppState);
			TestGame.PlayFrame();
			for (int i = 0; i < 10; i++)
			{
				TestGame.PlayFrame();
			}
		}

		/// <summary>
		/// Back to the main menu once the monkey has come down and the particle effects of what it
		/// collected (under a second) have run out, so none is left in the shared engine.
		/// </summary>
		private static void EndLevel()
		{
			TestGame.SetFinger(false, Vector2.Zero);
			for (int i = 0; i < 300 && MonkeyObj.Instance() != null && MonkeyObj.Instance().IsFlying(); i++)
			{
				TestGame.PlayFrame();
			}
			for (int i = 0; i < 40; i++)
			{
				TestGame.PlayFrame();
			}
			App.Manager.ChangeState(Globals.m_frontendAppState);
			TestGame.RunUntilProcess("MainMenu");
		}

		/// <summary>
		/// A finger down at aFrom, moved to aTo over two frames, then lifted there.
		/// </summary>
		private static void Drag(Vector2 aFrom, Vector2 aTo)
		{
			Input.TouchFetch(0).m_startPos = aFrom;
			TestGame.SetFinger(true, aFrom);
			TestGame.PlayFrame();
			TestGame.SetFinger(true, (aFrom + aTo) * 0.5f);
			TestGame.PlayFrame();
			TestGame.SetFinger(true, aTo);
			TestGame.PlayFrame();
			TestGame.SetFinger(false, aTo);
			TestGame.PlayFrame();
		}

		private static Box2D.XNA.b2Body Body(MonkeyObj aMonkey)
		{
			FieldInfo field = typeof(GameObj).GetField("m_bodies", BindingFlags.NonPublic | BindingFlags.Instance);
			return ((GameObjBodies)field.GetValue(aMonkey)).GetBody();
		}
	}
}
