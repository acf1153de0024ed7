// The start: plays Unity's part. Starts at the game's intro, runs frames, and prints what came of it.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	const float kStep = 1f / 30f;

	public static int Main(string[] args)
	{
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "SaveData");
		Directory.CreateDirectory(folder);
		SceneSetup.Start(folder);
		Console.WriteLine("Data folder: " + folder);

		// The intro fades in, pauses and fades out, then asks for the main menu.
		for (int i = 0; i < 600 && Application.loadedLevelName != "_MainMenu"; i++) UnityHost.Step(kStep);
		Console.WriteLine("Level: " + Application.loadedLevelName + " after " + Time.time.ToString("F1") + "s");
		UnityHost.Run(3, kStep);

		string saves = Path.Combine(folder, "SaveGames");
		Console.WriteLine("Save folder: " + saves);
		foreach (string file in Directory.GetFiles(saves)) Console.WriteLine("  " + Path.GetFileName(file));
		C_MenuHomeScreen home = C_MenuHomeScreen.m_Instance;
		bool shown = home != null && home.m_pHolder != null && home.m_pHolder.activeSelf;
		Console.WriteLine("Home menu shown: " + shown + ", title: " + (home != null ? home.m_pTextSexToggle.Text : "-")
			+ (C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale ? " (male)" : " (female)"));
		foreach (string e in UnityHost.Errors) Console.WriteLine("Logged error: " + e.Split('\n')[0]);
		return shown ? 0 : 1;
	}
}
