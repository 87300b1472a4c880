// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: there are no scene files, so a load is
// recorded (Engine.LoadedScenes) and logged.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadedScenes.Add(sceneName);
            Debug.Log("LoadScene: " + sceneName);
        }
    }
}
