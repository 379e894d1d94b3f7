namespace Evteto
{
	public class Peek
	{
		/// <summary>
		/// Costume index, after SaveData.IAP_COSTUMES_* (0 to 3).
		/// </summary>
		public const int PEEK_COSTUME = 4;
	}
}
