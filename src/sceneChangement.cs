using UnityEngine;

public class sceneChangement : MonoBehaviour
{
    public void ChangeScene(int numScene)
    {
        // Index 0 is kept for the main menu; anything out of range falls back to scene 1.
        if (numScene > 0 && numScene < UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings)//numScene = index de la scene chargée => L'index 0 étant la scene de base (cf menu principal)
        {
            SceneLoader.LoadLevelAsync(numScene);
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }

    public void LoadNextLevel()
    {
        // Levels 0 to 3 move on to the next level; past that it returns to scene 1.
        if (ValueManager.instance.level >= 0 && ValueManager.instance.level < 4)
        {
            GameManager.instance.ResetTimers();
            GameManager.instance.NextLevel();
            SceneLoader.LoadLevelAsync(ValueManager.instance.level + 1);
        } else
        {
            SceneLoader.LoadLevelAsync(1);
        }
    }
}
