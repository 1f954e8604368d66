// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation keeps its skin and the animation state
// with queued entries; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AtlasPage
    {
    }

    public class Event
    {
    }

    /// <summary>One track: the current animation, and entries queued behind it that start after their delay.</summary>
    public class AnimationState
    {
        private struct Entry
        {
            public string name;
            public float delay;
        }

        private readonly Queue<Entry> queue = new Queue<Entry>();
        private string current = "";
        private float elapsed;

        public float TimeScale { get; set; } = 1;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            queue.Clear();
            current = animationName;
            elapsed = 0;
        }

        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            // Delay counts from when the previous entry became current; in Spine a delay of zero
            // or less waits for the previous animation to finish, but here it switches on the next
            // Update.
            queue.Enqueue(new Entry { name = animationName, delay = delay });
        }

        public void Update(float delta)
        {
            elapsed += delta * TimeScale;
            while (queue.Count > 0 && elapsed >= queue.Peek().delay)
            {
                Entry next = queue.Dequeue();
                elapsed -= next.delay;
                current = next.name;
            }
        }

        public override string ToString()
        {
            return current;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName = "default";

        public virtual void Reset()
        {
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public Spine.AnimationState state = new Spine.AnimationState();

        internal override void OnCloned()
        {
            state = new Spine.AnimationState();
        }

        private void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
