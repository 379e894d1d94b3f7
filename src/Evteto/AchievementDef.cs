/*
 * Holds a fixed table of 59 achievement definitions, each pairing an index with a name key and a
 * description key. The table is built once, when the class is first used. Object initializers fill
 * the public fields after the empty constructor has run. Nothing here unlocks, stores or shows an
 * achievement; the class only supplies data. Code can reach an entry either by its array position
 * or by its m_index, because the two are equal for every entry.
 */
namespace Evteto
{
	/// <summary>
	/// Instances are plain data carriers with public, writable fields and no checks. Entries of the
	/// shared table are objects held by reference, so any change made through one is seen by every
	/// other reader of s_achievementList. A definition built outside the table starts with index 0
	/// and null strings until its fields are set.
	/// </summary>
	public class AchievementDef 					// for PSN trophies
	{
		// stringname is the title of the achievement which needs to be unlocked by the player
		// stringdescription is shown when the achievement is unlocked
		
		public AchievementDef(){}

		/// <summary>
		/// Slot of this definition in s_achievementList. For all 59 entries it equals the array
		/// slot, starting at 0 and rising by one with no gaps or repeats. A newly constructed
		/// instance also holds 0 here, the same as the first table entry, so an instance whose
		/// index was never set cannot be told apart from entry 0 by index alone.
		/// </summary>
		public int m_index;
		/// <summary>
		/// Title key for the achievement, always written as ACHIEVE_NAME_ followed by a suffix; for
		/// example, the entry at index 22 holds ACHIEVE_NAME_LUCKY_7. The constructor leaves it
		/// null, and every table entry sets it.
		/// </summary>
		public string m_stringName;
		/// <summary>
		/// Description key built from the same suffix as m_stringName, with ACHIEVE_DESC_ in place
		/// of ACHIEVE_NAME_, so index 22 holds ACHIEVE_DESC_LUCKY_7. Every entry in the table keeps
		/// this pairing; an entry that broke it would join one achievement's title to another's
		/// description.
		/// </summary>
		public string m_stringDescription;
		
