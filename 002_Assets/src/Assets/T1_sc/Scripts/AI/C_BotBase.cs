// Names of the indicator states used by the dog's states (same numbering as StateIndicator).
public class C_BotBase
{
	public static class BotState
	{
		public const int suspicious = StateIndicator.glimpse;
		public const int alert = StateIndicator.combat;
	}
}
