// Stand-in for Unity's renderers, animator, audio, attributes, Debug and Gizmos: only the members
// that src/ calls, written for this project. Nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// These components imitate Unity's but produce no rendering or audio output. Animator reports
    /// the state string that the host sets, and its triggers stay set, unlike Unity, which consumes
    /// them on a transition. AudioSource.Play only sets isPlaying, which stays true until Stop,
    /// while Unity clears it when a non-looping clip ends.
    /// </summary>
    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];

        internal override Component Clone()
        {
            var copy = (LineRenderer)base.Clone();
            positions.CopyTo(copy.positions = new Vector3[2], 0);
            return copy;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>The state that an animator controller would be in; the host sets it.</summary>
        public string state = "";

        public void SetTrigger(string name) => bools[name] = true;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };

        internal override Component Clone()
        {
            var copy = (Animator)base.Clone();
            copy.bools = new Dictionary<string, bool>(bools);
            copy.floats = new Dictionary<string, float>(floats);
            return copy;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public bool IsName(string name) => this.name == name;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public static class Debug
    {
        // The player log goes to standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // Drawing gizmos is a renderer's work: nothing is drawn.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
