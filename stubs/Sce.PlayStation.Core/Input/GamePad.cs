// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Input.GamePad: a device with no
// buttons pressed. The game reads no field of GamePadData.

namespace Sce.PlayStation.Core.Input
{
	public struct GamePadData
	{
	}

	public static class GamePad
	{
		public static GamePadData GetData(int aDeviceIndex)
		{
			return new GamePadData();
		}
	}
}
