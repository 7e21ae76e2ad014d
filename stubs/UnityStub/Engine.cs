// Stand-in for the engine's player loop (not a Unity name): runs frames of a fixed step, loads scenes built in code and resets the world.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityStub
{
    public static class Engine
    {
        /// <summary>One frame is one fixed step, in seconds.</summary>
        public const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(UnityEngine.Object obj, double due)> destroys = new List<(UnityEngine.Object, double)>();
        internal static GameObject buildRoot;

        static string prefsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AnimalLife", "PlayerPrefs.txt");

        /// <summary>The PlayerPrefs file; setting it reloads the prefs from that file.</summary>
        public static string PrefsPath
        {
            get => prefsPath;
            set
            {
                prefsPath = value;
                PlayerPrefs.Load(true);
            }
        }

        /// <summary>
        /// One frame: clocks; Start; FixedUpdate, physics and WaitForFixedUpdate (unless time is stopped); Start;
        /// Update; null / WaitForSeconds coroutines; LateUpdate; WaitForEndOfFrame coroutines; due destroys.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledD += 0.02;
            Time.timeD += 0.02 * Time.timeScale;
            Time.deltaTime = Step * Time.timeScale;

            RunStarts();
            if (Time.timeScale > 0f)
            {
                Call("FixedUpdate");
                Physics.Simulate(Step);
                Resume(Coroutine.Wait.FixedUpdate);
            }
            RunStarts();
            Call("Update");
            Resume(Coroutine.Wait.NextFrame, Coroutine.Wait.Seconds);
            Call("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            RunDestroys();
        }

        /// <summary>Runs ceil(seconds / Step) frames.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(Math.Round(seconds / (double)Step, 4));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Destroys every object, then builds the scene under an inactive root "Scene" (every parentless new object
        /// goes there) and activates it; its children then become root objects and the empty root is dropped.
        /// </summary>
        public static void LoadScene(int buildIndex, Action build)
        {
            DestroyAll();
            Application.loadedLevel = buildIndex;
            var root = new GameObject("Scene", true);
            root.SetActiveRaw(false);
            buildRoot = root;
            try
            {
                build();
            }
            finally
            {
                buildRoot = null;
            }
            root.SetActive(true);
            foreach (Transform child in root.transform) child.SetParent(null, true);
            root.destroyed = true;
            objects.Remove(root);
        }

        /// <summary>Destroys everything, sets the clocks to 0 and timeScale to 1.</summary>
        public static void Reset()
        {
            DestroyAll();
            Time.frameCount = 0;
            Time.timeD = 0;
            Time.unscaledD = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
        }

        static void DestroyAll()
        {
            buildRoot = null;
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
            {
                foreach (var go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null) UnityEngine.Object.DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        static void RunStarts()
        {
            var list = pendingStarts.ToArray();
            pendingStarts.Clear();
            foreach (var mb in list)
            {
                if (mb.started || mb.destroyed || !mb.onEnableCalled) continue;
                mb.started = true;
                Messages.Send(mb, "Start");
            }
        }

        /// <summary>Calls a per-frame message on every started, enabled behaviour of an active object.</summary>
        static void Call(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && mb.onEnableCalled && !mb.destroyed && Messages.Has(mb, message)) Messages.Send(mb, message);
            }
        }

        static void Resume(params Coroutine.Wait[] kinds)
        {
            foreach (var c in coroutines.ToArray())
            {
                foreach (var kind in kinds)
                {
                    if (c.Ready(kind) || c.Ready(Coroutine.Wait.Routine))
                    {
                        c.Run();
                        break;
                    }
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
            {
                var (obj, due) = destroys[i];
                if (Time.timeD + 1e-6 < due && (bool)obj) continue;
                destroys.RemoveAt(i--);
                UnityEngine.Object.DestroyNow(obj);
            }
        }
    }
}
