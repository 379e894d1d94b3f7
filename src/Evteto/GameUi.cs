using System;
using Render;

namespace Evteto
{
	/// <summary>
	/// In-game HUD container (Globals.m_gameUi). Holds the HUD components, found by their name
	/// hash, and the 2D particle instance they share.
	/// </summary>
	public class GameUi
	{
		/// <summary>
		/// One HUD part. GetName returns the hash of a short id string, the same as the part's
		/// static GetID, so FindComponent can look it up.
		/// </summary>
		public abstract class Component
		{
			public Component(GameUi aParent)
			{
				throw new NotImplementedException();
			}

			public abstract uint GetName();

			public abstract void Dispose();

			public abstract void Update();

			public abstract void DoRender();

			public abstract void AddToScene(ref Scene aScene);
		}

		public Component FindComponent(uint aName)
		{
			throw new NotImplementedException();
		}

		public Particles.Instance2D GetParticleInstance()
		{
			throw new NotImplementedException();
		}
	}
}
