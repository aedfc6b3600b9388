// Stand-in for the Unity player, in text: it runs the player loop of every GameObject on a
// simulated clock, and reads a command a line from its input:
//   click X Y   taps screen point X,Y in the next frame, then runs one more frame
//   wait S      runs frames for S seconds of the clock
// After each command it prints what the last frame drew, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The clock moves a fixed 0.05 s each frame, whatever the real time, so 20 frames make one
        /// second; in Unity, time follows the real frame time.
        /// </summary>
        public const float FRAME_STEP = 0.05f;

        internal static List<GameObject> _gameObjects = new List<GameObject>();
        internal static Stack<Rect> _groups = new Stack<Rect>();
        private static List<Routine> _routines = new List<Routine>();
        private static List<string> _screen = new List<string>();
        private static long _frameCount;
        private static Rect? _tap;

        private class Routine
        {
            public MonoBehaviour _owner;
            public IEnumerator _routine;
            public double _resumeTime;
        }

        private static double time
        {
            get { return _frameCount * (double)FRAME_STEP; }
        }

        public static void run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "click")
                {
                    click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                }
                else if (words.Length == 2 && words[0] == "wait")
                {
                    wait(double.Parse(words[1], CultureInfo.InvariantCulture));
                }
                else
                {
                    Console.WriteLine("commands: click X Y, wait S");
                    continue;
                }
                printScreen();
            }
            PlayerPrefs.Save();
        }

        public static void click(float x, float y)
        {
            _tap = new Rect(x, y, 0, 0);
            frame();
            _tap = null;
            frame();
        }

        public static void wait(double seconds)
        {
            for (double end = time + seconds; time < end;)
            {
                frame();
            }
        }

        public static void printScreen()
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "-- screen at {0:0.00} s", time));
            foreach (string line in _screen)
            {
                Console.WriteLine(line);
            }
        }

        // Start before the first Update, then Update, the coroutines due, and OnGUI.
        public static void frame()
        {
            foreach (MonoBehaviour behaviour in behaviours())
            {
                if (!behaviour._started && !behaviour._destroyed)
                {
                    behaviour._started = true;
                    call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours())
            {
                call(behaviour, "Update");
            }
            foreach (Routine routine in _routines.ToArray())
            {
                if (routine._owner._destroyed)
                {
                    _routines.Remove(routine);
                }
                else if (time >= routine._resumeTime)
                {
                    step(routine);
                }
            }
            _screen.Clear();
            _groups.Clear();
            _groups.Push(new Rect(0, 0, Screen.width, Screen.height));
            GUI.enabled = true;
            // OnGUI runs once a frame here, while Unity calls it at least twice a frame, for the
            // layout and repaint events, and again for input events.
            foreach (MonoBehaviour behaviour in behaviours())
            {
                call(behaviour, "OnGUI");
            }
            _frameCount++;
        }

        private static List<MonoBehaviour> behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject gameObject in _gameObjects.ToArray())
            {
                foreach (Component component in gameObject._components)
                {
                    if (component is MonoBehaviour)
                    {
                        list.Add((MonoBehaviour)component);
                    }
                }
            }
            return list;
        }

        // Calls a component's own message method, private or not, if it has one.
        internal static void call(Component component, string message)
        {
            if (component._destroyed)
            {
                return;
            }
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        /// <summary>
        /// This removes the object and calls OnDestroy at once, while Unity's Destroy waits until
        /// the end of the current frame.
        /// </summary>
        internal static void destroy(Object obj)
        {
            if (obj is GameObject)
            {
                GameObject gameObject = (GameObject)obj;
                foreach (Component component in gameObject._components.ToArray())
                {
                    destroy(component);
                }
                _gameObjects.Remove(gameObject);
            }
            else if (obj is Component && !obj._destroyed)
            {
                Component component = (Component)obj;
                call(component, "OnDestroy");
                component.gameObject._components.Remove(component);
            }
            obj._destroyed = true;
        }

        // A coroutine runs at once up to its first yield; `yield return` of anything but a
        // WaitForSeconds waits one frame.
        internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine started = new Routine { _owner = owner, _routine = routine };
            _routines.Add(started);
            step(started);
        }

        private static void step(Routine routine)
        {
            if (!routine._routine.MoveNext())
            {
                _routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine._routine.Current as WaitForSeconds;
            routine._resumeTime = time + (wait != null ? wait._seconds : FRAME_STEP / 2);
        }

        internal static Rect toScreen(Rect position)
        {
            Rect group = _groups.Peek();
            return new Rect(group.x + position.x, group.y + position.y, position.width, position.height);
        }

        // Writes down what was drawn, and returns where it is on the screen.
        internal static Rect draw(string kind, Rect position, string text)
        {
            Rect r = toScreen(position);
            _screen.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}", kind, r.x, r.y, r.width, r.height, text));
            return r;
        }

        // The first enabled button drawn under the tap takes it.
        internal static bool button(Rect position, string text)
        {
            Rect r = draw("button", position, text);
            // A tap here counts as a press and a release in the same frame, while a Unity button
            // reports a click only when the mouse is released over it after being pressed there.
            if (GUI.enabled && _tap != null && _tap.Value.x >= r.x && _tap.Value.x < r.x + r.width
                && _tap.Value.y >= r.y && _tap.Value.y < r.y + r.height)
            {
                _tap = null;
                return true;
            }
            return false;
        }
    }
}
