using System;
using System.Text.RegularExpressions;
using Evteto;
using Render;

namespace Particles
{
	/// <summary>
	/// One particle effect definition (effects/&lt;name&gt;.ini), read when constructed. Lines are
	/// "key = value[, value]": frame (on the particle page), count (particles of a burst, or per
	/// second while a continuous effect runs), life (seconds), speed (least, most; units a
	/// millisecond), spread (degrees of arc about straight up; 360 is all round), gravity (as
	/// DirectSpawn2D.m_gravity), fade (seconds in, seconds out), scale, continuous (0 or 1).
	/// Unknown keys are ignored.
	/// </summary>
	public class EffectIniFile : IniFile
	{
		public TexturePage.Frame m_frame;
		public int m_count;
		public float m_life;
		public float m_speedMin;
		public float m_speedMax;
		public float m_spread;
		public float m_gravity;
		public float m_fadeIn;
		public float m_fadeOut;
		public float m_scale;
		public bool m_continuous;

		public EffectIniFile(string aFilename) : base(aFilename)
		{
			m_frame = null;
			m_count = 1;
			m_life = 1.0f;
			m_speedMin = 0.0f;
			m_speedMax = 0.0f;
			m_spread = 360.0f;
			m_gravity = 0.0f;
			m_fadeIn = 0.0f;
			m_fadeOut = 0.0f;
			m_scale = 1.0f;
			m_continuous = false;
			Process();
		}

		protected override void ProcessLine(string aLine)
		{
			string[] split = Regex.Split(aLine.Trim(), "\\s*=\\s*");
			if (split.Length < 2)
			{
				return;
			}
			string[] csv = Regex.Split(split[1], "\\s*,\\s*");

			switch (split[0].ToLower())
			{
			case "frame":
				m_frame = Globals.m_particlePage.FindFrame(split[1]);
				break;
			case "count":
				m_count = Convert.ToInt32(split[1]);
				break;
			case "life":
				m_life = Convert.ToSingle(split[1]);
				break;
			case "speed":
				m_speedMin = Convert.ToSingle(csv[0]);
				m_speedMax = Convert.ToSingle(csv[1]);
				break;
			case "spread":
				m_spread = Convert.ToSingle(split[1]);
				break;
			case "gravity":
				m_gravity = Convert.ToSingle(split[1]);
				break;
			case "fade":
				m_fadeIn = Convert.ToSingle(csv[0]);
				m_fadeOut = Convert.ToSingle(csv[1]);
				break;
			case "scale":
				m_scale = Convert.ToSingle(split[1]);
				break;
			case "continuous":
				m_continuous = Convert.ToInt32(split[1]) != 0;
				break;
			}
		}
	}
}
