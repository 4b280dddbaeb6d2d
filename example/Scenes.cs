using UnityEngine;

/// <summary>
/// The build's scenes, built in code as Unity would load them from the scene files: the host's part.
/// Scene 0 is the boot scene, 1 the main menu, level N is N+1.
/// </summary>
public static partial class Scenes
{
    public const string Folder = "Assets/_Scene/";

    public static void Register()
    {
        Host.RegisterScene(Folder + "Boot.unity", BuildBoot);
        Host.RegisterScene(Folder + "MainMenu.unity", BuildMainMenu);
        Host.RegisterScene(Folder + "Level1.unity", BuildLevel1);
        // Levels 2 to 4 are scene files of their own, which are not written: they open on the first level's layout.
        for (int level = 2; level <= 4; level++) Host.RegisterScene(Folder + "Level" + level + ".unity", BuildLevel1);
    }
}
