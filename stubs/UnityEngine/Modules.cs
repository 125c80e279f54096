// Stand-in for the Unity engine's UI and SceneManagement modules.
namespace UnityEngine.UI
{
    /// <summary>
    /// Value is not clamped here, unlike Unity's Slider.
    /// </summary>
    public class Slider : Component { public float value; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex; }
}
