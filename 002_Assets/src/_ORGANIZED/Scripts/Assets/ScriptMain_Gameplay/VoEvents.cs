/// <summary>
/// The voice-over events. Each value indexes C_VoiceOverManager's event flags (saved in the 20 m_VOFlags of the progress data)
/// and, below m_ReturnToFrag1, its male and female clip arrays. m_ReturnToFrag1 heads the four "returned a fragment" clips
/// (clip indexes m_ReturnToFrag1 .. m_ReturnToFrag1 + 3) that ReturnFrag picks from, so it is the last event before NumEvents.
/// </summary>
public enum VoEvents
{
	m_Nada = 0,
	m_FirstSpeech,
	m_FoundFrag,
	m_FoundBody,
	m_FoundCircle,
	m_FoundBoat,
	m_FoundFire,
	m_FoundTeethMarks,
	m_FoundHuggary,
	m_FoundArm,
	m_FoundBots,
	m_Hiding,
	m_FoundBins,
	m_FoundBuilding,
	m_FoundWeapon,
	m_Observe,
	m_Dogs,
	m_BeQuiet,
	m_CompletedGame,
	m_ReturnToFrag1,
	NumEvents
}
