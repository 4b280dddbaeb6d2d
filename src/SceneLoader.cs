/*
 * Loads scenes either directly or asynchronously behind a screen transition. An async load shows
 * the loading animation, runs a randomly chosen transition preset and holds scene activation until
 * that transition is over. It then waits out a minimum time, reverses the transition and clears
 * the static loading flag. The static async methods go through instance, and while IsLoading is
 * true further async requests are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;

    private string sceneFolderPath = "Assets/_Scene/";

    [SerializeField]
    private TransitionPreset[] presets;

    [SerializeField]
    private ScreenTransition transitionController;

    private const float minimalTimeTransition = 1f;

    [SerializeField]
    private GameObject loadingAnim;

    private static bool isLoading = false;

    public static bool IsLoading { get { return isLoading; } }

    void Start()
    {
        // A duplicate loader destroys its own GameObject and the first instance stays registered.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        this.transitionController.Speed = 1f;
        this.loadingAnim.SetActive(false);
    }

    public static void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    public static void LoadLevel(int id)
    {
        SceneManager.LoadScene(id);
    }

    public static void LoadLevelAsync(int levelID)
    {
        if (!IsLoading)
        {
            instance.StartAsyncLoad(levelID);
            isLoading = true;
        }
    }

    public static void LoadLevelAsync(string name)
    {
        // Builds a path such as "Assets/_Scene/Level1.unity"; a scene missing from the build
        // settings gives -1 and is not loaded.
        string name_build = string.Format("{1}{0}.unity", name, instance.sceneFolderPath);
        int lvl = SceneUtility.GetBuildIndexByScenePath(name_build);
        if (lvl >= 0)
        {
            LoadLevelAsync(lvl);
        }
    }

    IEnumerator loadingCoroutine;

    private void StartAsyncLoad(int levelID)
    {
        loadingCoroutine = AsyncLoading(levelID);
        StartCoroutine(loadingCoroutine);
    }

    IEnumerator AsyncLoading(int levelID)
    {
        this.loadingAnim.SetActive(true);

        this.transitionController.Set(SelectPreset());

        if (this.transitionController.Preset.reversed)
        {
            this.transitionController.Reinit(TransitionState.AppearAfterAwhile, 1f);
        }
        else
        {
            this.transitionController.Reinit(TransitionState.DissapearAfterAwhile, 0f);
        }


        this.transitionController.Run();

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(levelID);
        // With activation disabled the operation stops short of isDone, so the loop below keeps
        // waiting until activation is allowed.
        asyncLoad.allowSceneActivation = false;

        float timer = 0f;

        while (!asyncLoad.isDone)
        {

            // Activation waits for the transition to report IsOver. The pass that allows it does
            // not yield, so the next pass goes straight into the timing branch.
            if (this.transitionController.IsOver && !asyncLoad.allowSceneActivation)
            {
                asyncLoad.allowSceneActivation = true;
            }
            else if(asyncLoad.allowSceneActivation)
            {
                // timer covers only the time from allowing activation to the load finishing. It
                // sets the minimum wait after the loop: 0.3 s here adds a 0.7 s wait, and 1 s or
                // more adds none.
                timer += Time.unscaledDeltaTime;
                yield return null;
            }
            else
            {
                yield return null;
                continue;
            }
        }

        //Ensuring minimal transition time
        yield return new WaitForSecondsRealtime(Mathf.Max(0f, minimalTimeTransition - timer));

        // The reverse runs as its own coroutine, and the loading flag stays set until it finishes.
        StartCoroutine(ReverseThenReset());
    }

    IEnumerator ReverseThenReset()
    {
        this.transitionController.Reverse();

        while (!this.transitionController.IsOver)
        {
            yield return null;
        }

        // isLoading is only cleared here, so async requests are refused until the reverse
        // transition reports IsOver.
        this.loadingAnim.SetActive(false);
        isLoading = false;
    }

    private TransitionPreset SelectPreset()
    {
        // Random.Range with int bounds excludes the maximum, so every preset index is equally
        // likely.
        int index = UnityEngine.Random.Range(0, this.presets.Length);
        TransitionPreset preset = this.presets[index];
        return preset;
    }
}