		/// <summary>
		/// Shared table of all definitions, created during static initialization of the class
		/// before its first use. It holds 59 entries with indices 0 to 58, so its Length is one
		/// more than the highest index. To add an achievement, append it at the end with m_index
		/// 59. Inserting one in the middle shifts every later slot, and all their m_index values
		/// would then have to be renumbered to keep index and slot equal. The field is public and
		/// not readonly, so both the array and its entries can be replaced at run time.
		/// </summary>
		public static AchievementDef[] s_achievementList = new AchievementDef[]
		{
			new AchievementDef()
			{
				// The trailing notes on the entries are labels only, and the code never reads
				// them. Most say singleton, while some, such as BANANA, DEATH or GEMS, carry a
				// group label; entries with a group label are built exactly like the rest. Entries
				// are written in index order, and the blank lines between some of them carry no
				// meaning.
				m_index = 0,																// singleton
				m_stringName = "ACHIEVE_NAME_FIRST_TWANG", 			
				m_stringDescription = "ACHIEVE_DESC_FIRST_TWANG"
			},
			new AchievementDef()
			{
				m_index = 1,																// singleton
				m_stringName = "ACHIEVE_NAME_LOVE_AT_FIRST_TWANG", 			
				m_stringDescription = "ACHIEVE_DESC_LOVE_AT_FIRST_TWANG"
			},
			new AchievementDef()
			{
				m_index = 2,																// singleton
				m_stringName = "ACHIEVE_NAME_EXTREME_TWANGING", 			
				m_stringDescription = "ACHIEVE_DESC_EXTREME_TWANGING"
			},
			new AchievementDef()
			{
				m_index = 3,																// singleton
				m_stringName = "ACHIEVE_NAME_KAMIKAZE", 			
				m_stringDescription = "ACHIEVE_DESC_KAMIKAZE"
			},
			
			new AchievementDef()
			{
				m_index = 4,																// --- BANANA
				m_stringName = "ACHIEVE_NAME_HAVE_A_BANANA", 			
				m_stringDescription = "ACHIEVE_DESC_HAVE_A_BANANA"
			},

			new AchievementDef()
			{
				m_index = 5,																// --- BUNCH
				m_stringName = "ACHIEVE_NAME_THANKS_A_BUNCH", 			
				m_stringDescription = "ACHIEVE_DESC_THANKS_A_BUNCH"
			},
			
			new AchievementDef()
			{
				m_index = 6,																// --- NANAS
				m_stringName = "ACHIEVE_NAME_WHAT_A_NANA", 			
				m_stringDescription = "ACHIEVE_DESC_WHAT_A_NANA"
			},
			new AchievementDef()
			{
				m_index = 7,																// singleton
				m_stringName = "ACHIEVE_NAME_TOP_BANANA", 			
				m_stringDescription = "ACHIEVE_DESC_TOP_BANANA"
			},
			new AchievementDef()
			{
				m_index = 8,																// --- PEELING
				m_stringName = "ACHIEVE_NAME_PEELING_AWAY", 			
				m_stringDescription = "ACHIEVE_DESC_PEELING_AWAY"
			},
			
			new AchievementDef()
			{
				m_index = 9,																// singleton
				m_stringName = "ACHIEVE_NAME_NANA_GRABBER", 			
				m_stringDescription = "ACHIEVE_DESC_NANA_GRABBER"
			},
			new AchievementDef()
			{
				m_index = 10,																// singleton
				m_stringName = "ACHIEVE_NAME_DONALD_CHIMP", 			
				m_stringDescription = "ACHIEVE_DESC_DONALD_CHIMP"
			},
			
			new AchievementDef()
			{
				m_index = 11,																// --- MOTHERLOAD
				m_stringName = "ACHIEVE_NAME_THE_MOTHERLOAD", 			
				m_stringDescription = "ACHIEVE_DESC_THE_MOTHERLOAD"
			},
			
			new AchievementDef()
			{
				m_index = 12,																// singleton
				m_stringName = "ACHIEVE_NAME_BANANAS_IN_PYJAMAS", 			
				m_stringDescription = "ACHIEVE_DESC_BANANAS_IN_PYJAMAS"
			},
			new AchievementDef()
			{
				m_index = 13,																// singleton
				m_stringName = "ACHIEVE_NAME_FINDING_YOUR_FEET", 			
				m_stringDescription = "ACHIEVE_DESC_FINDING_YOUR_FEET"
			},
			new AchievementDef()
			{
				m_index = 14,																// singleton
				m_stringName = "ACHIEVE_NAME_VERSATILE_CHIMP", 			
				m_stringDescription = "ACHIEVE_DESC_VERSATILE_CHIMP"
			},
			new AchievementDef()
			{
				m_index = 15,																// singleton
				m_stringName = "ACHIEVE_NAME_GRAND_TOURER", 			
				m_stringDescription = "ACHIEVE_DESC_GRAND_TOURER"
			},
			new AchievementDef()
			{
				m_index = 16,																// singleton
				m_stringName = "ACHIEVE_NAME_LEARNING_THE_ROPES", 			
				m_stringDescription = "ACHIEVE_DESC_LEARNING_THE_ROPES"
			},
			new AchievementDef()
			{
				m_index = 17,																// singleton
				m_stringName = "ACHIEVE_NAME_JUNGLE_GAMES", 			
				m_stringDescription = "ACHIEVE_DESC_JUNGLE_GAMES"
			},
			new AchievementDef()
			{
				m_index = 18,																// singleton
				m_stringName = "ACHIEVE_NAME_PERFECT_PRIMATE", 			
				m_stringDescription = "ACHIEVE_DESC_PERFECT_PRIMATE"
			},
			new AchievementDef()
			{
				m_index = 19,																// singleton
				m_stringName = "ACHIEVE_NAME_ULTIMATE_PRIMATE", 			
				m_stringDescription = "ACHIEVE_DESC_ULTIMATE_PRIMATE"
			},
			new AchievementDef()
			{
				m_index = 20,																// singleton
				m_stringName = "ACHIEVE_NAME_KING_OF_THE_JUNGLE", 			
				m_stringDescription = "ACHIEVE_DESC_KING_OF_THE_JUNGLE"
			},
			
			new AchievementDef()
			{
				m_index = 21,																// singleton
				m_stringName = "ACHIEVE_NAME_GROWING_ON_YOU", 			
				m_stringDescription = "ACHIEVE_DESC_GROWING_ON_YOU"
			},

			new AchievementDef()
			{
				m_index = 22,																// singleton
				m_stringName = "ACHIEVE_NAME_LUCKY_7", 			
				m_stringDescription = "ACHIEVE_DESC_LUCKY_7"
			},
			
			new AchievementDef()
			{
				m_index = 23,																// singleton
				m_stringName = "ACHIEVE_NAME_TRUE_COMMITMENT", 			
				m_stringDescription = "ACHIEVE_DESC_TRUE_COMMITMENT"
			},
			
			new AchievementDef()
			{
				m_index = 24,																// singleton
				m_stringName = "ACHIEVE_NAME_CANT_STOP_PLAYING", 			
				m_stringDescription = "ACHIEVE_DESC_CANT_STOP_PLAYING"
			},
			new AchievementDef()
			{
				m_index = 25,																// singleton
				m_stringName = "ACHIEVE_NAME_GOTCHA", 			
				m_stringDescription = "ACHIEVE_DESC_GOTCHA"
			},
			new AchievementDef()
			{
				m_index = 26,																// singleton
				m_stringName = "ACHIEVE_NAME_LIFT_OFF", 			
				m_stringDescription = "ACHIEVE_DESC_LIFT_OFF"
			},
			new AchievementDef()
			{
				m_index = 27,																// singleton
				m_stringName = "ACHIEVE_NAME_DARE_TO_DREAM", 			
				m_stringDescription = "ACHIEVE_DESC_DARE_TO_DREAM"
			},

			new AchievementDef()
			{
				m_index = 28,																// singleton
				m_stringName = "ACHIEVE_NAME_GOING_FOR_GOLD", 			
				m_stringDescription = "ACHIEVE_DESC_GOING_FOR_GOLD"
			},
			new AchievementDef()
			{
				m_index = 29,																// singleton
				m_stringName = "ACHIEVE_NAME_MEDALS_FOR_ALL", 			
				m_stringDescription = "ACHIEVE_DESC_MEDALS_FOR_ALL"
			},
			
			new AchievementDef()
			{
				m_index = 30,																// --- PLAYER BONUS GEMS
				m_stringName = "ACHIEVE_NAME_TOP_TOTEM", 			
				m_stringDescription = "ACHIEVE_DESC_TOP_TOTEM"
			},
			
			new AchievementDef()
			{
				m_index = 31,																// --- WORLD BONUS GEMS
				m_stringName = "ACHIEVE_NAME_TOTEMTASTIC", 			
				m_stringDescription = "ACHIEVE_DESC_TOTEMTASTIC"
			},
			new AchievementDef()
			{
				m_index = 32,																// singleton
				m_stringName = "ACHIEVE_NAME_GOOD_SESSION", 			
				m_stringDescription = "ACHIEVE_DESC_GOOD_SESSION"
			},
			new AchievementDef()
			{
				m_index = 33,																// singleton
				m_stringName = "ACHIEVE_NAME_HARD_CORE", 			
				m_stringDescription = "ACHIEVE_DESC_HARD_CORE"
			},
			new AchievementDef()
			{
				m_index = 34,																// singleton
				m_stringName = "ACHIEVE_NAME_GENTLE_TOUCH", 			
				m_stringDescription = "ACHIEVE_DESC_GENTLE_TOUCH"
			},
			new AchievementDef()
			{
				m_index = 35,																// singleton
				m_stringName = "ACHIEVE_NAME_JUNGLE_VIP", 			
				m_stringDescription = "ACHIEVE_DESC_JUNGLE_VIP"
			},
			
			
			new AchievementDef()
			{
				m_index = 36,																// singleton
				m_stringName = "ACHIEVE_NAME_STOPPED_THE_CLOCKS", 			
				m_stringDescription = "ACHIEVE_DESC_STOPPED_THE_CLOCKS"
			},
			new AchievementDef()
			{
				m_index = 37,																// singleton
				m_stringName = "ACHIEVE_NAME_JUNGLE_HERO", 			
				m_stringDescription = "ACHIEVE_DESC_JUNGLE_HERO"
			},
			new AchievementDef()
			{
				m_index = 38,																// singleton
				m_stringName = "ACHIEVE_NAME_SHADOW_CHIMP", 			
				m_stringDescription = "ACHIEVE_DESC_SHADOW_CHIMP"
			},
			new AchievementDef()
			{
				m_index = 39,																// singleton
				m_stringName = "ACHIEVE_NAME_BANG_ON", 			
				m_stringDescription = "ACHIEVE_DESC_BANG_ON"
			},
			
			new AchievementDef()
			{
				m_index = 40,																// --- CLUMSY
				m_stringName = "ACHIEVE_NAME_CLUMSY_CHIMP", 			
				m_stringDescription = "ACHIEVE_DESC_CLUMSY_CHIMP"
			},
			new AchievementDef()
			{
				m_index = 41,																// --- DEATH
				m_stringName = "ACHIEVE_NAME_TEN_TIMES_A_CHIMP", 			
				m_stringDescription = "ACHIEVE_DESC_TEN_TIMES_A_CHIMP"
			},
			new AchievementDef()
			{
				m_index = 42,																// --- DEATH_2
				m_stringName = "ACHIEVE_NAME_FIFTY_TIMES_A_CHIMP", 			
				m_stringDescription = "ACHIEVE_DESC_FIFTY_TIMES_A_CHIMP"
			},			
			
			new AchievementDef()
			{
				m_index = 43,																// singleton
				m_stringName = "ACHIEVE_NAME_CHASING_SHADOWS", 			
				m_stringDescription = "ACHIEVE_DESC_CHASING_SHADOWS"
			},
			
			new AchievementDef()
			{
				m_index = 44,																// --- SPEED
				m_stringName = "ACHIEVE_NAME_SPEED_DEMON", 			
				m_stringDescription = "ACHIEVE_DESC_SPEED_DEMON"
			},	
			
			new AchievementDef()
			{
				m_index = 45,																// --- GEMS
				m_stringName = "ACHIEVE_NAME_THAT_WAS_CLOSE", 			
				m_stringDescription = "ACHIEVE_DESC_THAT_WAS_CLOSE"
			},	
			new AchievementDef()
			{
				m_index = 46,																// --- GEMS2
				m_stringName = "ACHIEVE_NAME_BIRDIE", 			
				m_stringDescription = "ACHIEVE_DESC_BIRDIE"
			},	
			
			new AchievementDef()
			{
				m_index = 47,																// singleton
				m_stringName = "ACHIEVE_NAME_BOUNCY_BOUNCY", 			
				m_stringDescription = "ACHIEVE_DESC_BOUNCY_BOUNCY"
			},
			new AchievementDef()
			{
				m_index = 48,																// singleton
				m_stringName = "ACHIEVE_NAME_BADA_BING_BADA_BOOM", 			
				m_stringDescription = "ACHIEVE_DESC_BADA_BING_BADA_BOOM"
			},
			new AchievementDef()
			{
				m_index = 49,																// singleton
				m_stringName = "ACHIEVE_NAME_SEVEN_NOT_ELEVEN", 			
				m_stringDescription = "ACHIEVE_DESC_SEVEN_NOT_ELEVEN"
			},			
			new AchievementDef()
			{
				m_index = 50,																// singleton
				m_stringName = "ACHIEVE_NAME_STRING_OF_STRINGS", 			
				m_stringDescription = "ACHIEVE_DESC_STRING_OF_STRINGS"
			},

			new AchievementDef()
			{
				m_index = 51,																// singleton
				m_stringName = "ACHIEVE_NAME_DOUBLE_BUBBLE", 			
				m_stringDescription = "ACHIEVE_DESC_DOUBLE_BUBBLE"
			},
			new AchievementDef()
			{
				m_index = 52,																// singleton
				m_stringName = "ACHIEVE_NAME_TEN_OF_THE_BEST", 			
				m_stringDescription = "ACHIEVE_DESC_TEN_OF_THE_BEST"
			},	
			new AchievementDef()
			{
				m_index = 53,																// singleton
				m_stringName = "ACHIEVE_NAME_THE_NEED_FOR_SPEED", 			
				m_stringDescription = "ACHIEVE_DESC_THE_NEED_FOR_SPEED"
			},			
			new AchievementDef()
			{
				m_index = 54,																// singleton
				m_stringName = "ACHIEVE_NAME_A_WHOLE_NEW_WORLD", 			
				m_stringDescription = "ACHIEVE_DESC_A_WHOLE_NEW_WORLD"
			},
			new AchievementDef()
			{
				m_index = 55,																// singleton
				m_stringName = "ACHIEVE_NAME_POPPITY_POP", 			
				m_stringDescription = "ACHIEVE_DESC_POPPITY_POP"
			},
			new AchievementDef()
			{
				m_index = 56,																// singleton
				m_stringName = "ACHIEVE_NAME_PAR_FOR_THE_COURSE", 			
				m_stringDescription = "ACHIEVE_DESC_PAR_FOR_THE_COURSE"
			},
			new AchievementDef()
			{
				m_index = 57,																// singleton
				m_stringName = "ACHIEVE_NAME_BUSTIN_MOVES", 			
				m_stringDescription = "ACHIEVE_DESC_BUSTIN_MOVES"
			},
			
			new AchievementDef()
			{
				m_index = 58,																// singleton
				m_stringName = "ACHIEVE_NAME_TASTE_OF_SUCCESS", 			
				m_stringDescription = "ACHIEVE_DESC_TASTE_OF_SUCCESS"
			},
		};		
	}	
}
