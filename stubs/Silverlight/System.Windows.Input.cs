// Stand-in for the Silverlight 2 runtime (System.Windows.Input): see System.Windows.cs. The plug-in
// (Plugin.cs) raises these events.
namespace System.Windows.Input
{
    public enum Key
    {
        Back,
        Escape,
        Space
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : EventArgs
    {
        private readonly Point position;

        internal MouseEventArgs(Point position)
        {
            this.position = position;
        }

        // The mouse position relative to the element, or in plug-in coordinates for null.
        public Point GetPosition(UIElement relativeTo)
        {
            if (relativeTo == null)
                return position;
            Point origin = relativeTo.Origin;
            return new Point(position.X - origin.X, position.Y - origin.Y);
        }
    }

    public sealed class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position) : base(position)
        {
        }
    }

    public sealed class KeyEventArgs : EventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }
    }
}
