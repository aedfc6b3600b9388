// Stand-in for the Unity engine, which no registry serves: Unity's names and signatures, with only
// the members that this project calls. Components live on GameObjects; Host runs their player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static void Destroy(Object obj)
        {
            Host.destroy(obj);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T[] GetComponents<T>()
        {
            return gameObject._components.OfType<T>().ToArray();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.startCoroutine(this, routine);
            return new Coroutine();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Host._gameObjects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            _components.Add(component);
            Host.call(component, "Awake");
            return component;
        }
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }

        public void Play()
        {
            Console.WriteLine("AudioSource.Play " + clip.name);
        }

        public void Stop()
        {
            Console.WriteLine("AudioSource.Stop " + clip.name);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is ignored in this stub, which holds no pixels, unlike Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Matrix4x4
    {
        public static Matrix4x4 identity
        {
            // Gives an all-zero matrix in this stub, unlike Unity, whose identity has ones on its
            // diagonal.
            get { return new Matrix4x4(); }
        }
    }

    public class GUIStyle
    {
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 800 by 480 in this stub, unlike Unity, which reports the real screen size.
            get { return 800; }
        }

        public static int height
        {
            get { return 480; }
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            // Only prints the call in this stub, where Unity opens the link or quits.
            Console.WriteLine("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
        }
    }
}
