using System;
using System.Collections.Generic;
using Render;

namespace Particles
{
	/// <summary>
	/// The 2D particle engine (Globals.ParticlesEngine()). Effect definitions are loaded once by
	/// file name (LoadFile); an effect started from one (TriggerFile) is referred to by the
	/// handle TriggerFile returns, never 0.
	/// </summary>
	public class Engine2D
	{
		private static Engine2D s_engine = null;

		private Dictionary<string, EffectIniFile> m_definitions = new Dictionary<string, EffectIniFile>();
		private List<Effect2D> m_effects = new List<Effect2D>();
		private uint m_lastHandle = 0;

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
		/// Called by the render engine each frame (Render.Engine). Particles go into the UI batch
		/// as they are drawn, so nothing is held from frame to frame that needs resetting.
		/// </summary>
		public static void EngineReset()
		{
		}

		/// <summary>
		/// Reads the definition "/Application/Resources/" + aFileName, once for each name.
		/// </summary>
		public void LoadFile(string aFileName)
		{
			if (!m_definitions.ContainsKey(aFileName))
			{
				m_definitions.Add(aFileName, new EffectIniFile(aFileName));
			}
		}

		/// <summary>
		/// False once the effect has finished (or was never started).
		/// </summary>
		public bool IsRunning(uint aHandle)
		{
			return Find(aHandle) != null;
		}

		/// <summary>
		/// Keeps a running continuous effect spawning, now at aX, aY.
		/// </summary>
		public void SetContinuous(uint aHandle, float aX, float aY)
		{
			Effect2D effect = Find(aHandle);
			if (effect != null)
			{
				effect.SetContinuous(aX, aY);
			}
		}

		/// <summary>
		/// Starts the effect loaded from aFileName at aX, aY in aParent's space.
		/// </summary>
		public uint TriggerFile(string aFileName, Parent aParent, float aX, float aY)
		{
			m_lastHandle++;
			if (m_lastHandle == 0)
			{
				m_lastHandle = 1;
			}
			m_effects.Add(new Effect2D(m_lastHandle, m_definitions[aFileName], aParent, aX, aY));
			return m_lastHandle;
		}

		/// <summary>
		/// Moves every effect on by Globals.m_timeStep and drops the finished ones.
		/// </summary>
		public void Update()
		{
			for (int i = m_effects.Count - 1; i >= 0; i--)
			{
				m_effects[i].Update();
				if (!m_effects[i].IsRunning())
				{
					m_effects.RemoveAt(i);
				}
			}
		}

		public void DoRender()
		{
			for (int i = 0; i < m_effects.Count; i++)
			{
				m_effects[i].DoRender();
			}
		}

		private Effect2D Find(uint aHandle)
		{
			for (int i = 0; i < m_effects.Count; i++)
			{
				if (m_effects[i].GetHandle() == aHandle)
				{
					return m_effects[i];
				}
			}
			return null;
		}
	}
}
