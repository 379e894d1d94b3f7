/*
 * Runs a notification popup fed by a queue, plus a separate queue of notification events; both are
 * fixed-size rings held in static fields of Notification. Boot must fill both arrays with slot
 * objects first, because Notify and Push only overwrite those objects. Software.Update shows the
 * next queued entry once the popup is idle and its pause has run out, and hides it after a set
 * time. Popup runs its own fade-in, hold and fade-out from a state and a timer.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Evteto;
using Ui;

namespace System
{
	/// <summary>
	/// Software_System.
	/// </summary>
	public class Software
	{
		/// <summary>
		/// Boot the software.
		/// </summary>
		public static void Boot()
		{
			for (int i = 0; i < Notification.NOTIFICATION_QUEUE; i++)
			{
				Notification.s_notifyQueue[i] = new Notification.NotifyData();
			}
			for (int i = 0; i < Notification.MAX_EVENTS; i++)
			{
				Notification.s_notifyEventQueue[i] = new Notification.Event();
			}
		}
			
		/// <summary>
		/// Update the software.
		/// </summary>
		public static void Update()
		{
			// While the popup is up, s_notifyTime measures how long it has shown. It hides after
			// 2.0, or after 1.5 when more entries wait. Hide only starts the fade-out, and the
			// popup still reports active during it, so the timer keeps rising from
			// NOTIFICATION_DELAY until the popup is idle.
			if (Notification.s_notifyPopup.IsActive()) 
			{
				Notification.s_notifyTime += Evteto.App.Manager.GetUpdateTime();
				if ((Notification.s_notifyTime > Notification.NOTIFICATION_DURATION) 
				 || ((Notification.s_notifyTime > Notification.NOTIFICATION_DURATION_MORE) && (Notification.s_notifyRead != Notification.s_notifyWrite)))
				{
					Notification.s_notifyPopup.Hide();
					// NOTIFICATION_DELAY sets the pause before the next entry: once the popup is
					// idle, the timer counts down from here to zero.
					Notification.s_notifyTime = Notification.NOTIFICATION_DELAY;
				}
			} 
			else 
			{
				Notification.s_notifyTime -= Evteto.App.Manager.GetUpdateTime();
				// While the queue is empty, s_notifyTime keeps falling below zero, so an entry
				// queued later shows on the next Update with no pause.
				if ((Notification.s_notifyTime <= 0.0f) && (Notification.s_notifyRead != Notification.s_notifyWrite)) 
				{
					Notification.s_notifyPopup.Show(
					Notification.s_notifyQueue[Notification.s_notifyRead].m_line1,
					Notification.s_notifyQueue[Notification.s_notifyRead].m_line2,
					Notification.s_notifyQueue[Notification.s_notifyRead].m_frame);
					Notification.s_notifyRead = Notification.NotifyInc(Notification.s_notifyRead);
					Notification.s_notifyTime = 0.0f;
				}
			}
			Notification.s_notifyPopup.Update();
		}

		/// <summary>
		/// Renders the software elements.
		/// </summary>
		public static void DoRender()
		{
			// Hiding only skips drawing; the queue and timers keep running, so entries can come
			// and go while the flag is set.
			if (!Notification.s_hideFlag)
			{
				Notification.s_notifyPopup.DoRender();
			}
		}

		public static void HideNotifications(bool aHideFlag)
		{
			Notification.s_hideFlag = aHideFlag;
		}

		public static void Notify(Render.TexturePage.Frame anIcon, string aLine1, string aLine2)
		{
			// One slot always stays empty to tell a full ring from an empty one, so at most 9 of
			// the 10 slots hold entries; when the ring is full, the new notification is dropped
			// without notice.
			int i = Notification.NotifyInc(Notification.s_notifyWrite);
			if (i != Notification.s_notifyRead)
			{
				// The slot holds the NotifyData instance that Boot put there; only its fields change.
				Notification.s_notifyQueue[Notification.s_notifyWrite].m_frame = anIcon;
				Notification.s_notifyQueue[Notification.s_notifyWrite].m_line1 = aLine1;
				Notification.s_notifyQueue[Notification.s_notifyWrite].m_line2 = aLine2;
				// Moving the write index last makes the entry visible; Update reads an entry only
				// while s_notifyRead differs from s_notifyWrite.
				Notification.s_notifyWrite = i;
			}
		}

		public static bool IsOnline()
		{
			return false;
		}
	}
	
	public static class Notification
	{
		public const int MAX_USER_DATA_LENGTH				= 64;
		public const int MAX_EVENTS 						= 16;
		public const int SOURCE_LOCAL						= 0;
		public const int SOURCE_SERVER						= 1;

		/// <summary>
		/// The three times use the same units as App.Manager.GetUpdateTime: total time shown, time
		/// shown when more entries wait, and the pause between entries.
		/// </summary>
		public const int NOTIFICATION_QUEUE					= 10;
		public const float NOTIFICATION_DURATION			= 2.0f;
		public const float NOTIFICATION_DURATION_MORE		= 1.5f;
		public const float NOTIFICATION_DELAY				= 0.5f;

		public static int NotifyInc(int aValue)
		{
			// NotifyInc(9) wraps to 0; any other value gives that value plus one.
			return aValue == (NOTIFICATION_QUEUE - 1) ? 0 : aValue +1;
		}

		public class NotifyData
		{
			public Render.TexturePage.Frame m_frame = null;
			public string	m_line1 = null;
			public string	m_line2 = null;
		}

		public class Event
		{
			public int m_source;
			public string m_userData;
		}

		public static NotifyData [] s_notifyQueue = new NotifyData[NOTIFICATION_QUEUE];
		public static int s_notifyRead  = 0;
		public static int s_notifyWrite = 0;
		public static float s_notifyTime = 0.0f;
		public static bool s_hideFlag = false;

		/// <summary>
		/// In the event ring, equal indices mean empty; one slot also stays free, so up to 15 of
		/// the 16 events are held.
		/// </summary>
		public static int s_notifyEventRead = 0;
		public static int s_notifyEventWrite = 0;
		public static Event[] s_notifyEventQueue = new Event[MAX_EVENTS];

		public static Ui.Popup s_notifyPopup;

		public static void FlushLocal()
		{
		}


		/// <summary>
		/// Create a local notification.
		/// </summary>
		public static void CreateLocal(uint aNumSeconds, string aDescription, string anAction, string someUserData, object somePlatformData)
		{
		}

		/// <summary>
		/// Create a local notification.
		/// </summary>
		public static void CreateLocal(DateTime aDate, DateTime aTime, string aDescription, string anAction, string someUserData, object somePlatformData)
		{
		}

		public static bool ArePending()
		{
			return s_notifyEventRead != s_notifyEventWrite;
		}

		public static void Flush()
		{
			// Drops every pending event by resetting both indices; the slot objects are kept for
			// reuse.
			s_notifyEventRead = s_notifyEventWrite = 0;
		}

		public static Event Pop()
		{
			if (ArePending())
			{
				// The slot object itself is returned, not a copy, so a later Push into that slot
				// overwrites its fields.
				Event result = s_notifyEventQueue[s_notifyEventRead];
				s_notifyEventRead = (s_notifyEventRead + 1) % MAX_EVENTS;
				return result;
			}
			return null;
		}

		public static bool Push(int aSource, string someUserData)
		{
			// If advancing would meet the read index, the ring is full and the event is not
			// stored.
			int i = (s_notifyEventWrite + 1) % MAX_EVENTS;
			if (i != s_notifyEventRead)
			{
				Event anEvent = s_notifyEventQueue[s_notifyEventWrite];
				anEvent.m_source = aSource;
				if (someUserData != null)
				{
					anEvent.m_userData = someUserData;
				}
				else
				{
					anEvent.m_userData = null;
				}
				s_notifyEventWrite = i;
			}
			return false;
		}
	}
}

namespace Ui
{
	/// <summary>
	/// Shows a box with up to two text lines and an optional icon over a pulsing appear sprite. It
	/// fades in after a short delay, holds, and fades out when Hide is called; Show sets the
	/// content and layout, and Update steps the state machine from m_time.
	/// </summary>
	public class Popup
	{
		public const int STATE_NOWT						= 0;
		public const int STATE_TRANSITION_ON			= 1;
		public const int STATE_PROCESS					= 2;
		public const int STATE_TRANSITION_OFF			= 3;

		/// <summary>
		/// Show sets these bits for the parts it filled in. SetColour, the update steps and
		/// DoRender touch only flagged parts, so objects left from an earlier Show stay hidden.
		/// </summary>
		public const int FLAG_RENDER_SPRITE1			= 1 << 1;
		public const int FLAG_RENDER_SPRITE2			= 1 << 2;
		public const int FLAG_RENDER_LINE1				= 1 << 3;
		public const int FLAG_RENDER_LINE2				= 1 << 4;

		public const float POPUP_TRANSITION_DELAY		= 0.2f;
		public const float POPUP_TRANSITION_ON_TIME		= 0.3f;
		public const float POPUP_TRANSITION_OFF_TIME	= 0.1f;
		public const float POPUP_TRANSITION_ICON_GROW1	= 0.5f;

		private int m_state;
		private float m_time;
		private Render.TexturePage.Frame m_iconFrame;
		private Render.TexturePage.Frame m_appearFrame;
		private Box m_box;
		private Render.Sprite m_sprite1;
		private Render.Sprite m_sprite2;
		private UiString m_line1;
		private UiString m_line2;
		private uint m_backgroundRgba;
		private Evteto.Bits.Flags m_flags = new Evteto.Bits.Flags();

		public Popup()
		{
			m_state			= STATE_NOWT;
			m_iconFrame		= null;
			m_appearFrame	= null;
			m_box			= null;
			m_sprite1		= null;
			m_sprite2		= null;
			m_line1			= null;
			m_line2			= null;
			// Black at alpha 128; SetColour combines this with the fade colour for the box.
			m_backgroundRgba= Utils.MAKE_RGBA(0, 0, 0, 128);
			m_flags.Reset();
		}

		public void Dispose()
		{
			if (m_box != null)
			{
				m_box.Dispose();
			}
			if(m_sprite1 != null)
			{
				m_sprite1.Dispose();
			}
			if(m_sprite2 != null)
			{
				m_sprite2.Dispose();
			}
			if(m_line1 != null)
			{
				m_line1.Dispose();
			}
			if(m_line2 != null)
			{
				m_line2.Dispose();
			}
		}

		public void Reset()
		{
			m_state = STATE_NOWT;
			m_flags.Reset();
		}

		public void SetBgCol(uint aColour)
		{
			m_backgroundRgba = aColour;
		}
	
		/// <summary>
		/// Show the specified aLine1, aLine2 and anIcon.
		/// </summary>
		/// <param name='aLine1'>
		/// A line1.
		/// </param>
		/// <param name='aLine2'>
		/// A line2.
		/// </param>
		/// <param name='anIcon'>
		/// An icon.
		/// </param>
		public void Show(string aLine1, string aLine2, Render.TexturePage.Frame anIcon)
		{
			// Reset clears every render flag, so only the parts given to this call are drawn;
			// entering STATE_TRANSITION_ON restarts m_time for the fade-in.
			Reset();
			ChangeState(STATE_TRANSITION_ON);
			m_iconFrame = anIcon;
			m_appearFrame = (anIcon != null) ? EvtetoSystem.SysTexturePage().FindFrame("circle") : null;
			{
				float width = 0.0f;
				if (aLine1 != null)
				{
					m_flags.Set(FLAG_RENDER_LINE1);
					if (m_line1 == null)
					{
						m_line1 = new UiString(aLine1, EvtetoSystem.SysFont.Get(), 0.75f, (StartConfig.s_render.m_width/2.0f), 400.0f, 2);
					}
					else
					{
						m_line1.SetString(aLine1);
					}
					m_line1.IsVisible();
					width = System.Math.Max(width, m_line1.GetSize().X);
				}
				if (aLine2 != null)
				{
					m_flags.Set(FLAG_RENDER_LINE2);
					if (m_line2 == null)
					{
						m_line2 = new UiString(aLine2, EvtetoSystem.SysFont.Get(), 0.75f, (StartConfig.s_render.m_width/2.0f), 420.0f, 2);
					}
					else
					{
						m_line2.SetString(aLine2);
					}
					m_line2.IsVisible();
					width = System.Math.Max(width, m_line2.GetSize().X);
				}
				// Worked example with a render width of 960 and line widths of 200 and 150. A
				// width of 200 gives xx = 380. With an icon, xx becomes 360 and width 240; the
				// lines start left-aligned at 400, the sprites sit at 375, and the box is 260 wide
				// from x = 350. Without an icon, the lines are centred on 480 and the box is 220
				// wide from x = 370.
				float xx = (StartConfig.s_render.m_width/2.0f) - (width * 0.5f);
				if(m_iconFrame != null)
				{
					xx -= 20.0f;
					width += 40.0f;
					if(m_line1 != null)
					{
						m_line1.SetAlignment(1);
						m_line1.SetPos(new Vector2(xx + 40.0f, 405.0f));
					}
					if(m_line2 != null)
					{
						m_line2.SetAlignment(1);
						m_line2.SetPos(new Vector2(xx + 40.0f, 425.0f));
					}
                    m_flags.Set(FLAG_RENDER_SPRITE1);
					if(m_sprite1 == null)
					{
						m_sprite1 = new Render.Sprite();
					}

					// The appear sprite starts with a SetFrame value of 0 and is then pulsed by
					// the update steps; the icon keeps 0.5.
					m_sprite1.SetFrame(ref m_appearFrame, 0.0f);
					m_sprite1.SetPos(new Vector2(xx + 15.0f, 415.0f));

					m_flags.Set(FLAG_RENDER_SPRITE2);
					if(m_sprite2 == null)
					{
						m_sprite2 = new Render.Sprite();
					}

					m_sprite2.SetFrame(ref m_iconFrame, 0.5f);
					m_sprite2.SetPos(new Vector2(xx + 15.0f, 415.0f));
                }
				else
				{
					if(m_line1 != null)
					{
						m_line1.SetAlignment(2);
						m_line1.SetPos(new Vector2((StartConfig.s_render.m_width/2.0f), 405.0f));
					}
					if(m_line2 != null)
					{
						m_line2.SetAlignment(2);
						m_line2.SetPos(new Vector2((StartConfig.s_render.m_width/2.0f), 425.0f));
					}
                }
				width += 20.0f;
				if(m_box == null)
				{
					m_box = new Box(EvtetoSystem.SysTexturePage(), "pop");
				}

				m_box.SetPos(new Vector2((StartConfig.s_render.m_width / 2.0f) - (width * 0.5f), 390.0f));
				m_box.SetSize(new Vector2(width, 50.0f));
			}
		}

		/// <summary>
		/// Show the specified aLine1, aLine2 and aYpos.
		/// </summary>
		/// <param name="aLine1">
		/// A line1.
		/// </param>
		/// <param name="aLine2">
		/// A line2.
		/// </param>
		/// <param name="aYpos">
		/// A ypos.
		/// </param>
		public void Show(string aLine1, string aLine2, float aYpos)
		{
			Reset();
			ChangeState(STATE_TRANSITION_ON);
			m_iconFrame = null;
			// This overload clears the icon, so the lines are centred. Everything is placed
			// relative to aYpos: the box at aYpos minus 10 and the lines at plus 5 and plus 25,
			// with a third UiString argument of 0.5 instead of 0.75.
			m_appearFrame = null;
			{
				float width = 0.0f;
				if (aLine1 != null)
				{
					m_flags.Set(FLAG_RENDER_LINE1);
					if (m_line1 == null)
					{
						m_line1 = new UiString(aLine1, EvtetoSystem.SysFont.Get(), 0.5f, (StartConfig.s_render.m_width/2.0f), aYpos, 2);
					}
					else
					{
						m_line1.SetString(aLine1);
					}
					m_line1.IsVisible();
					width = System.Math.Max(width, m_line1.GetSize().X);
				}
				if (aLine2 != null)
				{
					m_flags.Set(FLAG_RENDER_LINE2);
					if (m_line2 == null)
					{
						m_line2 = new UiString(aLine2, EvtetoSystem.SysFont.Get(), 0.5f, (StartConfig.s_render.m_width/2.0f), aYpos + 20.0f, 2);
					}
					else
					{
						m_line2.SetString(aLine2);
					}
					m_line2.IsVisible();
					width = System.Math.Max(width, m_line2.GetSize().X);
				}
				
				float xx = (StartConfig.s_render.m_width/2.0f) - (width * 0.5f);
				
				if(m_iconFrame != null)
				{
					xx -= 20.0f;
					width += 40.0f;
					if(m_line1 != null)
					{
						m_line1.SetAlignment(1);
						m_line1.SetPos(new Vector2(xx + 40.0f, aYpos + 5.0f));
					}
					if(m_line2 != null)
					{
						m_line2.SetAlignment(1);
						m_line2.SetPos(new Vector2(xx + 40.0f, aYpos + 25.0f));

					}
                    m_flags.Set(FLAG_RENDER_SPRITE1);
					if(m_sprite1 == null)
					{
						m_sprite1 = new Render.Sprite();
					}

					m_sprite1.SetFrame(ref m_appearFrame, 0.0f);
					m_sprite1.SetPos(new Vector2(xx + 15.0f, aYpos + 15.0f));

					m_flags.Set(FLAG_RENDER_SPRITE2);
					if(m_sprite2 == null)
					{
						m_sprite2 = new Render.Sprite();
					}

					m_sprite2.SetFrame(ref m_iconFrame, 0.5f);
					m_sprite2.SetPos(new Vector2(xx + 15.0f, aYpos + 15.0f));
                }
				else
				{
					if(m_line1 != null)
					{
						m_line1.SetAlignment(2);
						m_line1.SetPos(new Vector2((StartConfig.s_render.m_width/2.0f), aYpos + 5.0f));
					}
					if(m_line2 != null)
					{
						m_line2.SetAlignment(2);
						m_line2.SetPos(new Vector2((StartConfig.s_render.m_width/2.0f), aYpos + 25.0f));
					}
                }
				width += 20.0f;
				if(m_box == null)
				{
					m_box = new Box(EvtetoSystem.SysTexturePage(), "pop");
				}

				m_box.SetPos(new Vector2((StartConfig.s_render.m_width / 2.0f) - (width * 0.5f), aYpos - 10.0f));
				m_box.SetSize(new Vector2(width, 50.0f));
			}
		}

		public void Hide()
		{
			// A fade-out starts only from the fade-in or hold states; on an idle or already fading
			// popup, Hide does nothing.
			if ((m_state == STATE_TRANSITION_ON) || (m_state == STATE_PROCESS))
			{
				ChangeState(STATE_TRANSITION_OFF);
			}
		}

		public bool IsActive()
		{
			return m_state != STATE_NOWT;
		}

		public bool IsFadedUp()
		{
			return m_state == STATE_PROCESS;
		}

		public void Update() 
		{
			// m_time advances on every call, even while idle; ChangeState resets it only when a
			// fade starts.
			m_time += Evteto.App.Manager.GetUpdateTime();
			switch(m_state)
			{
			case STATE_TRANSITION_ON:
				UpdateOn();
				break;
			case STATE_PROCESS:
				UpdateProcess();
				break;
			case STATE_TRANSITION_OFF:
				UpdateOff();
				break;
			}
		}

		private void UpdateOn()
		{
			// The fade-in waits POPUP_TRANSITION_DELAY, then ramps over POPUP_TRANSITION_ON_TIME:
			// at m_time 0.35, blend is 0.5 and alpha 127, and full alpha comes at 0.5.
			float blend = Utils.Clamp(0.0f, (m_time - POPUP_TRANSITION_DELAY)/ POPUP_TRANSITION_ON_TIME, 1.0f);
			SetColour(Utils.MAKE_RGBA(255, 255, 255, (uint) (blend * 255)));
			if(blend >= 1.0f)
			{
				ChangeState(STATE_PROCESS);
			}
			// scaleTime reaches 1 at m_time 0.5, so pulse rises to 1 at 0.25 and falls back near 0
			// at 0.5, giving the appear sprite a peak SetFrame value of 0.6.
			float scaleTime = Math.Min(m_time / POPUP_TRANSITION_ICON_GROW1, 1.0f);
			float pulse = (float) Math.Sin(System.Math.PI * scaleTime);
			if (m_flags.Test(FLAG_RENDER_SPRITE1))
			{
				m_sprite1.SetFrame(ref m_appearFrame, pulse * 0.6f);
				m_sprite1.SetRotation(m_sprite1.rot());
			}
		}

		private void UpdateOff()
		{
			// The fade-out lasts POPUP_TRANSITION_OFF_TIME: at m_time 0.05, alpha is 127, and at
			// zero the popup goes idle and stops drawing.
			float blend = 1.0f - Math.Min(m_time / POPUP_TRANSITION_OFF_TIME, 1.0f);
			SetColour(Utils.MAKE_RGBA(255, 255, 255, (uint) (blend * 255)));
			if(blend <= 0.0f)
			{
				ChangeState(STATE_NOWT);	
			}
		}

		private void UpdateProcess()
		{
			// Entering STATE_PROCESS does not reset m_time, so the pulse carries on from the
			// fade-in and then rests near zero.
			float scaleTime = Math.Min(m_time / POPUP_TRANSITION_ICON_GROW1, 1.0f);
			float pulse = (float) Math.Sin(System.Math.PI * scaleTime);
			if (m_flags.Test(FLAG_RENDER_SPRITE1))
			{
				m_sprite1.SetFrame(ref m_appearFrame, pulse * 0.6f);
				m_sprite1.SetRotation(m_sprite1.rot());
			}
		}

		private void ChangeState(int aNewState)
		{
			m_state = aNewState;
			if((aNewState == STATE_TRANSITION_ON) || (aNewState == STATE_TRANSITION_OFF))
			{
				m_time = 0.0f;
			}
		}

		private void SetColour(uint aColour)
		{
			// m_box exists once any Show has run, and the fade states that lead here are entered
			// only through Show.
			m_box.SetColour(Utils.COMBINE_RGBA(m_backgroundRgba, aColour));
			if (m_flags.Test(FLAG_RENDER_SPRITE2))
			{
				m_sprite2.SetColour(aColour);
			}
			if(m_flags.Test(FLAG_RENDER_LINE1))
			{
				m_line1.SetColour(aColour);
			}
			if(m_flags.Test(FLAG_RENDER_LINE2))
			{
				m_line2.SetColour(aColour);
			}
		}

		public void DoRender() 
		{
			// Nothing is drawn while idle, which also keeps a popup that was never shown from
			// touching its null box.
			if(m_state != STATE_NOWT)
			{
				if(m_box.IsVisible())
				{
					m_box.DoRender();
				}
				if (m_flags.Test(FLAG_RENDER_SPRITE1) && m_sprite1.IsVisible())
				{
					m_sprite1.DoRender();
				}
				if (m_flags.Test(FLAG_RENDER_SPRITE2) && m_sprite2.IsVisible())
				{
					m_sprite2.DoRender();
				}
				if(m_flags.Test(FLAG_RENDER_LINE1) && m_line1.IsVisible())
				{
					m_line1.DoRender();
				}
				if(m_flags.Test(FLAG_RENDER_LINE2) && m_line2.IsVisible())
				{
					m_line2.DoRender();
				}
			}
		}
	}
}
