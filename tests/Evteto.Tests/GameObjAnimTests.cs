using Sce.PlayStation.Core;
using Render;
using Evteto;
using Evteto.GameFiles;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The props' animations from the shipped objects file, run by the game's update time: the
	/// branch dips when landed on (position), the nest wobbles (rotation), the flower grows as it
	/// opens (scale) and shows its open image.
	/// </summary>
	public class GameObjAnimTests
	{
		/// <summary>
		/// One animation tick (objects file frame counts) per update tick.
		/// </summary>
		private const float TICK = 1.0f / 25.0f;

		[Fact]
		public void HitPropsRunTheirKeysAndComeBackToRest()
		{
			LevelTestSetup.NewLevel();
			Globals.m_timeStep = TICK;

			// branch: dips 0.1 units over 3 ticks, rises over 3, holds 1, then ends.
			BackgroundObj branch = (BackgroundObj)LevelTestSetup.Create("branch", 2.0f, 1.0f);
			Vector2 start = branch.GetPos();
			Vector2 hit = start;
			branch.Hit(ref hit, 2.0f);
			Globals.m_timeTicks = 3;
			branch.Update();
			Assert.Equal(start + new Vector2(0.0f, 5.0f), branch.GetPos());
			Assert.True(branch.GetAnim().IsTriggerActive());
			branch.Update();
			Globals.m_timeTicks = 1;
			branch.Update();
			Assert.Equal(start, branch.GetPos());
			Assert.False(branch.GetAnim().IsTriggerActive());

			// nest: turns to -8 degrees (a key of z 8), to 8, back to 0; a hit below its
			// threshold does nothing.
			BackgroundObj nest = (BackgroundObj)LevelTestSetup.Create("nest", 4.0f, 1.0f);
			MeshSprite nestSprite = nest.GetSprite();
			hit = nest.GetPos();
			nest.Hit(ref hit, 0.5f);
			Globals.m_timeTicks = 2;
			nest.Update();
			Assert.Equal(0.0f, nestSprite.rot());
			nest.Hit(ref hit, 1.0f);
			nest.Update();
			Assert.Equal(-8.0f, nestSprite.rot(), 3);
			nest.Update();
			Assert.Equal(8.0f, nestSprite.rot(), 3);
			Globals.m_timeTicks = 3;
			nest.Update();
			Assert.Equal(0.0f, nestSprite.rot());
		}

		[Fact]
		public void PingPongAnimPlaysBackWithoutRepeatingItsEnds()
		{
			ObjectsIniFile lFile = new ObjectsIniFile(new System.Text.StringBuilder(
				"[swing]\ntype = object\nanimposition = constant, 0, 0, false, pingpong, smooth, 1, 0, 0, 1, 2, 0, 0, 1, 3, 0, 0, 1, 4, 0, 0, 1\n"));
			lFile.Process();

			ObjectsIniFile.Anim lAnim = lFile.GetAnim(0);
			float[] lExpected = { 1.0f, 2.0f, 3.0f, 4.0f, 3.0f, 2.0f };
			Assert.Equal(lExpected.Length, lAnim.m_frameCount);
			for (int i = 0; i < lExpected.Length; i++)
			{
				Assert.Equal(lExpected[i], lFile.GetAnimFrame(lAnim.m_frameIndex + i).m_vec.m_x);
			}
		}

		[Fact]
		public void OpenedFlowerGrowsAndHolds()
		{
			LevelTestSetup.NewLevel();
			Globals.m_timeStep = TICK;

			GameObj flower = LevelTestSetup.Create("flower", 1.0f, 1.0f);
			MeshSprite sprite = (MeshSprite)flower.GetRenderObj();
			GameObjAnim anim = flower.GetAnim();
			anim.Trigger(ref flower, GameObjAnim.Statement.USER, 1.0f, 0.0f, Vector2.Zero);
			Globals.m_timeTicks = 4;
			anim.Update(ref flower, ref sprite, false);
			Assert.Equal(1.2f, sprite.scale().X, 4);
			Assert.Equal(1.2f, anim.GetStatus().m_scale.Y, 4);

			Globals.m_timeTicks = 10;
			anim.Update(ref flower, ref sprite, false);
			Assert.Equal(1.2f, sprite.scale().X, 4);
			// The sprite takes a new image when it is next drawn.
			sprite.IsVisible();
			Assert.Equal("flower_open", sprite.GetFrame().m_name);
		}
	}
}
