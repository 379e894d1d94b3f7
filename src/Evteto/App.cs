/*
 * Runs the game as a sequence of app states driven by a static manager. Create starts the
 * stopwatch, clears the frame-rate total and switches to a freshly made boot state. Each frame,
 * Update measures the seconds since the previous update, folds that into a rolling 32-sample
 * average and then updates the current state, while Render resets the render engine before asking
 * the state to draw. ChangeState swaps states and raises the first-update flag, which stays set
 * until the next Update has run.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using System.Diagnostics;

namespace Evteto
{
	public class App
	{
		public static bool IS_DS_BUILD = false;
		public static bool IS_PC_DS_BUILD = false;

		/// <summary>
		/// Makes a new boot state, keeps it in Globals.m_bootAppState and returns it so Create can
		/// switch to it as the first state.
		/// </summary>
		public static State Boot()
		{
			Globals.m_bootAppState = new BootUp();
			return Globals.m_bootAppState;
		}

		#region State base class
		// -------------------------------------------------------------------------
		/// <summary>
		/// App.State
		///
		/// Parent class of App States
		/// Must be derived from
		/// </summary>
		public abstract class State
		{
			public abstract void Update();
			public abstract void DoRender();

			public virtual void Suspend() { }
			public virtual void SwitchTo() { }
			public virtual void SwitchFrom() { }
		}
		#endregion // State base class

		/// <summary>
		/// Holds all of its state in statics.
		/// </summary>
		public class Manager
		{
			const int numFpsSamples = 32;

			static State s_currentAppState;
			static uint s_updateFrame = 0;
			static uint s_renderFrame = 0;

			static float s_timeOfLastUpdate = 0.0f;
			static float s_timeSinceLastUpdate = 0.0f;
			static float s_fpsCurrent = 1.0f;
			static bool s_isFirstUpdate;


			/// <summary>
			/// Ring of the last 32 frame times, in seconds, with their running sum in s_fpsTotal.
			/// </summary>
			static float[] s_fpsBuffer = new float[numFpsSamples];
			static float s_fpsTotal;
			static int s_fpsIndex;

			static Stopwatch s_stopWatch;

			public static bool IsFirstUpdate() { return s_isFirstUpdate; }
			public static float GetUpdateTime() { return s_timeSinceLastUpdate; }
			public static float GetFps() { return s_fpsCurrent; }

			public static uint RenderFrame() { return s_renderFrame; }
			public static uint UpdateFrame() { return s_updateFrame; }
			public Manager()
			{
			}

			public static void Create()
			{
				s_isFirstUpdate = true;
				s_currentAppState = null;

				TimerInit();
				FpsInit();

				ChangeState(App.Boot());
			}

			public static void FpsInit()
			{
				s_fpsTotal = 0;
				s_fpsIndex = 0;
			}

			public static void FpsUpdate()
			{
				// Subtracts the sample being overwritten and adds the new one, so the sum stays
				// correct without re-adding all 32 entries.
				s_fpsTotal -= s_fpsBuffer[s_fpsIndex];
				s_fpsBuffer[s_fpsIndex] = s_timeSinceLastUpdate;
				s_fpsTotal += s_timeSinceLastUpdate;
				s_fpsIndex++;
				// Masking only works as a wrap because numFpsSamples is a power of two: 31 + 1 =
				// 32, and 32 & 31 = 0.
				s_fpsIndex = s_fpsIndex & (numFpsSamples - 1);
			}

			public static void TimerInit()
			{
				s_timeOfLastUpdate = 0.0f;
				s_timeSinceLastUpdate = 0.0f;

				s_stopWatch = new Stopwatch();
				s_stopWatch.Start();
			}

			public static void TimerUpdate()
			{
				TimeSpan ts = s_stopWatch.Elapsed;
				s_timeSinceLastUpdate = (float)ts.TotalSeconds - s_timeOfLastUpdate;
				// Stores seconds since TimerInit started the stopwatch, so TimeSinceLaunch reports
				// the start of this update.
				s_timeOfLastUpdate = (float)s_stopWatch.Elapsed.TotalSeconds;
			}

			public static void ChangeState(State aNewAppState)
			{
				State oldAppState = s_currentAppState;
				s_currentAppState = aNewAppState;

				if (oldAppState != null)
					oldAppState.SwitchFrom();

				// The new state is already current when the old state's SwitchFrom and the new
				// state's SwitchTo run.
				aNewAppState.SwitchTo();

				s_isFirstUpdate = true;
			}

			public static void Update()
			{
				TimerUpdate();
				FpsUpdate();
				// Frames per second is the sample count over the summed times; 32 frames of 0.03 s
				// sum to 0.96, giving about 33.3. Until the buffer has filled, the unused zero
				// slots shrink the sum and the value reads high.
				s_fpsCurrent = numFpsSamples / s_fpsTotal;

				if (s_currentAppState != null)
				{
					s_currentAppState.Update();

					s_updateFrame++;

					// When the counter wraps past uint.MaxValue it is bumped to 1, so zero only
					// appears before the first update.
					if (s_updateFrame == 0)
						s_updateFrame++;
				}

				s_isFirstUpdate = false;
			}

			public static void Render()
			{
				if (s_currentAppState != null)
				{
					// Clears the render engine before each state draws; the render counter, unlike
					// the update counter, may wrap to zero.
					Globals.RenderEngine().Reset();

					s_currentAppState.DoRender();

					s_renderFrame++;
				}
			}

			public static void Suspend()
			{
				if (s_currentAppState != null)
					s_currentAppState.Suspend();
			}

			// This returns the time at which the current update began 
			// i.e. the time at the beginning of the current frame
			public static float TimeSinceLaunch() { return s_timeOfLastUpdate; }
		}
	}

}
