// Faction numbers as bots compare them with C_Character.m_Faction (same numbering as C_Character.EnumFaction).
public static class C_BotFactions
{
	public const int Player = C_Character.EnumFaction.Player;
}
