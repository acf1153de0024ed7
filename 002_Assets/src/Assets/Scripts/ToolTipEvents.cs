/// <summary>
/// The tooltips whose "done" flags C_ProgressManager keeps in the 20 m_TooltipFlags of the progress data.
/// The inventory names two of them by what closes them: m_DoneTeleTip is the tele-cache tip, m_DoneBodyTip the first-body tip.
/// </summary>
public enum ToolTipEvents
{
	m_DoneStoneCircleTip = 0,
	m_FirstBodysTip = 1,
	m_FragmentsTip = 2,
	m_TeleCacheTip = 3,

	m_DoneBodyTip = m_FirstBodysTip,
	m_DoneTeleTip = m_TeleCacheTip
}
