// A stand-in for Unity's UI, events, scene manager and TextMeshPro, not them: only the members that src/ and the start call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T value) { foreach (Action<T> call in listeners.ToArray()) call(value); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        private float sliderValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // As in Unity, a changed value calls the listeners.
        public float value
        {
            get { return sliderValue; }
            set
            {
                // This stub stores any value unclamped; Unity's Slider clamps it to its minValue
                // and maxValue, 0 to 1 by default.
                if (sliderValue == value) return;
                sliderValue = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string activeScene;

        public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

        // The scene loads at the frame's end.
        public static void LoadScene(string sceneName) { Host.LoadAtFrameEnd(sceneName); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
