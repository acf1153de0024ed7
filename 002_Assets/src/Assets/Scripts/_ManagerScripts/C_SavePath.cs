using System;

/// <summary>
/// The folders C_SaveManager works in. Every string starts empty; EnsureSaveFolder and EnsureWorldFolder fill them:
/// Root = {data folder}/{SavesFolder}, WorldRoot = Root/{WorldName}, Static = WorldRoot/Static_Content,
/// Dynamic = WorldRoot/Dynamic_Content; CurrentIsland names the island whose files are read and written.
/// </summary>
[Serializable]
public class C_SavePath
{
	public string SavesFolder = string.Empty;
	public string Root = string.Empty;
	public string WorldName = string.Empty;
	public string CurrentIsland = string.Empty;
	public string WorldRoot = string.Empty;
	public string Static = string.Empty;
	public string Dynamic = string.Empty;
}
