/*
 * Holds the static table that maps each challenge index constant to the type key used to pick and
 * compare challenges, the icon frame name and the name used in language lookups. ChallengeMode
 * searches this table linearly for every type, index, name and icon query.
 */
namespace Evteto
{	
	public class ChallengeDef
	{
		public ChallengeDef() {}

		public int m_index;
		public string m_idHash;
		public string m_iconHash;	
		public string m_name;
	
		/// <summary>
		/// Array order differs from the index constants, and INDEX_GEM_QUEST has no entry, so
		/// lookups must search by m_index or m_idHash rather than use an index as a position. The
		/// lookups compare m_idHash with exact, case-sensitive equality, so it must match GameData
		/// challenge types as written, for example "PodPop".
		/// </summary>
		public static ChallengeDef[] s_definitions = new ChallengeDef[]
		{
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_CHASE, 				m_idHash = "Chase", 				m_iconHash = "challenge_chase", 				m_name = "Chase" },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_JUNGLE_BELLS, 		m_idHash = "JungleBells", 			m_iconHash = "challenge_junglebells", 			m_name = "JungleBells" },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_MARDY_MONKEY,			m_idHash = "MardyMonkey", 			m_iconHash = "challenge_mardymonkey", 			m_name = "MardyMonkey"  },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_ON_PAR, 				m_idHash = "OnPar", 				m_iconHash = "challenge_onpar", 				m_name = "OnPar" },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_STING_IN_THE_TAIL,	m_idHash = "StingInTheTail", 		m_iconHash = "challenge_stinginthetail", 		m_name = "StingInTheTail" },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_TIME_ATTACK, 			m_idHash = "TimeAttack", 			m_iconHash = "challenge_timeattack", 			m_name = "TimeAttack" },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_VICIOUS_VINES, 		m_idHash = "ViciousVines", 			m_iconHash = "challenge_viciousvines", 			m_name = "ViciousVines" },

			new ChallengeDef(){ m_index = ChallengeMode.INDEX_NEST_BUSTER, 			m_idHash = "NestBuster", 			m_iconHash = "challenge_nestbuster", 			m_name = "NestBuster" },
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_POD_POP, 				m_idHash = "PodPop", 				m_iconHash = "challenge_podpop", 				m_name = "PodPop" },			
			
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_LOST_AND_FOUND,		m_idHash = "LostAndFound", 			m_iconHash = "challenge_lostandfound", 			m_name = "LostAndFound" },
			
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_BEETLE_DRIVE,			m_idHash = "BeetleDrive", 			m_iconHash = "challenge_beetledrive", 			m_name = "BeetleDrive" },	
			
			new ChallengeDef(){ m_index = ChallengeMode.INDEX_CATERPILLAR_SQUASH,	m_idHash = "CaterpillarSquash", 	m_iconHash = "challenge_caterpillarsquash", 	m_name = "CaterpillarSquash" },			

			new ChallengeDef(){ m_index = ChallengeMode.INDEX_POISON_APPLE,			m_idHash = "PoisonApple", 			m_iconHash = "challenge_poisonapple", 			m_name = "PoisonApple" },		

			new ChallengeDef(){ m_index = ChallengeMode.INDEX_HONEY_POT,			m_idHash = "HoneyPot", 				m_iconHash = "challenge_honeypot", 				m_name = "HoneyPot" },	
		};
	}
}
