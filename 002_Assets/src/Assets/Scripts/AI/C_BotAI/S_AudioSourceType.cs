// Sound types as C_AudioBroadcaster.MakeSound hands them to receivers (same numbering as C_AudioBroadcaster.TYPE).
public static class S_AudioSourceType
{
	public const int PLAYER_FOOTSTEP = (int)C_AudioBroadcaster.TYPE.Generic;	// the player's footsteps are sent as a plain sound
}
