/*
 * Loads a 2D texture and tags each instance with a DepthSortId taken from a shared counter, so ids
 * follow creation order: 0, 1, 2.
 */
using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
	public class PSMTexture: Texture2D
	{
		private		static	int						s_textureCount;
		private				int						m_depthSortId;
		private				string					m_filename;
		
		public int DepthSortId			{ get{ return m_depthSortId; } }
		
		//-----------------------------
		/** 
		  * 
		  */
		public PSMTexture(string filename, bool mipmap, PixelFormat format): base(filename, false, format)
		{
			m_depthSortId = s_textureCount++;
			m_filename = filename;
		}
	}
}
