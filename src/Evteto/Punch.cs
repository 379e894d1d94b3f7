namespace Evteto
{
	public class Punch
	{
		/// <summary>
		/// Costume index, after SaveData.IAP_COSTUMES_* (0 to 3).
		/// </summary>
		public const int PUNCH_COSTUME = 5;

		/// <summary>
		/// Frame number in the costume texture page, as a ghost record stores it.
		/// </summary>
		public enum PunchFrameIndex
		{
		}
	}
}
