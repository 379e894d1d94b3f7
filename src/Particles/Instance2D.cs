using System;
using Render;

namespace Particles
{
	/// <summary>
	/// A set of 2D particles drawn from the frames added to it; DirectSpawn2D.m_frameIndex is an
	/// index AddFrame returned.
	/// </summary>
	public class Instance2D
	{
		public int AddFrame(TexturePage.Frame aFrame)
		{
			throw new NotImplementedException();
		}

		public void Spawn(DirectSpawn2D aSpawn)
		{
			throw new NotImplementedException();
		}
	}
}
