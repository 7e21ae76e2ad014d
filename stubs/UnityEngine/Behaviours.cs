// Stand-in for UnityEngine's Behaviour, MonoBehaviour, coroutines and yield instructions, with Unity's message calls found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>For a MonoBehaviour that is awake and active, switching calls OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy)
                {
                    if (value) mb.Wake();
                    else mb.DisableMessage();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Awake once, then OnEnable if enabled and still active; queues Start.</summary>
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            if (destroyed || !enabled || onEnableCalled || !gameObject.activeInHierarchy) return;
            onEnableCalled = true;
            if (!started) UnityStub.Engine.pendingStarts.Add(this);
            Messages.Send(this, "OnEnable");
        }

        internal void DisableMessage()
        {
            if (!onEnableCalled) return;
            onEnableCalled = false;
            Messages.Send(this, "OnDisable");
        }

        /// <summary>The object left the active hierarchy: coroutines stop and OnDisable runs.</summary>
        internal void Sleep()
        {
            StopAllCoroutinesInternal();
            DisableMessage();
        }

        internal void StopAllCoroutinesInternal()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }

        /// <summary>Runs the routine at once up to its first yield; null (with an error) when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            UnityStub.Engine.coroutines.Add(c);
            c.Run();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }
    }

    /// <summary>Finds Unity messages by name on the class and its base classes (private too) and calls them, logging exceptions.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly object[] noArgs = new object[0];

        /// <summary>The first class up from the runtime type declaring the message wins; with an argument, a one-parameter form is preferred.</summary>
        internal static MethodInfo Find(Type type, string name, bool withArg = false)
        {
            if (cache.TryGetValue((type, name, withArg), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 1 && withArg) found = m;
                    else if (n == 0 && found == null) found = m;
                }
            }
            cache[(type, name, withArg)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name) != null;

        /// <summary>Calls the message if the class has it; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour mb, string name) { Send(mb, name, false, null); }

        internal static void Send(MonoBehaviour mb, string name, bool withArg, object arg)
        {
            var m = Find(mb.GetType(), name, withArg);
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 0 ? noArgs : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e);
                return;
            }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }
    }

    /// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine
    {
        internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Routine }

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int yieldFrame;
        internal double until;
        internal Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        /// <summary>True when the wait of this kind is over at this point of the frame.</summary>
        internal bool Ready(Wait kind)
        {
            if (done || wait != kind) return false;
            switch (kind)
            {
                case Wait.NextFrame: return Time.frameCount > yieldFrame;
                case Wait.Seconds: return Time.frameCount > yieldFrame && Time.timeD + 1e-6 >= until;
                case Wait.Routine: return waitingOn.done;
                default: return true;
            }
        }

        /// <summary>Steps the iterators until something to wait for is yielded or the routine ends.</summary>
        internal void Run()
        {
            wait = Wait.None;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    return;
                }
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                yieldFrame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.done) continue;
                        waitingOn = other;
                        wait = Wait.Routine;
                        return;
                    case WaitForSeconds w:
                        until = Time.timeD + w.seconds;
                        wait = Wait.Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        wait = Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame;
                        return;
                    default:
                        wait = Wait.NextFrame;
                        return;
                }
            }
        }
    }

    /// <summary>Waits in scaled game time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate { }

    public sealed class WaitForEndOfFrame { }
}
