// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Environment.SystemEvents: each call
// is one frame of the touch script (see Input/Touch.cs), and a script's quit ends the process here,
// where the device would close the app.
using Sce.PlayStation.Core.Input;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		public static void CheckEvents()
		{
			if (Touch.NextFrame())
			{
				System.Environment.Exit(0);
			}
		}
	}
}
