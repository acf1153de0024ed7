using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Job 1: the intro, then the main menu, from the game's own start.
public class StartTests
{
	internal static string NewFolder()
	{
		// A random folder name per call gives each test its own save files, untouched by other
		// tests.
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		return folder;
	}

	// Runs the intro until the main menu is up and its first frames have run.
	internal static void StartToMainMenu(string folder)
	{
		SceneSetup.Start(folder);
		// At most 600 frames, 20 seconds of game time. If the menu never loads, the loop ends and
		// the asserts fail instead of hanging.
		for (int i = 0; i < 600 && Application.loadedLevelName != "_MainMenu"; i++) UnityHost.Step(1f / 30f);
		// Three more frames so the menu's first updates have run.
		UnityHost.Run(3, 1f / 30f);
	}

	// Goes on from the main menu to the game scene (its island not generated) and runs its first frames.
	internal static string StartToGameScene()
	{
		string folder = NewFolder();
		StartToMainMenu(folder);
		Application.LoadLevel("_GameScene");
		UnityHost.Run(4, 1f / 30f);
		return folder;
	}

	// The game scene straight from the intro, without its placeholder island (and the wisp that flies over it): a test
	// lays its own ground.
	internal static void StartToGameSceneWithoutIsland()
	{
		SceneSetup.Start(NewFolder());
		Application.LoadLevel("_GameScene");
		// Two frames let the scene start before its island and wisp are destroyed.
		UnityHost.Run(2, 1f / 30f);
		Object.Destroy(GameObject.Find("P_Terrain"));
		Object.Destroy(GameObject.Find("P_Wisp"));
	}

	internal static void RunUntil(System.Func<bool> done, float seconds)
	{
		// done is checked before each step, so it is never stepped when already done. Otherwise it
		// gives up after the given seconds.
		for (float t = 0; t < seconds && !done(); t += 1f / 30f) UnityHost.Step(1f / 30f);
	}

	[Fact]
	public void IntroLeadsToHomeMenuWithDefaultsWritten()
	{
		string folder = NewFolder();
		StartToMainMenu(folder);

		Assert.Equal("_MainMenu", Application.loadedLevelName);
		string saves = Path.Combine(folder, "SaveGames");
		foreach (string file in new[] { "ControlOptions.xml", "KeyBinds3.txt", "GFXsettings.xml", "GameOptions.xml" })
			Assert.True(File.Exists(Path.Combine(saves, file)), file);
		Assert.Contains("Forward\tW", File.ReadAllText(Path.Combine(saves, "KeyBinds3.txt")));
		Assert.True(C_MenuHomeScreen.m_Instance.m_pHolder.activeSelf);
		// The toggle shows one label when the saved option is male and the other when not.
		string expected = C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale ? "切换到女士" : "切换到先生";
		Assert.Equal(expected, C_MenuHomeScreen.m_Instance.m_pTextSexToggle.Text);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SecondRunReadsTheSavedOptionsBack()
	{
		string folder = NewFolder();
		StartToMainMenu(folder);
		string options = Path.Combine(folder, "SaveGames", "GameOptions.xml");
		bool wasMale = C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale;
		// Flips the saved flag in the XML text. XmlSerializer writes booleans in lower case while
		// bool.ToString gives "True", hence ToLower.
		File.WriteAllText(options, File.ReadAllText(options).Replace("<m_IsMale>" + wasMale.ToString().ToLower(), "<m_IsMale>" + (!wasMale).ToString().ToLower()));
		string binds = Path.Combine(folder, "SaveGames", "KeyBinds3.txt");
		File.WriteAllText(binds, File.ReadAllText(binds).Replace("Forward\tW", "Forward\tUpArrow"));

		// The second start uses the same folder, so it reads the edited files.
		StartToMainMenu(folder);

		Assert.Equal(!wasMale, C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale);
		Assert.Equal("UpArrow", cInput.GetText("Forward", 1));
	}
}
