// A plain stand-in for the Unity engine (not the engine): camera, light, sound, renderer,
// colliders and the inspector attributes. Nothing is drawn; the sound device is the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Engine.objects)
                    if (gameObject.activeInHierarchy && gameObject.CompareTag("MainCamera") &&
                        gameObject.GetComponent<Camera>() is Camera camera && camera.enabled)
                        return camera;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class AudioClip : Object { }

    /// <summary>Plays into the log: a line naming the source's object, the clip and the volume.</summary>
    public class AudioSource : Behaviour
    {
        float sourceVolume = 1f;

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public float volume
        {
            get => sourceVolume;
            set => sourceVolume = Mathf.Clamp01(value);
        }

        public void Play()
        {
            isPlaying = true;
            Sound($"plays {clip?.name} at volume {volume:0.##}{(loop ? ", looping" : "")}");
        }

        public void Stop()
        {
            isPlaying = false;
            Sound("stops");
        }

        /// <summary>
        /// Leaves isPlaying unchanged and writes only a log line, whereas Unity mixes in the
        /// one-shot sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) =>
            Sound($"plays {clip?.name} at volume {volume * volumeScale:0.##}");

        void Sound(string what) => Debug.Log($"[sound] {gameObject.name} {what}");
    }

    /// <summary>Its settings are stored; nothing is drawn.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> properties = new Dictionary<string, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Color color = Color.white;
        public int renderQueue = 2000;

        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetInt(string name, int value) => properties[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public class Renderer : Component
    {
        /// <summary>This renderer's own material.</summary>
        public Material material { get; } = new Material();
    }

    /// <summary>An axis-aligned box round the transform's position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual Vector3 boxSize => Vector3.one;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 boxSize => size;
    }

    /// <summary>A 1 x 2 x 1 box that stands on a flat floor at y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        internal override Vector3 boxSize => new Vector3(1f, 2f, 1f);

        /// <summary>
        /// Passes through every collider and stops only at the y = 0 floor, unlike Unity's
        /// CharacterController, which is blocked by colliders and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 next = transform.position + motion;
            isGrounded = next.y <= 0f;
            if (isGrounded) next.y = 0f;
            transform.position = next;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// Has no effect in this stub: AddComponent adds no required component, whereas Unity adds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
