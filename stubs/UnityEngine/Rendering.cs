// Stand-in for Unity's renderers, Canvas, Animator and audio. Nothing is drawn or heard: renderers
// keep their sprite, colour and material (a per-renderer copy once .material is read), the camera
// tells them when they come into view, Animator records the state played, and AudioSource prints
// the name of each clip it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        [NonSerialized] internal bool visible;
        [NonSerialized] private Material instanceMaterial;

        public Material material
        {
            get
            {
                if (instanceMaterial == null)
                {
                    instanceMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default");
                    sharedMaterial = instanceMaterial;
                }
                return instanceMaterial;
            }
            set => sharedMaterial = instanceMaterial = value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TrailRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        private List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class Canvas : Behaviour { }

    public sealed class Animator : Behaviour
    {
        public string CurrentState { get; private set; } = string.Empty;

        public void Play(string stateName) => CurrentState = stateName;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        [NonSerialized] private bool playing;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
            Engine.Print("[music] " + (clip == null ? "(none)" : clip.name) + (mute ? " (muted)" : string.Empty));
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) =>
            Engine.Print("[sound] " + clip.name + (mute ? " (muted)" : string.Empty));
    }
}
