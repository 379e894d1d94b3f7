/*
 * Shows score pop-ups as particles on the GameUi's shared particle instance. The constructor
 * registers the 26 frames named in s_frameNames in order, so each name's position must match its
 * SCORE_* constant. Start spawns one drifting, fading particle for a chosen index. Update,
 * DoRender and AddToScene do nothing here; spawned particles are left to the instance.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;

namespace Evteto
{
	public class Points : GameUi.Component
	{
		public const string ID = "pnts";
		
		/// <summary>
		/// Entry i must name the frame for the SCORE_* constant whose value is i. NUM_MULTIPLIERS
		/// must not exceed this array's length, or the constructor's lookup throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static string[] s_frameNames = 
		{ 
			"score_x001",
			"score_x002",
			"score_x003",
			"score_x004",
			"score_x005",
			"score_x006",
			"score_x007",
			"score_x008",
			"score_x009",
			"score_x100",
			"score_x200",
			"score_x1000",
			"score_x10000",
			"score_m050",
			"score_m100",
			"score_m200",
			"score_t2",
			"score_t5",
			"score_item00",
			"score_item01",
			"score_item02",
			"score_item03",
			"score_item04",
			"score_item05",
			"score_item06",
			"score_item07"
		};
		
		public const int SCORE_PLUS1 = 0;
		public const int SCORE_PLUS2 = 1;
		public const int SCORE_PLUS3 = 2;
		public const int SCORE_PLUS4 = 3;
		public const int SCORE_PLUS5 = 4;
		public const int SCORE_PLUS6 = 5;
		public const int SCORE_PLUS7 = 6;
		public const int SCORE_PLUS8 = 7;
		public const int SCORE_PLUS9 = 8;
		public const int SCORE_PLUS100 = 9;
		public const int SCORE_PLUS200 = 10;
		public const int SCORE_PLUS1000 = 11;
		public const int SCORE_PLUS10000 = 12;
		public const int SCORE_MINUS50 = 13;
		public const int SCORE_MINUS100 = 14;
		public const int SCORE_MINUS200 = 15;
		public const int SCORE_MULT2 = 16;
		public const int SCORE_MULT5 = 17;
		public const int SCORE_ITEM00 = 18;
		public const int SCORE_ITEM01 = 19;
		public const int SCORE_ITEM02 = 20;
		public const int SCORE_ITEM03 = 21;
		public const int SCORE_ITEM04 = 22;
		public const int SCORE_ITEM05 = 23;
		public const int SCORE_ITEM06 = 24;
		public const int SCORE_ITEM07 = 25;
		public const int NUM_MULTIPLIERS = 26;
		
		public override uint GetName() {return (uint) ID.GetHashCode();}
		
		public static uint GetID(){return ((uint)ID.GetHashCode());}
		
		public override void Dispose()
		{
			
		}
		
		public Points(GameUi aParent) : base(aParent)
		{
			m_instance = aParent.GetParticleInstance();
			
			for(int i = 0;i != NUM_MULTIPLIERS;++i)
			{
				// Stores the particle-frame index returned by AddFrame, which Start later passes
				// as m_frameIndex.
				m_frames[i] = m_instance.AddFrame(Globals.m_uiPage.FindFrame(s_frameNames[i]));
			}
		}

		public override void Update()
		{
			
		}
		
		public override void DoRender()
		{
			
		}
		
		public override void AddToScene(ref Render.Scene scene)
		{
			
		}
		
		public void Start(int anIndex,Vector2 aPos)
		{
			// Indices outside 0 to NUM_MULTIPLIERS − 1 are ignored.
			if(anIndex >= 0 && anIndex < NUM_MULTIPLIERS )
			{
				int frame = m_frames[anIndex];
				
				Vector2 dir = new Vector2(0.0f,-0.025f);
				
				Particles.DirectSpawn2D ds = new Particles.DirectSpawn2D();
				ds.Initialise();
				ds.m_pos = aPos;
				ds.m_dir = dir;
				
				// Scale grows with the index: SCORE_MULT5 (17) gives 0.2 + 0.17 = 0.37.
				// SCORE_PLUS100 and all item frames are fixed at 0.3 instead.
				ds.m_scale = 0.2f + anIndex * 0.01f;
				
				if(anIndex == SCORE_PLUS100 || anIndex >= SCORE_ITEM00)
				{
					ds.m_scale = 0.3f;
				}
				
				ds.m_lifeTime = 2.3f;
				ds.m_fadeStart = 0.2f;
				ds.m_fadeEnd = 0.3f;
				ds.m_frameIndex = frame;
				
				m_instance.Spawn(ds);
			}
		
		}
		
		private Particles.Instance2D m_instance;
		private int[] m_frames = new int[NUM_MULTIPLIERS];
	} // class Points
} // namespace Evteto
