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
		public static Engine2D GetEngine()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Called by the render engine each frame (Render.Engine).
		/// </summary>
		public static void EngineReset()
		{
			throw new NotImplementedException();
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
