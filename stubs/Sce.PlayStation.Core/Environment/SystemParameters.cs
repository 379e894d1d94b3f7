// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Environment.SystemParameters: the
// device's settings the game reads.

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemParameters
	{
		/// <summary>
		/// The system language as a culture name; the stand-in device is set to English.
		/// </summary>
		public static string Language { get { return "en-US"; } }
	}
}
