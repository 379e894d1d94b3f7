// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Graphics.GraphicsContext and
// FrameBuffer: a 960x544 screen (PS Vita) on which every state and draw call does nothing.
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.Core.Graphics
{
	public class GraphicsContext
	{
		internal const int SCREEN_WIDTH = 960;
		internal const int SCREEN_HEIGHT = 544;

		private FrameBuffer m_screen = new FrameBuffer(SCREEN_WIDTH, SCREEN_HEIGHT);

		public FrameBuffer Screen { get { return m_screen; } }

		public void SetDepthFunc(DepthFuncMode aMode, bool aWriteMask) { }
		public void Enable(EnableMode aMode) { }
		public void Disable(EnableMode aMode) { }
		public void SetBlendFunc(BlendFuncMode aMode, BlendFuncFactor aSrcFactor, BlendFuncFactor aDstFactor) { }
		public void SetViewport(int anX, int aY, int aWidth, int aHeight) { }
		public void SetScissor(int anX, int aY, int aWidth, int aHeight) { }
		public void SetClearColor(float aR, float aG, float aB, float anA) { }
		public void Clear() { }
		public void SetTexture(int anIndex, Texture aTexture) { }
		public void SetVertexBuffer(int anIndex, VertexBuffer aBuffer) { }
		public void SetShaderProgram(ShaderProgram aProgram) { }
		public void DrawArrays(DrawMode aMode, int aFirst, int aCount) { }
		/// <summary>
		/// Nothing is presented in this stub, unlike the SDK, where SwapBuffers shows the drawn
		/// frame.
		/// </summary>
		public void SwapBuffers() { }
	}

	public class FrameBuffer
	{
		private ImageRect m_rectangle;

		internal FrameBuffer(int aWidth, int aHeight)
		{
			m_rectangle.Width = aWidth;
			m_rectangle.Height = aHeight;
		}

		public int Width { get { return m_rectangle.Width; } }
		public int Height { get { return m_rectangle.Height; } }
		public ImageRect Rectangle { get { return m_rectangle; } }
	}
}
