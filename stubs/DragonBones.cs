// Stand-in for the DragonBones Unity runtime: a blank placeholder armature. Every animation lasts one
// placeholder length; a play of n times ends after n lengths at |timeScale| and isPlaying turns
// false, -1 loops until Stop, and Play(null) replays the last animation.
using UnityEngine;

namespace DragonBones
{
    public class AnimationState
    {
        public float totalTime = Animation.PlaceholderLength;
    }

    public class Armature
    {
        public bool flipX;
    }

    public class Animation
    {
        internal const float PlaceholderLength = 1f;

        private string last = "default";
        private int playTimes;
        private float played;

        public float timeScale = 1f;

        public bool isPlaying { get; private set; }

        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (!string.IsNullOrEmpty(animationName)) last = animationName;
            this.playTimes = playTimes;
            played = 0f;
            isPlaying = true;
            return new AnimationState();
        }

        public void Stop(string animationName = null) => isPlaying = false;

        public AnimationState GetState(string animationName) => new AnimationState();

        internal void Advance(float deltaTime)
        {
            if (!isPlaying || playTimes <= 0) return;
            played += deltaTime * System.Math.Abs(timeScale);
            if (played >= PlaceholderLength * playTimes - 1e-4f) isPlaying = false;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public readonly Animation animation = new Animation();
        public readonly Armature armature = new Armature();
        public int sortingOrder;

        private void Update() => animation.Advance(Time.deltaTime);
    }
}
