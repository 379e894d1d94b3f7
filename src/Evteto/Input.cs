using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// The game's touch input, in game screen units.
	/// </summary>
	public static class Input
	{
		public class Touch
		{
			public bool IsActive()
			{
				throw new NotImplementedException();
			}

			public Vector2 GetStartPos()
			{
				throw new NotImplementedException();
			}

			public Vector2 GetCurrentPos()
			{
				throw new NotImplementedException();
			}
		}

		public static void Init()
		{
			throw new NotImplementedException();
		}

		public static void Update()
		{
			throw new NotImplementedException();
		}

		public static int GetNumTouches()
		{
			throw new NotImplementedException();
		}

		public static Touch TouchFetch(int anIndex)
		{
			throw new NotImplementedException();
		}
	}
}
