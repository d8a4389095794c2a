using UnityEngine;
using UnityEngine.SceneManagement;

// Scenes 1 and 2 are the same map scene; every jump loads the other one
public class DebugSceneSwitcher : MonoBehaviour
{
    public void SwapScenes()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
            SceneManager.LoadScene(2);
        else
            SceneManager.LoadScene(1);
    }
}
