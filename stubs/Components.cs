// Stand-in for the Unity engine's built-in components, UI and scene loading (colliders, AudioSource,
// LineRenderer, Gizmos, UnityEngine.UI, UnityEngine.SceneManagement). Nothing is rendered or played:
// each keeps the values the scripts set and read, and Gizmos records what was drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// An axis-aligned box around the transform's position; rotation and scale are not modelled.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>
    /// The renderer is not rebuilt: what is drawn is recorded for the host to read.
    /// </summary>
    public static class Gizmos
    {
        public static readonly List<(Vector3 from, Vector3 to)> drawnLines = new List<(Vector3, Vector3)>();
        public static readonly List<(Vector3 center, float radius)> drawnSpheres = new List<(Vector3, float)>();

        public static void DrawLine(Vector3 from, Vector3 to) => drawnLines.Add((from, to));

        public static void DrawWireSphere(Vector3 center, float radius) => drawnSpheres.Add((center, radius));
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        private float current;

        /// <summary>
        /// Kept within minValue 0 and maxValue 1.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp01(value);
        }
    }

    public class Button : Behaviour { }

    public class Outline : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.Load(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.LoadAsync(sceneBuildIndex);
    }
}
