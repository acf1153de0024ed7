// The icon that a bot shows over its head: the state index of its indicator button (C_Character.m_StateIndicator, shown by C_BotIndicators).
// The states assign these to an int field without a cast, so they are int constants; ICON is the same numbering as an enum.
public static class StateIndicator
{
	public const int none = 0;			// no icon
	public const int glimpse = 1;		// caught a glimpse: suspicious
	public const int combat = 2;		// attacking: alert
	public const int searching = 3;		// investigating or searching
	public const int trapped = 4;		// caught in a trap
	public const int scarecrow = 5;		// scarecrow standing idle
	public const int hunting = 6;		// hunting the player

	public enum ICON
	{
		kNONE = none,
		kGLIMPSE = glimpse,
		kCOMBAT = combat,
		kSEARCH = searching,
		kTRAPPED = trapped,
		kSCARECROW = scarecrow,
		kHUNT = hunting
	}
}
