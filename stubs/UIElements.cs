// Stand-in of the Unity engine, not the engine itself: UI Toolkit without drawing. A UIDocument's
// tree is built from its .uxml file; all documents of a scene share one panel, so one focus
// controller. Disabled elements take no clicks or hovers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum PickingMode { Position, Ignore }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public abstract class EventBase
    {
        public VisualElement target { get; set; }
    }

    public class FocusEvent : EventBase { }
    public class MouseOverEvent : EventBase { }
    public class NavigationSubmitEvent : EventBase { }

    public class ChangeEvent<T> : EventBase
    {
        public T previousValue { get; internal set; }
        public T newValue { get; internal set; }
    }

    public struct StyleFloat
    {
        public float value;
        public StyleFloat(float value) { this.value = value; }
        public static implicit operator StyleFloat(float value) => new StyleFloat(value);
    }

    public interface IStyle
    {
        StyleFloat opacity { get; set; }
    }

    public interface ITransform
    {
        Vector3 position { get; set; }
    }

    public class FocusController
    {
        internal static FocusController current = new FocusController();
        public Focusable focusedElement { get; internal set; }
        internal static void Reset() => current = new FocusController();
    }

    public abstract class Focusable
    {
        public abstract FocusController focusController { get; }
        public abstract void Focus();
    }

    public class VisualElement : Focusable
    {
        private class InlineStyle : IStyle
        {
            public StyleFloat opacity { get; set; } = 1f;
        }

        private class ElementTransform : ITransform
        {
            public Vector3 position { get; set; }
        }

        private readonly List<VisualElement> children = new List<VisualElement>();
        private readonly List<string> classes = new List<string>();
        private readonly List<Action<EventBase>> callbacks = new List<Action<EventBase>>();
        private bool enabledSelf = true;
        internal bool isDocumentRoot;

        public string name { get; set; }
        public VisualElement parent { get; private set; }
        public IStyle style { get; } = new InlineStyle();
        public ITransform transform { get; } = new ElementTransform();
        public PickingMode pickingMode { get; set; }
        public bool enabledInHierarchy => enabledSelf && (parent == null || parent.enabledInHierarchy);

        public void SetEnabled(bool value) => enabledSelf = value;

        public void Add(VisualElement child)
        {
            child.parent = this;
            children.Add(child);
        }

        public IEnumerable<VisualElement> Children() => children;

        public void AddToClassList(string className) => classes.Add(className);

        /// <summary>The first element, this one included, of that type and name.</summary>
        public T Q<T>(string name = null) where T : VisualElement =>
            SelfAndDescendants().OfType<T>().FirstOrDefault(e => name == null || e.name == name);

        private IEnumerable<VisualElement> SelfAndDescendants() =>
            new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));

        public override FocusController focusController
        {
            get
            {
                var root = this;
                while (root.parent != null) root = root.parent;
                return root.isDocumentRoot ? FocusController.current : null;
            }
        }

        public override void Focus()
        {
            var controller = focusController;
            if (controller == null || !enabledInHierarchy || controller.focusedElement == this) return;
            controller.focusedElement = this;
            SendEvent(new FocusEvent());
        }

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback) where TEventType : EventBase =>
            callbacks.Add(e => { if (e is TEventType typed) callback(typed); });

        public void SendEvent(EventBase e)
        {
            if (!enabledInHierarchy && (e is MouseOverEvent || e is NavigationSubmitEvent)) return;
            e.target ??= this;
            // Only this element's own callbacks run; in Unity the event also passes through the
            // parents, trickling down and bubbling up.
            foreach (var callback in callbacks.ToList()) callback(e);
            ExecuteDefaultAction(e);
        }

        protected virtual void ExecuteDefaultAction(EventBase evt) { }
    }

    public class TextElement : VisualElement
    {
        public string text { get; set; } = "";
    }

    public class Label : TextElement { }

    public class Button : TextElement
    {
        public event Action clicked;

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            // Only a navigation submit fires clicked here; in Unity a pointer click on the button
            // fires it too.
            if (evt is NavigationSubmitEvent) clicked?.Invoke();
        }
    }

    public class Slider : VisualElement
    {
        private float _value;

        public float lowValue { get; set; }
        public float highValue { get; set; } = 10f;

        /// <summary>Clamped to the range; a change sends ChangeEvent&lt;float&gt;.</summary>
        public float value
        {
            get => _value;
            set
            {
                float clamped = Mathf.Clamp(value, Math.Min(lowValue, highValue), Math.Max(lowValue, highValue));
                if (clamped == _value) return;
                float previous = _value;
                _value = clamped;
                SendEvent(new ChangeEvent<float> { previousValue = previous, newValue = clamped });
            }
        }
    }

    /// <summary>A .uxml file; its path is taken from the program's folder.</summary>
    public class VisualTreeAsset : Object
    {
        private readonly string path;

        public VisualTreeAsset(string path)
        {
            this.path = path;
            name = Path.GetFileNameWithoutExtension(path);
        }

        public void CloneTree(VisualElement target)
        {
            var document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, path));
            foreach (var element in document.Root.Elements()) target.Add(Make(element));
        }

        private static VisualElement Make(XElement xml)
        {
            // Only three tags get their own types; any other, Unity's other controls included,
            // becomes a plain VisualElement, and style and class attributes are dropped.
            VisualElement element = xml.Name.LocalName switch
            {
                "Button" => new Button(),
                "Label" => new Label(),
                "Slider" => new Slider { lowValue = Number(xml, "low-value", 0f), highValue = Number(xml, "high-value", 10f) },
                _ => new VisualElement(),
            };
            element.name = (string)xml.Attribute("name");
            if (element is TextElement text) text.text = (string)xml.Attribute("text") ?? "";
            foreach (var child in xml.Elements()) element.Add(Make(child));
            return element;
        }

        private static float Number(XElement xml, string attribute, float fallback) =>
            xml.Attribute(attribute) is XAttribute a ? float.Parse(a.Value, CultureInfo.InvariantCulture) : fallback;
    }

    public class UIDocument : MonoBehaviour
    {
        private VisualElement root;

        public VisualTreeAsset visualTreeAsset;
        public float sortingOrder;

        public VisualElement rootVisualElement
        {
            get
            {
                if (root != null) return root;
                root = new VisualElement { name = name, isDocumentRoot = true };
                visualTreeAsset?.CloneTree(root);
                return root;
            }
        }
    }
}

namespace UnityEngine.UIElements.Experimental
{
    // Declared so that scripts importing the namespace compile; a namespace without a type is not seen.
    internal static class Declared { }
}
