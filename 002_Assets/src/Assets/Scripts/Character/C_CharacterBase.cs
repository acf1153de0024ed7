// Names of the indicator states used by the squire's states (same numbering as StateIndicator).
public class C_CharacterBase
{
	public static class EStateIndicators
	{
		public const int ESI_Patrol = StateIndicator.none;
		public const int ESI_Search = StateIndicator.searching;
		public const int ESI_Hunt = StateIndicator.hunting;
	}
}
