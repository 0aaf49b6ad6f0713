using System.Reflection;
using TMPro.Examples;
using UnityEngine;

/// <summary>
/// The scenes, built in code as the editor would have saved them. Map and the level scenes are in
/// MapScene.cs and LevelScenes.cs.
/// </summary>
public static partial class Scenes
{
    public static readonly string[] LevelSceneNames = { "Level", "Level1", "Level2", "Level11", "Level21", "Level31", "Level41" };

    public static void Register()
    {
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Map", Map);
        Engine.RegisterScene("Benchmark", Benchmark);
        foreach (string name in LevelSceneNames)
        {
            Engine.RegisterScene(name, () => Level(name));
        }
    }

    /// <summary>
    /// The entry scene: the persistent managers, in the Start order scene-inventory.md §1 gives.
    /// </summary>
    public static void MainScene()
    {
        GameObject root = Build.Object("GameInitiator");
        root.AddComponent<Game>();
        root.AddComponent<GameInitiator>();
        root.AddComponent<DataSaveManager>();
        root.AddComponent<Localization>();

        GameObject sound = Build.Object("SoundController");
        SoundController soundController = sound.AddComponent<SoundController>();
        foreach (FieldInfo field in typeof(SoundController).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(soundController, AudioClip.Create(field.Name, 44100, 1, 44100, false));
            }
        }

        root.AddComponent<IAPManager>();
        root.AddComponent<GPSManager>();
        root.AddComponent<AdManager>();
        root.AddComponent<TimeManager>();
        root.AddComponent<PopupManager>();
        root.AddComponent<LevelsFromRemoteSettings>();
        root.AddComponent<AnimationManager>().shakeAnimator = new RuntimeAnimatorController { name = "ShakeAnimator" };
        root.AddComponent<AwardManager>();
    }

    /// <summary>
    /// A small scene for TextMesh Pro's Benchmark03 sample.
    /// </summary>
    public static void Benchmark()
    {
        Build.Object("Main Camera").Tagged("MainCamera").AddComponent<Camera>();
        Benchmark03 benchmark = Build.Object("Benchmark03").AddComponent<Benchmark03>();
        benchmark.TheFont = new Font { name = "Arial" };
    }
}
