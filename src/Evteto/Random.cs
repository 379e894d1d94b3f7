/*
 * Thin helpers that draw floats and unsigned integers from the shared Globals.RANDOM generator.
 */
using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	public class Random
	{
		public static float Float(float aMin, float aMax)
		{
			// this will also work if aMin > aMax
			return aMin + (float)Globals.RANDOM.NextDouble() * (aMax - aMin);
		}
		public static float Float(float aLimit)
		{
			return (float)Globals.RANDOM.NextDouble() * aLimit;
		}
		public static uint U32()
		{
			return (uint)Globals.RANDOM.Next();
		}
		public static uint U32(uint limit)
		{
			uint r = (uint)Globals.RANDOM.Next();
			// Gives 0 to limit - 1; a limit of 0 throws DivideByZeroException.
			r %= limit;
			return r;
		}
	}
}
