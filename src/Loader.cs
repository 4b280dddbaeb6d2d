using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    public int sceneToLoad;
    // Start is called before the first frame update
    void Start()
    {
        // Loads sceneToLoad as soon as this object starts.
        SceneManager.LoadScene(sceneToLoad);
    }
}
