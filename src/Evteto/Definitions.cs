namespace Evteto
{
	public static class Definitions
	{
		/// <summary>
		/// A PlayData mode, beside PlayData.MODE_UNKNOWN, MODE_CLASSIC and MODE_CHALLENGE (0 to 2).
		/// </summary>
		public const int MODE_TUTORIAL = 3;
	}
}
