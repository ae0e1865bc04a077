using UnityEngine;
using UnityEngine.UIElements;

namespace Actions
{
    /// <summary>
    /// Moves an element from the translation it has when the action is built to the given one.
    /// </summary>
    public class UIActionTranslate : Action
    {
        private readonly VisualElement element;
        private readonly Vector3 start;
        private readonly Vector3 translation;

        public UIActionTranslate(VisualElement element, Vector3 translation, float duration, float delay, InterpolationMode mode)
            : base(duration, delay, mode)
        {
            this.element = element;
            this.translation = translation;
            start = element.transform.position;
        }

        protected override void Apply(float t)
        {
            element.transform.position = (1 - t) * start + t * translation;
        }
    }
}
