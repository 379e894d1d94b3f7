using System;
using Render;

namespace Particles
{
	/// <summary>
	/// The 2D particle engine (Globals.ParticlesEngine()). Effects started from a file are
	/// referred to by the handle TriggerFile returns.
	/// </summary>
	public class Engine2D
	{
		private static Engine2D s_engine = null;

		/// <summary>
		/// The one engine, made on first use.
		/// </summary>
		public static Engine2D GetEngine()
		{
			if (s_engine == null)
			{
				s_engine = new Engine2D();
			}
			return s_engine;
		}

		/// <summary>
		/// Called by the render engine each frame (Render.Engine). No particle set is kept yet, so
		/// there is nothing to reset.
		/// </summary>
		public static void EngineReset()
		{
		}

		public bool IsRunning(uint aHandle)
		{
			throw new NotImplementedException();
		}

		public void SetContinuous(uint aHandle, float aX, float aY)
		{
			throw new NotImplementedException();
		}

		public uint TriggerFile(string aFileName, Parent aParent, float aX, float aY)
		{
			throw new NotImplementedException();
		}
	}
}
