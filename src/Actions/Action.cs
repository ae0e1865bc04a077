namespace Actions
{
    /// <summary>
    /// A change over time: it waits out its delay, then runs for its duration and ends exactly on its
    /// target.
    /// </summary>
    public abstract class Action
    {
        public enum InterpolationMode
        {
            linear,
            easeIn_easeOut,
        }

        private readonly float duration;
        private readonly float delay;
        private readonly InterpolationMode mode;
        private float elapsed;

        protected Action(float duration, float delay, InterpolationMode mode)
        {
            this.duration = duration;
            this.delay = delay;
            this.mode = mode;
        }

        /// <summary>
        /// Advances the action by dt; returns true once it has finished.
        /// </summary>
        public bool Update(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
                return false;

            float t = duration > 0 ? (elapsed - delay) / duration : 1;
            if (t > 1)
                t = 1;

            Apply(mode == InterpolationMode.easeIn_easeOut ? t * t * (3 - 2 * t) : t);
            return t >= 1;
        }

        /// <summary>
        /// Sets the value for progress t: 0 is the start, 1 the target. Blending as
        /// (1 - t) * start + t * target lands exactly on the target at 1.
        /// </summary>
        protected abstract void Apply(float t);
    }
}
