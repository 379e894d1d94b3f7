using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// Start-up settings, read through the statics. The constructor makes empty settings;
	/// GameFiles.ConfigIniFile then fills them from config.ini.
	/// </summary>
	public class StartConfig
	{
		/// <summary>
		/// The game's own screen, in the units every position is given in. The render engine
		/// scales it to the device screen.
		/// </summary>
		public class Render
		{
			public int m_width;
			public int m_height;
			/// <summary>
			/// Vertices in the shared sprite buffer, four per sprite.
			/// </summary>
			public int m_spriteVerts;
		}

		public class Box2d
		{
			/// <summary>
			/// In metres per second squared; y grows downwards.
			/// </summary>
			public Vector2 m_gravity;
			public float m_defaultSpringFrequency;
			public float m_defaultSpringDamping;
		}

		public static Render s_render;
		public static Box2d s_box2d;

		public StartConfig()
		{
			s_render = new Render();
			s_box2d = new Box2d();
		}
	}
}
