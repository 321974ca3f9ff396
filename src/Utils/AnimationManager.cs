using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Animazioni in attesa, fatte avanzare dal GameManager.
    /// </summary>
    public static class AnimationManager
    {
        private static readonly List<MoveAnimation> animations = new List<MoveAnimation>();

        public static void Add(MoveAnimation animation) => animations.Add(animation);

        public static bool HasPendingAnimation() => animations.Count > 0;

        // Fa avanzare ogni animazione e toglie quelle finite.
        public static void Update(float deltaTime) => animations.RemoveAll(a => a.Update(deltaTime));

        public static void Clear() => animations.Clear();
    }

    /// <summary>
    /// Sposta un transform da dove si trova a una posizione in 0.2 secondi.
    /// </summary>
    public class MoveAnimation
    {
        private const float Duration = 0.2f;

        private readonly Transform transform;
        private readonly Vector3 to;
        private Vector3? from;
        private float time;

        public MoveAnimation(Transform transform, Vector3 to)
        {
            this.transform = transform;
            this.to = to;
        }

        // true quando è finita.
        public bool Update(float deltaTime)
        {
            from ??= transform.position;
            time += deltaTime;
            transform.position = Vector3.Lerp(from.Value, to, time / Duration);
            return time >= Duration;
        }
    }
}
