// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Graphics enums: the members the game
// names. Only their identity matters; the stand-in draws nothing.

namespace Sce.PlayStation.Core.Graphics
{
	public enum DrawMode
	{
		Triangles,
		TriangleStrip,
		TriangleFan,
		Lines
	}

	public enum EnableMode
	{
		Dither,
		Blend,
		CullFace,
		DepthTest,
		ScissorTest
	}

	public enum BlendFuncMode
	{
		Add
	}

	public enum BlendFuncFactor
	{
		One,
		SrcAlpha,
		OneMinusSrcAlpha
	}

	public enum DepthFuncMode
	{
		Greater
	}

	public enum TextureFilterMode
	{
		Disabled,
		Linear
	}

	public enum PixelFormat
	{
		Rgba,
		Rgba4444,
		Rgb565
	}

	/// <summary>
	/// None marks an unused vertex stream.
	/// </summary>
	public enum VertexFormat
	{
		None,
		Float,
		Float2,
		Float3,
		Float4
	}
}
