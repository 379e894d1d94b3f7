using System;

namespace Render
{
	/// <summary>
	/// Zero is reserved as invalid; the other members take values in declaration order starting at
	/// 1.
	/// </summary>
	public enum Shader
	{
		SHADER_INVALID = 0,

		SIMPLE_SHADER_POSF2_UVF2_COLF4,	// single colour
		SIMPLE_SHADER_POSF2_UVF2_COLF4_LERP, // lerp between colours based on texture alpha
		SIMPLE_SHADER_POSF2_COLF4,
		SIMPLE_SHADER_POSF2_UVF2,
		SIMPLE_SHADER_POSF2_UVF2_NOCOLOUR,
		SIMPLE_SHADER_POSF2_UVF2_LERP,
		SIMPLE_SHADER_POSF2_UVF2_SOLID,
		SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID,
		SIMPLE_SHADER_POSF2,
		SIMPLE_SHADER_POSF2_UVF2_COLF4_MULTITEX,
	};

	public enum ShaderConstant
	{
		CONSTANT_INVALID = 0,

		/// <summary>
		/// The constant values are explicit, so do not renumber them.
		/// </summary>
		CONSTANT_COLOUR = 1,

		CONSTANT_LERP_COLOUR = 2,
		CONSTANT_LERP_Z = 3,
	};

	public enum Blend
	{
		BLEND_INVALID = 0,
		BLEND_NONE,
		BLEND_ALPHA,
		BLEND_ALPHA_PREMULT,
	};

	public enum PrimType
	{
		PRIM_UNKNOWN = 0,
		PRIM_TRIANGLE_LIST,
		PRIM_TRIANGLE_STRIP,
		PRIM_TRIANGLE_FAN,	// Not currently supported
		PRIM_QUAD_LIST,
		PRIM_QUAD_STRIP,	// Not currently supported
		PRIM_LINE_LIST,		// ONLY for debug usage currently
	};

	public enum WireframeMode
	{
		WIREFRAME_OFF = 0,
		WIREFRAME_ON = 1,
		WIREFRAME_OVERLAY,			// only wireframe

		/// <summary>
		/// A count of the modes listed above it; keep it last.
		/// </summary>
		NUM_WIREFRAMES,
	};

	public enum Buffer
	{
		RENDER_BUFFER = 0,
		DEPTH_BUFFER,

		/// <summary>
		/// Invalid uses -1, so the valid buffers keep the indices 0 and 1.
		/// </summary>
		BUFFER_INVALID = -1,
	};

}
