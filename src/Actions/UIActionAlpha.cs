using UnityEngine.UIElements;

namespace Actions
{
    /// <summary>
    /// Fades an element's opacity from the value it has when the action is built to the given alpha.
    /// </summary>
    public class UIActionAlpha : Action
    {
        private readonly VisualElement element;
        private readonly float startAlpha;
        private readonly float alpha;

        public UIActionAlpha(VisualElement element, float alpha, float duration, float delay, InterpolationMode mode)
            : base(duration, delay, mode)
        {
            this.element = element;
            this.alpha = alpha;
            startAlpha = element.style.opacity.value;
        }

        protected override void Apply(float t)
        {
            element.style.opacity = (1 - t) * startAlpha + t * alpha;
        }
    }
}
