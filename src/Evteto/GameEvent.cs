namespace Evteto
{
	/// <summary>
	/// Game events passed down a chain of handlers. AddHandler puts a handler at the head and
	/// returns the one it replaces, which the new handler calls after its own work. Events 3 to 6
	/// are a pod or spike hit (each costs a Mardy Monkey life): 3 a spike, 4 a pod popped; 5 and 6
	/// are raised by nothing here. 7 is a beetle hit.
	/// </summary>
	public static class GameEvent
	{
		public delegate void Handler(int anEvent, GameObj anObject);

		public const int EVENT_HIT_SPIKE = 3;
		public const int EVENT_POD_POPPED = 4;
		public const int EVENT_HIT_BEETLE = 7;
		public const int EVENT_TWANG = 8;
		public const int EVENT_MONKEY_LANDED = 9;
		public const int EVENT_MONKEY_HIT_HAMMOC = 10;
		public const int EVENT_HIT_LADYBIRD = 11;
		public const int EVENT_CATERPILLAR_HIT_GROUND = 12;

		private static Handler s_handler = null;

		public static Handler AddHandler(Handler aHandler)
		{
			Handler oldHandler = s_handler;
			s_handler = aHandler;
			return oldHandler;
		}

		/// <summary>
		/// Hands the event to the head of the chain; nothing happens while no handler is set.
		/// </summary>
		public static void Raise(int anEvent, GameObj anObject)
		{
			if (s_handler != null)
			{
				s_handler(anEvent, anObject);
			}
		}
	}
}
