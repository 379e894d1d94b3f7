namespace Evteto
{
	public class Zap
	{
		/// <summary>
		/// Costume index, after SaveData.IAP_COSTUMES_* (0 to 3).
		/// </summary>
		public const int ZAP_COSTUME = 6;
	}
}
