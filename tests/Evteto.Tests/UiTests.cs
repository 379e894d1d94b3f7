using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The system notifications drawn over every screen: events pushed after boot come back in
	/// order.
	/// </summary>
	public class UiTests
	{
		[Fact]
		public void AnEventPushedAfterBootIsPoppedBack()
		{
			TestGame.Boot();
			System.Notification.Flush();

			System.Notification.Push(System.Notification.SOURCE_SERVER, "level_unlocked");
			Assert.True(System.Notification.ArePending());
			System.Notification.Event lEvent = System.Notification.Pop();
			Assert.Equal(System.Notification.SOURCE_SERVER, lEvent.m_source);
			Assert.Equal("level_unlocked", lEvent.m_userData);
			Assert.False(System.Notification.ArePending());
		}
	}
}
