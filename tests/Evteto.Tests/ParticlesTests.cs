using System;
using System.Collections.Generic;
using System.Reflection;
using Sce.PlayStation.Core;
using Evteto;
using Particles;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// Particles spawned through the engine (from the shipped effect files) and straight into an
	/// instance, seen as the quads they queue in the UI batch: where, how opaque, how many.
	/// </summary>
	public class ParticlesTests
	{
		private const float STEP = 1.0f / 60.0f;

		/// <summary>
		/// One drawn particle: the centre of its quad, its width and its alpha (0..1).
		/// </summary>
		private struct Quad
		{
			public Vector2 m_centre;
			public float m_width;
			public float m_alpha;
		}

		[Fact]
		public void TriggeredBurstSpawnsItsParticlesWhichMoveFadeAndEnd()
		{
			TestGame.Boot();
			float lOldStep = Globals.m_timeStep;
			Globals.m_timeStep = STEP;
			try
			{
				string lFile = Globals.m_particlesHash[Globals.GEM_APPEAR];
				EffectIniFile lDef = new EffectIniFile(lFile);
				Assert.False(lDef.m_continuous);
				Assert.True(lDef.m_speedMin > 0.0f && lDef.m_fadeIn < lDef.m_life - lDef.m_fadeOut);

				Render.Parent lParent = new Render.Parent();
				lParent.m_matrix.SetTranslate(20.0f, 30.0f, 0.0f);
				Engine2D lEngine = Globals.ParticlesEngine();
				uint lHandle = lEngine.TriggerFile(lFile, lParent, 100.0f, 200.0f);
				Assert.NotEqual(0u, lHandle);
				Assert.True(lEngine.IsRunning(lHandle));

				// All of the burst at the trigger point, put through the parent.
				List<Quad> lQuads = Drawn(lEngine);
				Assert.Equal(lDef.m_count, lQuads.Count);
				Vector2 lStart = new Vector2(120.0f, 230.0f);
				for (int i = 0; i < lQuads.Count; i++)
				{
					Assert.True(Distance(lQuads[i].m_centre, lStart) < 0.01f);
				}

				// Each moves off, at least at the least speed, and keeps moving.
				lEngine.Update();
				List<Quad> lFirst = Drawn(lEngine);
				lEngine.Update();
				List<Quad> lSecond = Drawn(lEngine);
				Assert.Equal(lDef.m_count, lSecond.Count);
				for (int i = 0; i < lFirst.Count; i++)
				{
					Assert.True(Distance(lFirst[i].m_centre, lStart) > 0.5f * lDef.m_speedMin * 1000.0f * STEP);
					Assert.True(Distance(lSecond[i].m_centre, lFirst[i].m_centre) > 0.0f);
					Assert.Equal(1.0f, lFirst[i].m_alpha, 2);
				}

				// Half way through the fade out, half faded.
				int lFrames = (int)Math.Round((lDef.m_life - lDef.m_fadeOut * 0.5f) / STEP);
				for (int f = 2; f < lFrames; f++)
				{
					lEngine.Update();
				}
				float lExpected = (lDef.m_life - lFrames * STEP) / lDef.m_fadeOut;
				lQuads = Drawn(lEngine);
				Assert.Equal(lDef.m_count, lQuads.Count);
				for (int i = 0; i < lQuads.Count; i++)
				{
					Assert.Equal(lExpected, lQuads[i].m_alpha, 1);
				}

				// Gone after their life.
				for (int f = lFrames; f <= (int)Math.Ceiling(lDef.m_life / STEP); f++)
				{
					lEngine.Update();
				}
				Assert.False(lEngine.IsRunning(lHandle));
				Assert.Empty(Drawn(lEngine));
			}
			finally
			{
				Globals.m_timeStep = lOldStep;
			}
		}

		[Fact]
		public void ContinuousEffectRunsWhileKeptGoingThenDiesOut()
		{
			TestGame.Boot();
			float lOldStep = Globals.m_timeStep;
			Globals.m_timeStep = STEP;
			try
			{
				string lFile = Globals.m_particlesHash[Globals.GHOST_MIST];
				EffectIniFile lDef = new EffectIniFile(lFile);
				Assert.True(lDef.m_continuous);

				Engine2D lEngine = Globals.ParticlesEngine();
				uint lHandle = lEngine.TriggerFile(lFile, new Render.Parent(), 50.0f, 50.0f);

				// Kept going as GhostData does, following a moving point, for three lifetimes.
				Vector2 lPoint = new Vector2(50.0f, 50.0f);
				int lFrames = (int)(3.0f * lDef.m_life / STEP);
				for (int f = 0; f < lFrames; f++)
				{
					Assert.True(lEngine.IsRunning(lHandle));
					lPoint = new Vector2(50.0f + f, 50.0f);
					lEngine.SetContinuous(lHandle, lPoint.X, lPoint.Y);
					lEngine.Update();
				}
				Assert.True(lEngine.IsRunning(lHandle));

				// As many alive as a lifetime spawns, the newest by the point's last place.
				List<Quad> lQuads = Drawn(lEngine);
				float lAlive = lDef.m_count * lDef.m_life;
				Assert.InRange(lQuads.Count, lAlive - 2.0f, lAlive + 2.0f);
				float lNearest = float.MaxValue;
				for (int i = 0; i < lQuads.Count; i++)
				{
					lNearest = Math.Min(lNearest, Distance(lQuads[i].m_centre, lPoint));
				}
				Assert.True(lNearest < 5.0f);

				// Left alone it spawns no more: its particles fade out and it ends.
				lEngine.Update();
				Assert.True(lEngine.IsRunning(lHandle));
				int lLeft = Drawn(lEngine).Count;
				Assert.True(lLeft > 0 && lLeft <= lQuads.Count);
				for (int f = 0; f <= (int)Math.Ceiling(lDef.m_life / STEP); f++)
				{
					lEngine.Update();
				}
				Assert.False(lEngine.IsRunning(lHandle));
				Assert.Empty(Drawn(lEngine));
			}
			finally
			{
				Globals.m_timeStep = lOldStep;
			}
		}

		/// <summary>
		/// The HUD's use (Points, DropBananas): a score rising at its speed in units a millisecond,
		/// a star with gravity falling behind it, both fading in and gone after their life.
		/// </summary>
		[Fact]
		public void DirectSpawnsMoveAtTheirSpeedFadeInAndEnd()
		{
			TestGame.Boot();
			float lOldStep = Globals.m_timeStep;
			Globals.m_timeStep = STEP;
			try
			{
				Instance2D lHud = new Instance2D();
				Render.TexturePage.Frame lFrame = Globals.m_uiPage.FindFrame("hud_star1");
				int lStar = lHud.AddFrame(lFrame);

				DirectSpawn2D ds = new DirectSpawn2D();
				ds.Initialise();
				ds.m_pos = new Vector2(100.0f, 300.0f);
				ds.m_dir = new Vector2(0.0f, -0.025f);
				ds.m_scale = 0.5f;
				ds.m_lifeTime = 2.3f;
				ds.m_fadeStart = 0.2f;
				ds.m_fadeEnd = 0.3f;
				ds.m_frameIndex = lStar;
				lHud.Spawn(ds);
				ds.m_gravity = 0.003f;
				ds.m_rotVel = 10.0f;
				lHud.Spawn(ds);

				Run(lHud, 6);
				List<Quad> lQuads = Drawn(lHud);
				Assert.Equal(2, lQuads.Count);
				Assert.Equal(0.5f, lQuads[0].m_alpha, 1);
				Assert.Equal(0.5f, lQuads[1].m_alpha, 1);

				// One second: 25 units up; the star's gravity has turned it downwards.
				Run(lHud, 54);
				lQuads = Drawn(lHud);
				Assert.Equal(100.0f, lQuads[0].m_centre.X, 2);
				Assert.Equal(275.0f, lQuads[0].m_centre.Y, 1);
				Assert.Equal(lFrame.m_size.X * 0.5f, lQuads[0].m_width, 2);
				Assert.Equal(1.0f, lQuads[0].m_alpha, 2);
				Assert.True(lQuads[1].m_centre.Y > 300.0f);

				Run(lHud, (int)Math.Ceiling(1.3f / STEP) + 1);
				Assert.Equal(0, lHud.GetNumParticles());
				Assert.Empty(Drawn(lHud));
			}
			finally
			{
				Globals.m_timeStep = lOldStep;
			}
		}

		private static void Run(Instance2D anInstance, int aFrames)
		{
			for (int f = 0; f < aFrames; f++)
			{
				anInstance.Update();
			}
		}

		private static float Distance(Vector2 aFrom, Vector2 aTo)
		{
			Vector2 lDelta = aTo - aFrom;
			return (float)Math.Sqrt(lDelta.LengthSquared());
		}

		private static List<Quad> Drawn(Engine2D anEngine)
		{
			UiScreen.RenderAllText();
			anEngine.DoRender();
			return TakeBatch();
		}

		private static List<Quad> Drawn(Instance2D anInstance)
		{
			UiScreen.RenderAllText();
			anInstance.DoRender();
			return TakeBatch();
		}

		/// <summary>
		/// The quads queued in the UI batch (x, y, r, g, b, a, u, v, texture a vertex; four
		/// vertices TL, TR, BL, BR a quad), which is then flushed.
		/// </summary>
		private static List<Quad> TakeBatch()
		{
			BindingFlags lStatic = BindingFlags.NonPublic | BindingFlags.Static;
			float[] lVerts = (float[])typeof(UiScreen).GetField("s_textVerts", lStatic).GetValue(null);
			int lCount = (int)typeof(UiScreen).GetField("s_vertIndex", lStatic).GetValue(null);
			List<Quad> lQuads = new List<Quad>();
			for (int q = 0; q < lCount; q += 36)
			{
				Quad lQuad = new Quad();
				lQuad.m_centre = new Vector2((lVerts[q] + lVerts[q + 9] + lVerts[q + 18] + lVerts[q + 27]) * 0.25f,
					(lVerts[q + 1] + lVerts[q + 10] + lVerts[q + 19] + lVerts[q + 28]) * 0.25f);
				lQuad.m_width = lVerts[q + 9] - lVerts[q];
				lQuad.m_alpha = lVerts[q + 5];
				lQuads.Add(lQuad);
			}
			UiScreen.RenderAllText();
			return lQuads;
		}
	}
}
