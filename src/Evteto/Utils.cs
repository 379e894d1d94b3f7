/*
 * Stateless math helpers: clamping, angle conversion, interpolation and easing curves, Catmull-Rom
 * splines, and packing of 8-bit colour channels into a uint with red in the low byte and alpha in
 * the high byte.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
	public class Utils
	{
		public const float PI = 3.14159265f;

		public static float Clamp(float min, float val, float max)
		{
		    // Argument order is min, value, max.
		    if (val > max) return max;
		    if (val < min) return min;
		    return val;
		}

		public static int Clamp(int min, int val, int max)
		{
		    if (val > max) return max;
		    if (val < min) return min;
		    return val;
		}

	    public static float DegreesToRadians(float angle)
	    {
	        // angle * PI / 180
	        return angle * 0.017453293f;
	    }

	    public static float RadiansToDegrees(float angle)
	    {
	        // angle * 180 / PI
	        return angle * 57.295776f;
	    }

	    public static float Lerp(float start, float end, float frac)
	    {
	        return start + (end - start) * frac;
	    }

	    public static Vector2 Lerp(Vector2 start, Vector2 end, float frac)
	    {
	        return start + (end - start) * frac;
	    }

	    public static float LerpQuadraticOut(float t)
	    {
	        return (2.0f * (t) - (t) * (t));
	    }

	    public static float LerpQuadraticIn(float t)
	    {
	        return (t) * (t);
	    }

	    public static float LerpQuadratic(float t)
	    {
	        // Ease-in-out built from two halves: t 0.25 gives 0.5*0.25=0.125, t 0.75 gives
	        // 0.5+0.5*0.75=0.875.
	        return (t < 0.5f? 0.5f * LerpQuadraticIn(t * 2.0f) : 0.5f + 0.5f * LerpQuadraticOut(t * 2.0f - 1.0f));
	    }

	    public static float LerpSine(float t)
	    {
	        // Quarter sine wave, mapping 0 to 0 and 1 to 1 with a slowing finish.
	        return (float)Math.Sin(t * (Math.PI / 2.0));
	    }

	    public static float frac(float x)
	    {
	    	// The int cast truncates toward zero, so frac(-1.25) is -0.25.
	    	return (x - (int)(x));
	    }

	    /// <summary>
	    /// Opaque black, with alpha 255 in the top byte.
	    /// </summary>
	    public static uint BLACK = MAKE_RGBA(0, 0, 0, 255);

		public static uint RGBA_R(uint x) 
		{
		    return x & 0xff;
		}

		public static uint RGBA_G(uint x)
		{
		    return (x >> 8) & 0xff;
		}

		public static uint RGBA_B(uint x)
		{
		    return (x >> 16) & 0xff;
		}

		public static uint RGBA_A(uint x)
		{
		    return (x >> 24) & 0xff;
		}

		public static string RGBA_ToString(uint rgba)
		{
		    return ("R = " + RGBA_R(rgba) + " G = " + RGBA_G(rgba) + " B = " + RGBA_B(rgba) + " A = " + RGBA_A(rgba));
		}

		public static uint MAKE_RGBA(uint r, uint g, uint b, uint a)
		{
		    return r | (g << 8) | (b << 16) | (a << 24);
		}
		
		public static uint COMBINE_RGBA(uint x, uint y)
		{
		    // Channels multiply as 0-255 fractions and the shift divides by 256, so 255 with 255
		    // gives 254.
		    return MAKE_RGBA((RGBA_R(x) * RGBA_R(y)) >> 8, (RGBA_G(x) * RGBA_G(y)) >> 8, (RGBA_B(x) * RGBA_B(y)) >> 8, ((RGBA_A(x) * RGBA_A(y)) >> 8));
		}

		public static Vector4 GetRgbaFromCombined(uint col)
		{
		    // Same byte order as MAKE_RGBA, each channel scaled to 0..1.
		    return new Vector4((float)(col & 0xff) / 255.0f,
		        (float)((col >> 8) & 0xff) / 255.0f,
				(float)((col >> 16) & 0xff) / 255.0f,
				(float)((col >> 24) & 0xff) / 255.0f);
		}

		public static float CatmullRom(float p0, float p1, float p2, float p3, float t)
		{
		    float a = t * t;
		    float b = t * t * t;
		    // Returns p1 at t 0 and p2 at t 1, with p0 and p3 shaping the curve between them.
		    return 0.5f * (2.0f * p1 + (-p0 + p2) * t + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * a + (-p0 + 3.0f * p1 - 3.0f * p2 + p3) * b);
		}
	}
}
