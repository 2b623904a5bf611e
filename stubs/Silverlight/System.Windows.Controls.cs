// Stand-in for the Silverlight 2 runtime (System.Windows.Controls): see System.Windows.cs.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public abstract class Control : FrameworkElement
    {
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value != null)
                    value.Parent = this;
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { if (content != null) yield return content; }
        }
    }

    public sealed class UIElementCollection : IEnumerable<UIElement>
    {
        private readonly List<UIElement> items = new List<UIElement>();
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        public void Add(UIElement element)
        {
            // An element that already has a parent is added without a check, and its old
            // collection keeps it, unlike Silverlight, which throws.
            items.Add(element);
            element.Parent = owner;
        }

        public bool Remove(UIElement element)
        {
            if (!items.Remove(element))
                return false;
            element.Parent = null;
            return true;
        }

        public IEnumerator<UIElement> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Panel : FrameworkElement
    {
        protected Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> VisualChildren => Children;
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(0.0);
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }
}
