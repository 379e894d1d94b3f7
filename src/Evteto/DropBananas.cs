/*
 * Animates banana pickups flying from the monkey toward a fixed HUD point, crediting the amount
 * with Cash.AddCash when each arrives. It also bursts star particles on request. Flights live in a
 * ring buffer of NUM_FLYING_BANANAS slots running from m_bananaStart (oldest) to m_bananaEnd (next
 * free). One slot is always left empty so that start == end means empty, which allows at most nine
 * flights. PickupBananas fills the end slot, Update advances times and retires finished slots from
 * the start, and DoRender draws the visible sprites.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;

namespace Evteto
{
	public class DropBananas : GameUi.Component
	{
		public const string ID = "bana";
		
		public const int FRAME_STAR1 = 0;
		public const int FRAME_STAR2 = 1;
		public const int NUM_FRAMES = 2;
		
		public const int NUM_FLYING_BANANAS = 10;
		
		/// <summary>
		/// One slot holds its sprite, the frame last given to it, the launch point, time
		/// accumulated from Globals.m_timeStep (finished once past 1.0) and the amount to credit.
		/// </summary>
		public class FlyingBanana
		{
			public Render.Sprite m_sprite = new Render.Sprite();
			
			public Render.TexturePage.Frame m_frame;
			public Vector2 m_pos;
			public float m_time;
			public int m_count;
			
			public void Dispose()
			{
				m_sprite.Dispose();
			}
		}
		
		public override uint GetName() {return (uint) ID.GetHashCode();}
		
		public static uint GetID(){return ((uint)ID.GetHashCode());}
		
		public DropBananas(GameUi aParent) : base(aParent)
		{
			m_instance = aParent.GetParticleInstance();
			
			m_frames[FRAME_STAR1] = m_instance.AddFrame(Globals.m_uiPage.FindFrame("hud_star1"));
			m_frames[FRAME_STAR2] = m_instance.AddFrame(Globals.m_uiPage.FindFrame("hud_star2"));
			
			m_bananaFrame0 = MyUi.GetBananaFrame(0);
			m_bananaFrame1 = MyUi.GetBananaFrame(5);
			
			for(uint i=0;i < NUM_FLYING_BANANAS;i++)
			{
				m_bananas[i] = new FlyingBanana();
				
				// Null so that the first pickup in each slot always calls SetFrame.
				m_bananas[i].m_frame = null;
			}
			
			m_bananaStart = m_bananaEnd = 0;
		}
		
		public override void Dispose()
		{
			for(int i = 0;i < m_bananas.Length;++i)
			{
				m_bananas[i].Dispose();
			}
		}

		public override void Update()
		{
			// The target is (width / 2 − 140, 20); on a 960-wide render that is (340, 20).
			Vector2 endPos = new Vector2(StartConfig.s_render.m_width * 0.5f - 140.0f,20.0f);
			
			int a = m_bananaStart;
			
			while(a != m_bananaEnd)
			{
				FlyingBanana fb = m_bananas[a];
				fb.m_time += Globals.m_timeStep;
				
				// Every flight starts at 0 and gains the same step each frame, so the oldest
				// flight always finishes first. That is why a finished slot can be retired just by
				// advancing m_bananaStart.
				if(fb.m_time > 1.0f)
				{
					fb.m_sprite.ClearFlags((UInt16)Render.Sprite.Flags.FLAG_RENDER);

					// The amount is credited here, on arrival, not at pickup.
					Cash.AddCash((uint)fb.m_count);
					
					m_bananaStart ++;
					if(m_bananaStart == NUM_FLYING_BANANAS)
					{
						m_bananaStart = 0;
					}
				}
				else
				{	
					Vector2 startPos = fb.m_pos;
					
					Vector2 centreToTarget = startPos - endPos;
					
					fb.m_sprite.SetFlags((UInt16)Render.Sprite.Flags.FLAG_RENDER);
					
					// Moves from the pickup point toward endPos by the eased fraction
					// LerpQuadratic(m_time). A fraction of 0 leaves the sprite at m_pos, and 1
					// puts it on endPos.
					fb.m_sprite.SetPos(startPos - centreToTarget * Utils.LerpQuadratic(fb.m_time));
					
					float rot = fb.m_sprite.rot();
					
					rot -= 27.0f;
					if(rot < 360.0f)
					{
						rot += 360.0f;
					}
					
					fb.m_sprite.SetRotation(rot);
				}
				++a;
				if(a == NUM_FLYING_BANANAS)
				{
					a = 0;
				}
			}
		}
		
		public override void DoRender()
		{
			for(int i = 0;i < NUM_FLYING_BANANAS;++i)
			{
				if(m_bananas[i].m_sprite.IsVisible() == true)
				{
					m_bananas[i].m_sprite.DoRender();
				}
			}
		}
		
		public override void AddToScene(ref Render.Scene scene)
		{
			
		}
		
		/// <summary>
		/// Spawns aNumber * 2 stars at aPos, stepping the launch angle by 360 / aNumber from a
		/// random start. Each direction is therefore used twice, with random speed, spin, scale,
		/// fade end and frame. For aNumber 4 that is 8 stars, two every 90°. With aNumber 0 the
		/// loop does not run.
		/// </summary>
		public void DropStars(int aNumber,Vector2 aPos)
		{
			float startAngle = Random.Float(360.0f);
			float oneStar = 360.0f / aNumber;
			
			Particles.DirectSpawn2D ds = new Particles.DirectSpawn2D();
			ds.Initialise();
			ds.m_pos = aPos;
			ds.m_scale = 0.2f;
			ds.m_lifeTime =			1.5f;
			ds.m_fadeStart =		0.1f;
			ds.m_fadeEnd =			1.0f;
			ds.m_gravity =			0.003f;
			ds.m_frameIndex =		0;
			
			for(int i = 0;i < aNumber * 2;++i)
			{
				float speed = 0.04f + Random.Float(0.1f);
				float rotVel = 5.0f + Random.Float(30.0f);
				
				Vector2 dir = new Vector2(0.0f,1.0f);
				
				dir = dir.Rotate(Utils.DegreesToRadians(startAngle));
				dir *= speed;
				
				ds.m_dir = dir;
				ds.m_rotVel =			rotVel;
				
				ds.m_frameIndex = m_frames[Random.U32() % NUM_FRAMES];
				ds.m_scale = Random.Float(0.1f,0.4f);
				ds.m_fadeEnd = Random.Float(0.9f,1.3f);
				
				m_instance.Spawn(ds);
				
				startAngle += oneStar;
				
				if(startAngle >= 360.0f)
				{
					startAngle -= 360.0f;
				}
			}
		}
		
		/// <summary>
		/// Launches one flying banana carrying aNumber. If no slot is free (the next end would
		/// equal m_bananaStart), the whole amount is credited at once instead.
		/// </summary>
		public void PickupBananas(int aNumber)
		{
			int next = m_bananaEnd + 1;
			if(next == NUM_FLYING_BANANAS)
			{
				next = 0;
			}
			
			if(next != m_bananaStart)
			{
				MonkeyObj monkey = MonkeyObj.Instance();
				
				Vector2 monkeyPos = monkey.GetPos();
				
				// get monkey into game container space
				monkeyPos = Extensions.Vector2Transform(monkeyPos,Map.Fetch().GetParent().m_matrix);
				
				FlyingBanana fb = m_bananas[m_bananaEnd];
				fb.m_time = 0.0f;
				fb.m_count = aNumber;
				fb.m_pos = monkeyPos;
				
				// Amounts of 100 or more use the second frame. Scale is 2.0 from 1000, 0.8 from
				// 100 and 0.4 otherwise, so 250 gives the second frame at 0.8. The first frame
				// always pairs with 0.4, which is why SetFrame can be skipped when that frame is
				// unchanged.
				Render.TexturePage.Frame f = aNumber >= 100 ? m_bananaFrame1 : m_bananaFrame0;
				
				// SetFrame is called when the slot's frame changes, and always for frame 1, whose
				// scale depends on the amount.
				if(f != fb.m_frame || f == m_bananaFrame1)
				{
					fb.m_frame = f;
					
					float scale = aNumber >= 1000 ? 2.0f : aNumber >= 100 ? 0.8f : 0.4f;
					fb.m_sprite.SetFrame(ref f,scale * Globals.m_uiScale);
				}
				
				m_bananaEnd = next;
				
				// Credits nothing now; Update credits the real amount when this flight lands.
				Cash.AddCash((uint)0);
			}
			else
			{
				Cash.AddCash((uint)aNumber);
			}
		}
		
		private FlyingBanana[] m_bananas = new FlyingBanana[NUM_FLYING_BANANAS];
		
		private int m_bananaStart;
		private int m_bananaEnd;
				
		private Particles.Instance2D m_instance;
		private int[] m_frames = new int[NUM_FRAMES];
		private Render.TexturePage.Frame m_bananaFrame0;
		private Render.TexturePage.Frame m_bananaFrame1;
		
	} // class DropBananas
} // namespace Evteto
