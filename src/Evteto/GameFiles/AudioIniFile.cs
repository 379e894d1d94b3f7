namespace Evteto.GameFiles
{
	/// <summary>
	/// Only the index entry type is used, as the type of an AudioData field.
	/// </summary>
	public class AudioIniFile
	{
		public class IndexEntry
		{
		}
	}
}
