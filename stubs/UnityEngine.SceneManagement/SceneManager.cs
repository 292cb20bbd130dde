// Stand-in for the game engine's UnityEngine.SceneManagement namespace, which the scripts import and
// do not call. The scene is built by the host (example/); a new scene is UnityEngine.Engine.NewScene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
