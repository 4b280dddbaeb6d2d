using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// Scene 0, Boot.unity: the Loader that opens the main menu, and the managers that every later
/// scene uses, kept by DontDestroyOnLoad (the DDOL component, or InputManager's own call).
/// </summary>
public static partial class Scenes
{
    /// <summary>Names of the boot scene's kept objects, for the host's part and tests.</summary>
    public const string GameManagerName = "GameManager", ValueManagerName = "ValueManager",
        LocalizationName = "LocalizationManager",
        InputManagerName = "InputManager", InputMapperName = "InputMapper",
        SceneLoaderName = "SceneLoader", LoadingName = "Loading", EventSystemName = "EventSystem";

    static void BuildBoot()
    {
        // Loader: loads the main menu (build index 1) once it starts.
        GameObject loader = new GameObject("Loader");
        loader.AddComponent<Loader>().sceneToLoad = 1;

        // Game state singletons.
        GameObject gm = new GameObject(GameManagerName);
        gm.AddComponent<GameManager>();
        gm.AddComponent<DDOL>();

        GameObject vm = new GameObject(ValueManagerName);
        vm.AddComponent<ValueManager>();
        vm.AddComponent<DDOL>();

        GameObject loc = new GameObject(LocalizationName);
        loc.AddComponent<LocalizationManager>();
        loc.AddComponent<DDOL>();

        // InputManager keeps itself with DontDestroyOnLoad in its Awake.
        GameObject input = new GameObject(InputManagerName);
        input.AddComponent<InputManager>();

        GameObject mapper = new GameObject(InputMapperName);
        mapper.AddComponent<InputMapper>();
        mapper.AddComponent<DDOL>();

        BuildSceneLoader();

        // The UI's event system, found by name by the menus; EventInputHelper gives its input
        // module player one's axis names.
        GameObject es = new GameObject(EventSystemName);
        es.AddComponent<EventSystem>();
        es.AddComponent<StandaloneInputModule>();
        es.AddComponent<EventInputHelper>();
        es.AddComponent<DDOL>();
    }

    static void BuildSceneLoader()
    {
        GameObject root = new GameObject(SceneLoaderName);
        SceneLoader loader = root.AddComponent<SceneLoader>();
        ScreenTransition transition = root.AddComponent<ScreenTransition>();
        root.AddComponent<DDOL>();

        // The transition's material (the shader's properties) and the image it scrolls on top.
        Set(transition, "placeHolderMat", BlankMaterial("TransitionMaterial"));
        SpriteRenderer onTop = Child<SpriteRenderer>(root, "OnTopImage");
        onTop.sprite = BlankSprite("LoadingRunner");
        onTop.sharedMaterial = BlankMaterial("Sprites-Default");
        transition.onTopRenderer = onTop;

        // Transition presets (ScriptableObject assets): one that covers forward, one reversed.
        TransitionPreset wipe = Preset("Transition_Wipe", false);
        TransitionPreset reversed = Preset("Transition_Reversed", true);
        Set(loader, "presets", new[] { wipe, reversed });
        Set(loader, "transitionController", transition);

        // The loading object: a canvas with its animated image, hidden by SceneLoader.Start.
        GameObject loading = UI(root, LoadingName);
        loading.AddComponent<Canvas>();
        Image(loading, "LoadingAnim", BlankSprite("LoadingAnim"));
        LocalizedLabel(loading, "LoadingText", "Loading");
        Set(loader, "loadingAnim", loading);
    }

    /// <summary>A transition preset: one second across (speed 1), threshold 0 to 1, opaque.</summary>
    static TransitionPreset Preset(string name, bool reversed)
    {
        TransitionPreset p = ScriptableObject.CreateInstance<TransitionPreset>();
        p.name = name;
        p.transitionTexture = BlankTexture(name + "_Transition");
        p.replacementTexture = BlankTexture(name + "_Replacement");
        p.speed = AnimationCurve.Constant(0f, 1f, 1f);
        p.threshold = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        p.opacity = AnimationCurve.Constant(0f, 1f, 1f);
        p.noise = AnimationCurve.Constant(0f, 1f, 0f);
        p.rotation = AnimationCurve.Constant(0f, 1f, 0f);
        p.scale = AnimationCurve.Constant(0f, 1f, 1f);
        p.reversed = reversed;
        p.uvDisplacement = false;
        return p;
    }
}
