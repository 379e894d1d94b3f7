using System;
using Sce.PlayStation.Core;
using Evteto;
using Render;

namespace Particles
{
	/// <summary>
	/// One effect started by Engine2D.TriggerFile. A burst spawns all its particles at once; a
	/// continuous effect spawns them at its count a second for as long as SetContinuous is called
	/// between updates, then stops spawning. It runs until it spawns no more and its last
	/// particle has gone.
	/// </summary>
	public class Effect2D
	{
		private uint m_handle;
		private EffectIniFile m_definition;
		private Instance2D m_instance;
		private int m_frameIndex;
		private Vector2 m_pos;
		private bool m_emitting;
		private bool m_renewed;
		private float m_toEmit;

		public Effect2D(uint aHandle, EffectIniFile aDefinition, Parent aParent, float aX, float aY)
		{
			m_handle = aHandle;
			m_definition = aDefinition;
			m_instance = new Instance2D(aParent);
			m_frameIndex = m_instance.AddFrame(aDefinition.m_frame);
			m_pos = new Vector2(aX, aY);
			m_emitting = aDefinition.m_continuous;
			m_renewed = true;
			m_toEmit = 0.0f;

			if (!m_emitting)
			{
				for (int i = 0; i < aDefinition.m_count; i++)
				{
					Emit();
				}
			}
		}

		public uint GetHandle()
		{
			return m_handle;
		}

		public bool IsRunning()
		{
			return m_emitting || m_instance.GetNumParticles() > 0;
		}

		/// <summary>
		/// Moves the point new particles come from and keeps a continuous effect spawning through
		/// the next update.
		/// </summary>
		public void SetContinuous(float aX, float aY)
		{
			m_pos = new Vector2(aX, aY);
			m_renewed = true;
		}

		public void Update()
		{
			m_instance.Update();

			if (m_emitting)
			{
				if (m_renewed)
				{
					m_toEmit += m_definition.m_count * Globals.m_timeStep;
					while (m_toEmit >= 1.0f)
					{
						Emit();
						m_toEmit -= 1.0f;
					}
					m_renewed = false;
				}
				else
				{
					m_emitting = false;
				}
			}
		}

		public void DoRender()
		{
			m_instance.DoRender();
		}

		/// <summary>
		/// One particle at the effect's point, heading within the spread about straight up.
		/// </summary>
		private void Emit()
		{
			float angle = Evteto.Random.Float(-0.5f * m_definition.m_spread, 0.5f * m_definition.m_spread);
			Vector2 dir = new Vector2(0.0f, -1.0f);
			dir = dir.Rotate(Utils.DegreesToRadians(angle));
			dir *= Evteto.Random.Float(m_definition.m_speedMin, m_definition.m_speedMax);

			DirectSpawn2D ds = new DirectSpawn2D();
			ds.Initialise();
			ds.m_pos = m_pos;
			ds.m_dir = dir;
			ds.m_scale = m_definition.m_scale;
			ds.m_lifeTime = m_definition.m_life;
			ds.m_fadeStart = m_definition.m_fadeIn;
			ds.m_fadeEnd = m_definition.m_fadeOut;
			ds.m_gravity = m_definition.m_gravity;
			ds.m_frameIndex = m_frameIndex;
			m_instance.Spawn(ds);
		}
	}
}
