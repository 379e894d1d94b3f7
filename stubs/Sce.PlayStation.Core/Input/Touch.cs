// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Input.Touch, TouchData and
// TouchStatus: one finger, fed from the touch script named by the environment variable PSM_TOUCH.
//
// Script: one event a line, in frame order.
//   FRAME down X Y    finger goes down at X, Y
//   FRAME move X Y    finger moves to X, Y
//   FRAME up          finger lifts
//   FRAME quit        the process ends (exit code 0)
// FRAME counts SystemEvents.CheckEvents() calls from 1. X, Y are device pixels, 0..959 and 0..543,
// origin top left. Without PSM_TOUCH no touch arrives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.Core.Input
{
	public enum TouchStatus
	{
		None,
		Down,
		Up,
		Move
	}

	/// <summary>
	/// X and Y run from -0.5 to 0.5 across the screen, origin at its centre, Y down:
	/// X = pixelX / 960 - 0.5, Y = pixelY / 544 - 0.5.
	/// </summary>
	public struct TouchData
	{
		public int ID;
		public TouchStatus Status;
		public float X;
		public float Y;
	}

	public static class Touch
	{
		private struct ScriptEvent
		{
			public int m_frame;
			public string m_kind;
			public float m_x;
			public float m_y;
		}

		private static List<ScriptEvent> s_events;
		private static int s_nextEvent;
		private static int s_frame;
		private static TouchStatus s_status = TouchStatus.None;
		private static float s_x;
		private static float s_y;

		/// <summary>
		/// The finger, if any, in this frame: Down on the frame it goes down, Move while it is held,
		/// Up on the frame it lifts (at its last position), then nothing.
		/// </summary>
		public static List<TouchData> GetData(int aDeviceIndex)
		{
			List<TouchData> lData = new List<TouchData>();
			if (s_status != TouchStatus.None)
			{
				TouchData lTouch = new TouchData();
				lTouch.ID = 0;
				lTouch.Status = s_status;
				lTouch.X = s_x / GraphicsContext.SCREEN_WIDTH - 0.5f;
				lTouch.Y = s_y / GraphicsContext.SCREEN_HEIGHT - 0.5f;
				lData.Add(lTouch);
			}
			return lData;
		}

		/// <summary>
		/// Advances one frame and applies that frame's script events; true when the script says quit.
		/// </summary>
		internal static bool NextFrame()
		{
			if (s_events == null)
			{
				s_events = LoadScript(System.Environment.GetEnvironmentVariable("PSM_TOUCH"));
			}
			s_frame++;

			if (s_status == TouchStatus.Up)
			{
				s_status = TouchStatus.None;
			}
			else if (s_status == TouchStatus.Down)
			{
				s_status = TouchStatus.Move;
			}

			while (s_nextEvent < s_events.Count && s_events[s_nextEvent].m_frame <= s_frame)
			{
				ScriptEvent lEvent = s_events[s_nextEvent++];
				switch (lEvent.m_kind)
				{
					case "down":
						s_status = TouchStatus.Down;
						s_x = lEvent.m_x;
						s_y = lEvent.m_y;
						break;
					case "move":
						s_x = lEvent.m_x;
						s_y = lEvent.m_y;
						break;
					case "up":
						if (s_status != TouchStatus.None)
						{
							s_status = TouchStatus.Up;
						}
						break;
					case "quit":
						return true;
				}
			}
			return false;
		}

		private static List<ScriptEvent> LoadScript(string aPath)
		{
			List<ScriptEvent> lEvents = new List<ScriptEvent>();
			if (string.IsNullOrEmpty(aPath))
			{
				return lEvents;
			}

			foreach (string lLine in File.ReadAllLines(aPath))
			{
				string[] lWords = lLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (lWords.Length == 0)
				{
					continue;
				}

				ScriptEvent lEvent = new ScriptEvent();
				lEvent.m_frame = int.Parse(lWords[0], CultureInfo.InvariantCulture);
				lEvent.m_kind = lWords.Length > 1 ? lWords[1] : "";
				bool lHasPosition = (lEvent.m_kind == "down" || lEvent.m_kind == "move");
				bool lKnown = (lHasPosition || lEvent.m_kind == "up" || lEvent.m_kind == "quit");
				if (!lKnown || lWords.Length != (lHasPosition ? 4 : 2))
				{
					throw new FormatException(aPath + ": bad touch script line: " + lLine);
				}
				if (lHasPosition)
				{
					lEvent.m_x = float.Parse(lWords[2], CultureInfo.InvariantCulture);
					lEvent.m_y = float.Parse(lWords[3], CultureInfo.InvariantCulture);
				}
				lEvents.Add(lEvent);
			}
			return lEvents;
		}
	}
}
