// Stand-in for the Unity engine's host side, which is not rebuilt here: it loads the scene that a
// driver builds, sends the scripts their messages by name, and runs the frame loop with time,
// coroutines, tweens and key presses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using DG.Tweening;

namespace UnityEngine
{
    public static class Host
    {
        public const int FramesPerSecond = 64;

        public const float FrameTime = 1f / FramesPerSecond;

        internal static readonly List<GameObject> AllObjects = new List<GameObject>();

        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        private static readonly List<Routine> _routines = new List<Routine>();

        private static List<Action> _nextFrame = new List<Action>();

        private static bool _loaded;

        private static bool _quitAsked;

        internal static KeyCode? KeyDown;

        internal static double Now;

        internal static long FrameCount;

        public static TextWriter Out { get; private set; } = Console.Out;

        public static bool HasQuit { get; private set; }

        public static bool Animating => TweenRunner.Running.Count > 0;

        /// <summary>
        /// A new launch of the app: the old scene is gone, time starts again, and PlayerPrefs are
        /// read from the data folder.
        /// </summary>
        public static void Launch(string dataPath, TextWriter output)
        {
            foreach (var root in AllObjects.ToList())
            {
                root.DestroyTree();
            }

            _routines.Clear();
            _nextFrame.Clear();
            TweenRunner.Running.Clear();
            GooglePlayGames.PlayGamesPlatform.Reset();
            AppodealAds.Unity.Api.Appodeal.Reset();
            _loaded = false;
            _quitAsked = false;
            HasQuit = false;
            KeyDown = null;
            Now = 0;
            FrameCount = 0;
            Out = output;
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
        }

        /// <summary>
        /// The scene is built and wired: its active scripts get Awake and OnEnable now.
        /// </summary>
        public static void LoadScene()
        {
            _loaded = true;

            foreach (var root in AllObjects.Where(o => o.transform.parent == null).ToList())
            {
                Refresh(root);
            }
        }

        public static GameObject Find(string name)
        {
            return AllObjects.FirstOrDefault(o => o.name == name);
        }

        public static IEnumerable<T> FindAll<T>()
        {
            return AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().ToList();
        }

        public static void Frame()
        {
            FrameCount++;
            // Unity's frame time varies from frame to frame, but here every frame moves the clock
            // on by exactly FrameTime (1/64 of a second), so Run(1) is 64 frames.
            Now += FrameTime;

            var actions = _nextFrame;
            _nextFrame = new List<Action>();
            actions.ForEach(a => a());

            foreach (var behaviour in FindAll<MonoBehaviour>())
            {
                if (behaviour.Live)
                {
                    // Unity also sends LateUpdate after every script's Update, and FixedUpdate on
                    // its own fixed step, but this frame sends only Update.
                    Send(behaviour, "Update");
                }
            }

            RunRoutines(false);
            TweenRunner.Update(FrameTime);
            RunRoutines(true);
            KeyDown = null;

            if (_quitAsked && !HasQuit)
            {
                Quit();
            }
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < seconds * FramesPerSecond && !HasQuit; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            KeyDown = key;
            Frame();
        }

        /// <summary>
        /// Sends a message such as OnApplicationPause to every active script that has it.
        /// </summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in FindAll<MonoBehaviour>())
            {
                Send(behaviour, message, args);
            }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            HasQuit = true;
        }

        internal static void AskQuit()
        {
            _quitAsked = true;
        }

        internal static void NextFrame(Action action)
        {
            _nextFrame.Add(action);
        }

        /// <summary>
        /// Sends Awake and OnEnable to the scripts of a tree that became active, and marks those of
        /// an inactive tree so that they get OnEnable again when it is re-activated.
        /// </summary>
        internal static void Refresh(GameObject gameObject)
        {
            if (!_loaded || gameObject.Destroyed)
            {
                return;
            }

            foreach (var behaviour in gameObject.Components.OfType<MonoBehaviour>().ToList())
            {
                if (!gameObject.activeInHierarchy)
                {
                    // Unity sends OnDisable to a script whose object becomes inactive, but here
                    // Live is only cleared and no message is sent, though OnEnable still comes
                    // again on re-activation.
                    behaviour.Live = false;
                    continue;
                }

                if (!behaviour.Awoken)
                {
                    behaviour.Awoken = true;
                    Send(behaviour, "Awake");
                }

                if (!behaviour.Live && gameObject.activeInHierarchy)
                {
                    behaviour.Live = true;
                    Send(behaviour, "OnEnable");
                }
            }

            foreach (var child in gameObject.transform.Children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        private static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var type = behaviour.GetType();

            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }

                _messages[(type, message)] = method;
            }

            try
            {
                method?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public double ResumeAt;
            public long ResumeFrame;
            public bool EndOfFrame;
            public bool Done;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            _routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            _routines.Where(r => r.Owner == (object)owner).ToList().ForEach(r => r.Done = true);
        }

        private static void Step(Routine routine)
        {
            if (!routine.Body.MoveNext())
            {
                routine.Done = true;
                return;
            }

            routine.EndOfFrame = routine.Body.Current is WaitForEndOfFrame;
            routine.ResumeFrame = FrameCount + 1;
            routine.ResumeAt = routine.Body.Current is WaitForSeconds wait ? Now + wait.Seconds - 1e-6 : 0;
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (var routine in _routines.ToList())
            {
                if (routine.Done || routine.EndOfFrame != endOfFrame)
                {
                    continue;
                }

                if (routine.Owner == null || !routine.Owner.Live)
                {
                    routine.Done = true;
                }
                else if (endOfFrame || (FrameCount >= routine.ResumeFrame && Now >= routine.ResumeAt))
                {
                    Step(routine);
                }
            }

            _routines.RemoveAll(r => r.Done);
        }
    }
}
