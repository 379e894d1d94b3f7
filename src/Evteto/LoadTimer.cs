using System.Diagnostics;

namespace Evteto
{
	/// <summary>
	/// Quick Stopwatch for recording loading times
	/// </summary>
	public class LoadTimer
	{
		
		/// <summary>
		/// Starts a load timing.
		/// </summary>
		public static void Start(string s)
		{
		}
		
		/// <summary>
		/// Ends a load timing.
		/// </summary>
		public static void End()
		{
		}
		
		/// <summary>
		/// Log the specified message
		/// </summary>
		/// <param name='s'>
		/// Message.
		/// </param>
		public static void LogTime(string s)
		{
		}

	}
}
