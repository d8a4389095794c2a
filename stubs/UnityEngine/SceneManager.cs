// Unity stand-in: scene loading, driven by Engine at the end of each frame.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex;
}

public static class SceneManager
{
    public static Action<Scene, Scene> activeSceneChanged;
    static Scene active;
    static int pending = -1;

    public static Scene GetActiveScene() => active;
    public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

    // At the end of a frame: all but the kept objects go, the host builds the scene, Awake runs
    internal static bool LoadPending()
    {
        if (pending < 0)
            return false;
        Scene old = active;
        active = new Scene { buildIndex = pending };
        pending = -1;
        Engine.objects.Where(o => !Engine.Kept(o)).ToList().ForEach(Engine.Kill);
        Engine.buildScene(active.buildIndex);
        foreach (MonoBehaviour m in Engine.Behaviours().Where(m => !m.awoken)) {
            m.awoken = true;
            m.Send("Awake");
        }
        activeSceneChanged?.Invoke(old, active);
        return true;
    }
}
