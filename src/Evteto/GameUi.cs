using System;
using System.Collections.Generic;
using Render;

namespace Evteto
{
	/// <summary>
	/// In-game HUD container (Globals.m_gameUi). Holds the HUD components, found by their name
	/// hash, and the 2D particle instance they share. Made for each level played: the launch
	/// pointer, score popups, flying bananas and the end of level always, the credits on the
	/// credits map.
	/// </summary>
	public class GameUi
	{
		/// <summary>
		/// One HUD part. GetName returns the hash of a short id string, the same as the part's
		/// static GetID, so FindComponent can look it up. A part joins its parent's list as it
		/// is made.
		/// </summary>
		public abstract class Component
		{
			public Component(GameUi aParent)
			{
				aParent.m_components.Add(this);
			}

			public abstract uint GetName();

			public abstract void Dispose();

			public abstract void Update();

			public abstract void DoRender();

			public abstract void AddToScene(ref Scene aScene);
		}

		private List<Component> m_components = new List<Component>();

		/// <summary>
		/// Screen space (no parent), as the HUD.
		/// </summary>
		private Particles.Instance2D m_particles = new Particles.Instance2D();

		public GameUi()
		{
			new LaunchPointer(this);
			new Points(this);
			new DropBananas(this);
			new EndOfLevel(this);
			if (Globals.m_creditsMapFlag)
			{
				new Credits(this);
			}
		}

		public void Dispose()
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				m_components[i].Dispose();
			}
			m_components.Clear();
		}

		/// <summary>
		/// The component whose GetName is aName, or null.
		/// </summary>
		public Component FindComponent(uint aName)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				if (m_components[i].GetName() == aName)
				{
					return m_components[i];
				}
			}
			return null;
		}

		public Particles.Instance2D GetParticleInstance()
		{
			return m_particles;
		}

		public void Update()
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				m_components[i].Update();
			}
			m_particles.Update();
		}

		public void AddToScene(ref Scene aScene)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				m_components[i].AddToScene(ref aScene);
			}
		}

		public void DoRender()
		{
			m_particles.DoRender();
			for (int i = 0; i < m_components.Count; i++)
			{
				m_components[i].DoRender();
			}
		}
	}
}
