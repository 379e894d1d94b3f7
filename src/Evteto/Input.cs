using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace Evteto
{
	/// <summary>
	/// The game's touch input, in game screen units.
	/// </summary>
	public static class Input
	{
		public const int MAX_TOUCHES = 1;

		public class Touch
		{
			public bool m_active;
			public Vector2 m_startPos;
			public Vector2 m_currentPos;

			/// <summary>
			/// True while the finger is down; false from the frame it lifts.
			/// </summary>
			public bool IsActive()
			{
				return m_active;
			}

			public Vector2 GetStartPos()
			{
				return m_startPos;
			}

			/// <summary>
			/// After the finger lifts this stays where it lifted, so a tap can be placed on the
			/// release frame.
			/// </summary>
			public Vector2 GetCurrentPos()
			{
				return m_currentPos;
			}
		}

		private static Touch[] s_touches = new Touch[MAX_TOUCHES];
		private static int s_numTouches;

		public static void Init()
		{
			for (int i = 0; i < MAX_TOUCHES; i++)
			{
				s_touches[i] = new Touch();
			}
			s_numTouches = 0;
		}

		public static void Update()
		{
			List<TouchData> lData = Sce.PlayStation.Core.Input.Touch.GetData(0);

			s_numTouches = 0;
			for (int i = 0; i < MAX_TOUCHES; i++)
			{
				Touch lTouch = s_touches[i];
				if (i < lData.Count)
				{
					Vector2 lPos = ToGame(lData[i].X, lData[i].Y);
					switch (lData[i].Status)
					{
						case TouchStatus.Down:
							lTouch.m_startPos = lPos;
							lTouch.m_currentPos = lPos;
							lTouch.m_active = true;
							break;

						case TouchStatus.Move:
							if (!lTouch.m_active)
							{
								lTouch.m_startPos = lPos;
							}
							lTouch.m_currentPos = lPos;
							lTouch.m_active = true;
							break;

						default:
							lTouch.m_currentPos = lPos;
							lTouch.m_active = false;
							break;
					}
				}
				else
				{
					lTouch.m_active = false;
				}

				if (lTouch.m_active)
				{
					s_numTouches++;
				}
			}
		}

		/// <summary>
		/// Fingers down this frame; a finger that lifts this frame no longer counts.
		/// </summary>
		public static int GetNumTouches()
		{
			return s_numTouches;
		}

		public static Touch TouchFetch(int anIndex)
		{
			return s_touches[anIndex];
		}

		/// <summary>
		/// PSM touch X, Y run from -0.5 to 0.5 across the device screen, origin at its centre, Y
		/// down. The render engine draws the game turned 90 degrees (Render.Engine.Reset): game
		/// x runs up the screen from its bottom edge and game y runs right from its left edge,
		/// each scaled by the ratio of screen to game size. For a 960x544 screen and a 320x480
		/// game, the screen centre is game (160, 240).
		/// </summary>
		private static Vector2 ToGame(float aX, float aY)
		{
			int lScreenWidth = AppMain.s_graphics.Screen.Width;
			int lScreenHeight = AppMain.s_graphics.Screen.Height;
			float lScaleX = (float)lScreenWidth / StartConfig.s_render.m_width;
			float lScaleY = (float)lScreenHeight / StartConfig.s_render.m_height;

			return new Vector2((0.5f - aY) * lScreenWidth / lScaleX, (0.5f + aX) * lScreenHeight / lScaleY);
		}
	}
}
