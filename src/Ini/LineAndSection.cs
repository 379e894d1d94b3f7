using Sce.PlayStation.Core;

namespace Ini
{
	/// <summary>
	/// One frame record, giving its plate, position, size, offset, original size and duration.
	/// </summary>
	public struct Line
	{
		public string m_name;
		public int m_plate;
		public int m_pos_x;
		public int m_pos_y;
		public int m_size_x;
		public int m_size_y;
		public Vector2 m_offset;
		public int m_origSize_x;
		public int m_origSize_y;

		public float m_duration;
	}


	/// <summary>
	/// m_frameIndex is the first frame and m_numFrames is the count that follows it.
	/// </summary>
	public struct Section
	{
		// The section name and its frame number and number of frames
		public string		m_name;
		public int			m_numFrames;
		public int			m_frameIndex;
	}
}
