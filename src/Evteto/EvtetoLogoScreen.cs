using System;

namespace Evteto
{
	/// <summary>
	/// The logo screen, registered as "Logo"; menu screens hide it while they show and unhide it
	/// when they close. Every caller checks that it exists. It is never the active screen: the
	/// front end sets it to update and render beside the menus, and it fades itself.
	/// </summary>
	public class EvtetoLogoScreen : UiScreen
	{
		/// <summary>
		/// Alpha per second: a fade takes half a second, as the main menu's fade-in does.
		/// </summary>
		private const float FADE_SPEED = 2.0f;

		private bool m_hidden;
		private float m_alpha;

		public EvtetoLogoScreen(string aUiComponentIniName) : base(aUiComponentIniName)
		{
			m_hidden = false;
			m_alpha = 0.0f;
			m_uiObjects[0].Dispatch("actv", new Ui.MessageParam(m_alpha), true);
		}

		public void Hide()
		{
			m_hidden = true;
		}

		public void Unhide()
		{
			m_hidden = false;
		}

		public override void Update()
		{
			base.Update();

			float lStep = FADE_SPEED * Utils.Clamp(1.0f / 60.0f, App.Manager.GetUpdateTime(), 1.0f / 15.0f);
			float lAlpha = m_hidden ? Math.Max(m_alpha - lStep, 0.0f) : Math.Min(m_alpha + lStep, 1.0f);
			if (lAlpha != m_alpha)
			{
				m_alpha = lAlpha;
				m_uiObjects[0].Dispatch(m_hidden ? "dact" : "actv", new Ui.MessageParam(m_alpha), true);
			}
		}
	}
}
