// Stand-in for UnityEngine.SceneManagement: loading a scene empties the loaded one and runs the
// builder that the host has registered under that name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            Engine.Clear();
            builders[sceneName]();
        }
    }
}
