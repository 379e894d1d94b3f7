/*
 * Loads a fixed set of compiled shader programs into a static table keyed by the Shader enum, then
 * sets their camera, transform and colour uniforms by key. Install must run first, since every
 * other method reads the table it creates. Each program is bound to the same slot layout: uniform
 * 0 is the camera matrix, 1 the transform, 2 the lerp colour and 3 the constant colour; attribute
 * 0 is position, 1 colour, 2 UV and 3 the extra texture input. The setters turn a packed colour
 * into four 0..1 floats.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace Render
{
	public class Shaders
	{
		/// <summary>
		/// Null until Install runs, so Find and every setter throw a NullReferenceException if
		/// called before it; a second Install replaces the table with fresh programs.
		/// </summary>
		private static Dictionary<Shader, ShaderProgram> s_shaders;
		
		/// <summary>
		/// Adding the same key twice to the dictionary would throw, so each enum value is
		/// registered exactly once here.
		/// </summary>
		public static void Install()
		{
			s_shaders = new Dictionary<Shader, ShaderProgram>();
			
			ShaderProgram lSP = new ShaderProgram("/Application/shaders/Posf2Uvf2NoColour.cgx");
			lSP.SetUniformBinding(0, "c_cameraMatrix");
			lSP.SetUniformBinding(1, "c_transformMatrix");
			lSP.SetAttributeBinding(0, "v_pos0");
			lSP.SetAttributeBinding(2, "v_uv0");
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_UVF2_NOCOLOUR, lSP);
			
			lSP = new ShaderProgram("/Application/shaders/Posf2Uvf2Lerp.cgx");
			lSP.SetUniformBinding(0, "c_cameraMatrix");
			lSP.SetUniformBinding(1, "c_transformMatrix");
			lSP.SetAttributeBinding(0, "v_pos0");
			lSP.SetAttributeBinding(2, "v_uv0");
			lSP.SetUniformBinding(2, "s_constantColourLerp");
			lSP.SetUniformBinding(3, "s_constantColour0");
			
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_UVF2_LERP, lSP);
			
			lSP = new ShaderProgram("/Application/shaders/Posf2Uvf2LerpSolid.cgx");
			lSP.SetUniformBinding(0, "c_cameraMatrix");
			lSP.SetUniformBinding(1, "c_transformMatrix");
			lSP.SetAttributeBinding(0, "v_pos0");
			lSP.SetAttributeBinding(2, "v_uv0");
			lSP.SetUniformBinding(2, "s_constantColourLerp");	
			lSP.SetUniformBinding(3, "s_constantColour0");
			
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID, lSP);
					
			// Here uniform slot 3 carries the name v_col0, and that is the slot SetConstantColour
			// writes for this shader.
			lSP = new ShaderProgram("/Application/shaders/Posf2Uvf2.cgx");
			lSP.SetUniformBinding(0, "c_cameraMatrix");
			lSP.SetUniformBinding(1, "c_transformMatrix");
			lSP.SetAttributeBinding(0, "v_pos0");
			lSP.SetAttributeBinding(2, "v_uv0");
			lSP.SetUniformBinding(3, "v_col0");
			
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_UVF2, lSP);
			
			lSP = new ShaderProgram("/Application/shaders/Posf2Uvf2Colf4.cgx");
			lSP.SetUniformBinding(0, "c_cameraMatrix");
			lSP.SetUniformBinding(1, "c_transformMatrix");
			lSP.SetAttributeBinding(0, "v_pos0");
			lSP.SetAttributeBinding(2, "v_uv0");
			lSP.SetAttributeBinding(1, "v_col0");
					
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4, lSP);
			
			// This is the only program that binds a fourth vertex attribute, at slot 3.
			lSP = new ShaderProgram("/Application/shaders/Posf2Uvf2Colf4MultiTex.cgx");
			lSP.SetUniformBinding(0, "c_cameraMatrix");
			lSP.SetUniformBinding(1, "c_transformMatrix");
			lSP.SetAttributeBinding(0, "v_pos0");
			lSP.SetAttributeBinding(1, "v_col0");
			lSP.SetAttributeBinding(2, "v_uv0");
			lSP.SetAttributeBinding(3, "v_tex");
					
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4_MULTITEX, lSP);
			
			
			lSP = new ShaderProgram("/Application/shaders/Posf2Colf4.cgx");
			lSP.SetUniformBinding( 0, "c_cameraMatrix" );
			lSP.SetUniformBinding( 1, "c_transformMatrix" );
			lSP.SetAttributeBinding( 0, "v_pos0" );
			lSP.SetAttributeBinding( 1, "v_col0" );
			
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2_COLF4, lSP);
		
			// Position only: colour comes from the constant in uniform slot 3, with no per-vertex
			// colour or UV.
			lSP = new ShaderProgram("/Application/shaders/Posf2.cgx");
			lSP.SetUniformBinding( 0, "c_cameraMatrix" );
			lSP.SetUniformBinding( 1, "c_transformMatrix" );
			lSP.SetAttributeBinding( 0, "v_pos0" );
			lSP.SetUniformBinding(3, "s_constantColour0");
			
			s_shaders.Add(Shader.SIMPLE_SHADER_POSF2, lSP);
		}
		
		/// <summary>
		/// Returns null rather than throwing for a key that Install did not register, so callers
		/// must check the result.
		/// </summary>
		public static ShaderProgram Find(Shader s)
		{
			if (s_shaders.ContainsKey(s))
			{
				return s_shaders[s];
			}
			return null;
		}
		
		/// <summary>
		/// Every registered shader is listed, so each gets slot 0; any other enum value is ignored
		/// without error.
		/// </summary>
		public static void SetCameraMatrix(Shader s, ref Evteto.Mat44 mat)
		{
			// The matrix is transposed before upload to match the layout the shader expects.
			Matrix4 m = mat.GetTransposedPSSMat();
		
			switch(s)
			{
				case Shader.SIMPLE_SHADER_POSF2_UVF2:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_NOCOLOUR:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4_MULTITEX:
				case Shader.SIMPLE_SHADER_POSF2_COLF4:
				case Shader.SIMPLE_SHADER_POSF2:
					s_shaders[s].SetUniformValue(0, ref m);
					break;
			}
		}
		
		/// <summary>
		/// Same dispatch as SetCameraMatrix but writes slot 1, the per-object transform.
		/// </summary>
		public static void SetTransformMatrix(Shader s, ref Evteto.Mat44 mat)
		{
			Matrix4 m = mat.GetTransposedPSSMat();
			
			switch(s)
			{
				case Shader.SIMPLE_SHADER_POSF2_UVF2:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_NOCOLOUR:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_COLF4_MULTITEX:
				case Shader.SIMPLE_SHADER_POSF2_COLF4:
				case Shader.SIMPLE_SHADER_POSF2:
					s_shaders[s].SetUniformValue(1, ref m);
					break;
			}
		}
		
		/// <summary>
		/// Only the two shaders listed take this colour; lerp shaders are ignored here, so a
		/// two-argument call on them does nothing and they need the three-argument overload.
		/// </summary>
		public static void SetConstantColour(Shader s, UInt32 aValue)
		{
			switch (s)
			{
			case Shader.SIMPLE_SHADER_POSF2:
			case Shader.SIMPLE_SHADER_POSF2_UVF2:
				// Each channel is divided by 255 into 0..1, so 255 gives 1.0 and 128 about 0.502.
				s_shaders[s].SetUniformValue(3, new float[] { (float)Evteto.Utils.RGBA_R(aValue) / 255f, (float)Evteto.Utils.RGBA_G(aValue) / 255f, (float)Evteto.Utils.RGBA_B(aValue) / 255f, (float)Evteto.Utils.RGBA_A(aValue) / 255f });
				break;
			}
		}
		
		/// <summary>
		/// Writes slot 2 on the two lerp shaders only; each channel is multiplied by aScale after
		/// the 0..1 conversion, so channel 200 with aScale 0.5 gives about 0.392.
		/// </summary>
		public static void SetConstantLerpColour(Shader s, uint col, float aScale = 1.0f)
		{
			switch(s)
			{
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID:
					s_shaders[s].SetUniformValue(2, new float[] { (float)Evteto.Utils.RGBA_R(col) / 255f * aScale, (float)Evteto.Utils.RGBA_G(col) / 255f * aScale, (float)Evteto.Utils.RGBA_B(col) / 255f * aScale, (float)Evteto.Utils.RGBA_A(col) / 255f * aScale });
					break;
			}
		}
		
		/// <summary>
		/// Three arguments select this overload; it fills slot 3 of the lerp shaders with the same
		/// scaled conversion as SetConstantLerpColour.
		/// </summary>
		public static void SetConstantColour(Shader s, uint col, float aScale)
		{
			switch(s)
			{
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP:
				case Shader.SIMPLE_SHADER_POSF2_UVF2_LERP_SOLID:
					s_shaders[s].SetUniformValue(3, new float[] { (float)Evteto.Utils.RGBA_R(col) / 255f * aScale, (float)Evteto.Utils.RGBA_G(col) / 255f * aScale, (float)Evteto.Utils.RGBA_B(col) / 255f * aScale, (float)Evteto.Utils.RGBA_A(col) / 255f * aScale });
					break;
			}
		}
	}
}
