// Stand-in for Unity's Component, Behaviour and MonoBehaviour: messages are found by name and run by
// StandIn.Engine; coroutines with null, WaitForSeconds, WaitForSecondsRealtime and nested routines.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField.transform;

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// What the example's print command shows for a stand-in component.
        internal virtual string Show() => null;
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value != enabledField)
                {
                    enabledField = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken;
        internal bool started;
        internal bool enabledSent;

        /// <summary>
        /// In this stub the routine is added and stepped even when the object is inactive, whereas
        /// Unity logs an error for an inactive object and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName);
            var coroutine = StartCoroutine((IEnumerator)method.Invoke(this, null));
            coroutine.methodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(string methodName) => coroutines.RemoveAll(c => c.methodName == methodName && c.Stop());
        public void StopCoroutine(Coroutine coroutine) => coroutines.RemoveAll(c => c == coroutine && c.Stop());

        public void StopAllCoroutines()
        {
            coroutines.ForEach(c => c.Stop());
            coroutines.Clear();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        object waitingFor;
        float resumeAt;

        internal bool Stop() => done = true;

        /// Runs the routine up to its next yield when what it waits for is over.
        internal void Step()
        {
            if (done || !Ready())
            {
                return;
            }
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            waitingFor = routine.Current;
            switch (waitingFor)
            {
                case WaitForSeconds w:
                    resumeAt = Time.time + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    resumeAt = Time.unscaledTime + w.seconds;
                    break;
                case IEnumerator nested:
                    waitingFor = owner.StartCoroutine(nested);
                    break;
            }
            waitingFor = waitingFor ?? Time.frameCount;
        }

        bool Ready()
        {
            switch (waitingFor)
            {
                case null:
                    return true;
                case int frame:
                    return Time.frameCount > frame;
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case WaitForSecondsRealtime _:
                    return Time.unscaledTime >= resumeAt;
                case Coroutine c:
                    return c.done;
                default:
                    return true;
            }
        }
    }
}
