using System;
using System.IO;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from a clean engine, fresh PlayerPrefs, a fixed seed and the default build
    /// settings.
    /// </summary>
    public abstract class TestScene : IDisposable
    {
        readonly string prefs = Path.GetTempFileName();

        protected TestScene()
        {
            Engine.PrefsPath = prefs;
            Engine.Reset();
            Time.timeScale = 1;
            UnityEngine.Random.InitState(7);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            GameManager.balanceSheetId = "AnimalBalance";
            Application.companyName = "LANRIDOR";
        }

        public void Dispose()
        {
            Engine.Reset();
            File.Delete(prefs);
        }

        protected static Player Player => Player.Instance;

        /// <summary>The material an animal's model wears.</summary>
        protected static string Skin(Animal animal) => animal.animator.GetComponent<Renderer>().sharedMaterial.name;

        /// <summary>Runs the example's commands and returns what they printed.</summary>
        protected static string Run(params string[] commands)
        {
            var output = new StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try
            {
                foreach (var command in commands)
                {
                    Example.Commands.Execute(command);
                }
            }
            finally
            {
                Console.SetOut(old);
            }
            return output.ToString();
        }

        /// <summary>
        /// A GameObject of the scene by name: an active one first, else a hidden one under an active
        /// root (not the prefabs').
        /// </summary>
        protected static GameObject Find(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.parent == null)
                .SelectMany(t => t.GetComponentsInChildren<Transform>(true))
                .Where(t => t.name == name)
                .OrderBy(t => !t.gameObject.activeInHierarchy)
                .FirstOrDefault()?.gameObject;
        }

        /// <summary>
        /// The walkthrough's way to a birth: recruit the FemaleWolf to the west, walk east into Home
        /// and make a child there.
        /// </summary>
        protected static void MakeAChild()
        {
            Run("axis -1 0", "wait 1", "axis 0 0", "click GroupButton", "axis 1 0", "wait 2", "axis 0 1", "wait 1.9", "axis 0 0", "wait 0.5",
                "click MakeChildButton", "wait 8");
        }

        protected static T Find<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }
    }
}
