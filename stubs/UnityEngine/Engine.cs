// Stand-in for the Unity engine: the frame loop that Unity runs, and loading scenes that the host builds in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();

        // One frame: behaviours not yet begun get Awake, then Start; then every behaviour gets Update.
        public static void RunFrame()
        {
            MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
            MonoBehaviour[] fresh = live.Where(b => !b.started).ToArray();
            foreach (MonoBehaviour b in fresh) b.started = true;
            foreach (string message in new[] { "Awake", "Start" })
            {
                foreach (MonoBehaviour b in fresh) Call(b, message);
            }
            foreach (MonoBehaviour b in live) Call(b, "Update");
        }

        static void Call(MonoBehaviour b, string message)
        {
            if (b) b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
        }

        internal static IEnumerable<GameObject> Live() => roots.ToList().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(Transform t) =>
            new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(Tree));
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        // The host registers the code that builds each scene, by its build index.
        public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (Transform root in Engine.roots.ToList()) Object.Destroy(root.gameObject);
            // This stub builds the new scene at once, where Unity finishes loading it only in the
            // next frame.
            builders[sceneBuildIndex]();
        }
    }
}
