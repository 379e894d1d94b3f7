/*
 * Animates a group of flower sprites placed around a given position by a fixed table of offsets
 * and rotations. The constructor makes one hidden sprite per table entry, with a random flower and
 * a start delay one tick longer than the entry before, so the sprites appear in turn. Each Update
 * counts the delays down, shows a sprite once its delay ends, and then drives its frame and
 * SetFrame value through a repeating grow, hold and shrink cycle. DoRender draws only the visible
 * sprites.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto;
using Render;

namespace Hud
{
	public class SpriteString
	{
		private int m_count;
		private Letter[] m_sprites;

		public SpriteString(Vector2 aPos, Parent aParent)
		{
			m_count   = s_flowerData.Length;
			m_sprites = new Letter[m_count];
			for( int i = 0; i < m_count; ++i )
			{
				// Each table entry gives X and Y offsets from aPos and, in Z, the rotation passed
				// to SetRotation.
				Vector2 pos = new Vector2(aPos.X + s_flowerData[i].X, aPos.Y + s_flowerData[i].Y);
				float   rot = s_flowerData[i].Z;
				m_sprites[i] = new Letter();
				// Masking with 3 picks one of four flowers, numbered 0 to 3.
				m_sprites[i].m_flower = (int) Random.U32() & 3;
				m_sprites[i].m_count  = 0;
				// Entry 0 waits 1 tick and entry 10 waits 11 ticks.
				m_sprites[i].m_delay  = 1 + i;
				TexturePage.Frame frame = MyUi.GetFlowerFrame(m_sprites[i].m_flower, 0);
				m_sprites[i].m_sprite.SetFrame(ref frame, 0.0f);
				m_sprites[i].m_sprite.SetRotation(rot);
				// Sprites start without the render flag; Update sets it when the delay reaches
				// zero.
				m_sprites[i].m_sprite.ClearFlags((ushort)Sprite.Flags.FLAG_RENDER);
				m_sprites[i].m_sprite.SetPos(pos);
			}
		}

		public void Update()
		{
			const float s_intensity = 0.55f;
			// The peak SetFrame value scales with the UI scale: at a scale of 1 it is 0.55.
			float mul = s_intensity * Globals.m_uiScale;
			for( int i = 0; i < m_count; ++i )
			{
				if (m_sprites[i].m_delay != 0)
				{
					// The delay is floored at zero, so a large time step shows the sprite at once
					// instead of leaving the delay negative.
					m_sprites[i].m_delay = System.Math.Max(0, m_sprites[i].m_delay - Globals.m_timeTicks);
					if (m_sprites[i].m_delay == 0)
					{
						m_sprites[i].m_sprite.SetFlags((ushort)Sprite.Flags.FLAG_RENDER);
					}
				}
				else
				{
					m_sprites[i].m_count += Globals.m_timeTicks;
					// count is halved into tick. Count 0 to 32 gives tick 0 to 16, and tick stays
					// clamped at 16 up to count 81. Past 40, tick mirrors to 60 minus tick, so
					// count 90 gives 15 and count 120 gives 0. At count 122, tick is -1, which
					// resets count to 0 and restarts the cycle.
					int  tick = m_sprites[i].m_count >> 1;
					if (tick > 40)		tick = 60 - tick;
					if (tick < 0)		m_sprites[i].m_count = 0;
					TexturePage.Frame frame = null;
					float mask = 1.0f;
					{
						// The clamp also turns the -1 from the reset frame into 0; for tick 8 the
						// value is 0.5 times mul.
						tick = Utils.Clamp(0, tick, 16);
						mask = ((float) tick / 16.0f) * mul;
						frame = MyUi.GetFlowerFrame(m_sprites[i].m_flower, tick);
					}
					if (frame != null)
					{
						m_sprites[i].m_sprite.SetFrame(ref frame, mask);
					}
				}
			}
		}

		public void DoRender()
		{
			for( int i = 0; i < m_count; ++i )
			{
				if (m_sprites[i].m_sprite.IsVisible())
				{
					m_sprites[i].m_sprite.DoRender();
				}
			}
		}

		public static Vector3 [] s_flowerData = new Vector3[]
		{
			// row 1
			new Vector3( -147.21f   ,  22.445002f , 183.5126f	),
			new Vector3( -146.28f   ,   7.325f    , 180.9133f	),
			new Vector3( -146.04f   ,  -7.825f    , 181.5171f	),
			new Vector3( -145.64f   , -22.97f     , 181.64f		),
			// row 2
			new Vector3( -133.65001f, -26.775f    , 295.7627f	),
			new Vector3( -119.945f  , -20.16f     , 357.3983f	),
			new Vector3( -119.21999f,  -4.195f    , 236.6433f	),
			new Vector3( -132.09f   ,   4.275f    , 266.74658f	),
			// row 3
			new Vector3( -102.16499f,  23.795f    , 183.3726f	),
			new Vector3( -101.23499f,   8.075001f , 180.5336f	),
			new Vector3( -101.090004f, -7.675f    , 359.8394f	),
			new Vector3( -101.045f  , -23.425f    , 180.1885f	),
			// row 4
			new Vector3(  -90.095f  , -24.725f    , 270.1531f	),
			new Vector3(  -76.695f  , -24.69f     , 270.1531f	),
			new Vector3(  -93.57f   ,  -1.085f    , 268.3817f	),
			new Vector3(  -79.475f  ,  -1.485f    , 268.3817f	),
			new Vector3(  -89.54f   ,  23.625f    , 271.0304f	),
			new Vector3(  -75.244995f, 23.885f    , 271.0304f	),
			// row 5
			new Vector3(  -57.82f   ,  22.345001f , 357.7962f	),
			new Vector3(  -58.415f  ,   6.86f     , 358.4041f	),
			new Vector3(  -58.845f  ,  -8.635f    , 357.2652f	),
			new Vector3(  -59.585f  , -24.115f    , 357.0741f	),
			// row 6
			new Vector3(  -48.925f  , -27.2f      , 282.4795f	),
			new Vector3(  -35.255f  , -24.175f    , 327.4718f	),
			new Vector3(  -27.895f  , -12.630001f , 204.6594f	),
			new Vector3(  -33.32f   ,  -0.805f    , 258.23322f	),
			new Vector3(  -47.09f   ,   2.06f     , 268.464f	),
			new Vector3(  -36.975f  ,  11.045f    , 322.11108f	),
			new Vector3(  -28.775002f, 21.58f     , 322.11108f	),
			// row 7
			new Vector3(   -9.655001f,  23.735f   , 356.937f	),
			new Vector3(  -10.48f   ,   8.36f     , 357.2559f	),
			new Vector3(  -11.215f  ,  -7.025f    , 356.7444f	),
			new Vector3(  -12.09f   , -22.400002f , 356.3551f	),
			// row 8
			new Vector3(   -0.5f    , -24.66f     , 269.70648f	),
			new Vector3(   10.5f    , -24.72f     , 269.70648f	),
			new Vector3(    0.17f   ,   0.705f    , 267.30652f	),
			new Vector3(   10.559999f,  0.215f    , 267.30652f	),
			new Vector3(   29.045f  ,  24.835f    , 359.6528f	),
			new Vector3(   28.945f  ,   8.89f     , 358.7042f	),
			new Vector3(   28.585f  ,  -7.06f     , 358.1299f	),
			new Vector3(   28.064999f, -23.0f     , 358.0373f	),
			// row 9
			new Vector3(   40.895f  , -25.625f    , 269.0267f	),
			new Vector3(   53.039997f, -25.83f    , 269.0268f	),
			new Vector3(   39.23f   ,  -1.365f    , 268.4322f	),
			new Vector3(   49.274998f, -1.64f     , 268.4322f	),
			new Vector3(   41.975002f, 24.744999f , 268.8996f	),
			new Vector3(   56.024998f, 24.474998f , 268.8996f	),
			// row10
			new Vector3(  102.495f  ,  21.09f     , 244.9113f	),
			new Vector3(   90.615f  ,  26.65f     , 289.8464f	),
			new Vector3(   78.509995f,  22.28f    , 336.0008f	),
			new Vector3(   73.159996f,  10.26f    , 358.1414f	),
			new Vector3(   72.725f  ,  -3.05f     , 190.5757f	),
			new Vector3(   75.17f   , -16.140001f , 218.1019f	),
			new Vector3(   83.18f   , -26.355001f , 276.76428f	),
			new Vector3(   95.945f  , -24.84f     , 310.2507f	),
			// row11
			new Vector3(  132.45f   ,  22.59f     , 359.899f	),
			new Vector3(  132.48f   ,   6.39f     , 359.899f	),
			new Vector3(  132.51f   ,  -9.809999f , 359.8989f	),
			new Vector3(  117.935005f, -23.15f    , 268.8128f	),
			new Vector3(  131.585f  , -23.43f     , 268.8128f	),
			new Vector3(  145.23f   , -23.715f    , 268.8128f	),
		};

		/// <summary>
		/// Per-sprite state: m_delay counts down to the first display, m_count drives the animation
		/// cycle, and m_flower selects the flower frames.
		/// </summary>
		private class Letter
		{
			public int    m_count;
			public int    m_delay;
			public int    m_flower;
			public Sprite m_sprite = new Sprite();
		}
	}
}
