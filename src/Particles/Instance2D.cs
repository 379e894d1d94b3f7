using System;
using System.Collections.Generic;
using Evteto;
using Render;

namespace Particles
{
	/// <summary>
	/// A set of 2D particles drawn from the frames added to it; DirectSpawn2D.m_frameIndex is an
	/// index AddFrame returned. Without a parent the particles are placed in screen units (the
	/// HUD's), with one they are placed in the parent's space.
	/// </summary>
	public class Instance2D
	{
		private Parent m_parent;
		private List<TexturePage.Frame> m_frames = new List<TexturePage.Frame>();
		private List<Particle2D> m_particles = new List<Particle2D>();

		public Instance2D() : this(null)
		{
		}

		public Instance2D(Parent aParent)
		{
			m_parent = aParent;
		}

		public int AddFrame(TexturePage.Frame aFrame)
		{
			m_frames.Add(aFrame);
			return m_frames.Count - 1;
		}

		public void Spawn(DirectSpawn2D aSpawn)
		{
			m_particles.Add(new Particle2D(aSpawn));
		}

		public int GetNumParticles()
		{
			return m_particles.Count;
		}

		/// <summary>
		/// Moves every particle on by Globals.m_timeStep and drops those whose life is over.
		/// </summary>
		public void Update()
		{
			for (int i = m_particles.Count - 1; i >= 0; i--)
			{
				if (!m_particles[i].Update(Globals.m_timeStep))
				{
					m_particles.RemoveAt(i);
				}
			}
		}

		public void DoRender()
		{
			for (int i = 0; i < m_particles.Count; i++)
			{
				m_particles[i].DoRender(m_frames[m_particles[i].m_frameIndex], m_parent);
			}
		}
	}
}
