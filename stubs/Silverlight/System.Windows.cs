// Stand-in for the Silverlight 2 runtime (System.Windows): headless, nothing is drawn. It keeps the element
// tree and the values that the game sets; Plugin.cs plays the browser plug-in around it.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class DependencyProperty
    {
        internal DependencyProperty(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        internal object DefaultValue { get; }
    }

    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            return values.TryGetValue(dp, out object value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // Any value is stored as given, with no type check and no change notification, unlike
            // Silverlight, which rejects a value of the wrong type.
            values[dp] = value;
        }
    }

    public abstract class UIElement : DependencyObject
    {
        public double Opacity { get; set; } = 1;
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }

        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        internal UIElement Parent { get; set; }

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { yield break; }
        }

        // Plug-in coordinates of the element's top left corner: its own and its ancestors' Canvas.Left and Canvas.Top.
        internal Point Origin
        {
            get
            {
                Point origin = new Point();
                // Only Canvas.Left and Canvas.Top up the Parent chain count, so GetPosition and
                // the plug-in's hit test ignore RenderTransform, which Silverlight takes into
                // account.
                for (UIElement e = this; e != null; e = e.Parent)
                {
                    origin.X += (double)e.GetValue(Canvas.LeftProperty);
                    origin.Y += (double)e.GetValue(Canvas.TopProperty);
                }
                return origin;
            }
        }

        internal void OnMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);
        internal void OnMouseLeftButtonDown(MouseButtonEventArgs e) => MouseLeftButtonDown?.Invoke(this, e);
        internal void OnMouseLeftButtonUp(MouseButtonEventArgs e) => MouseLeftButtonUp?.Invoke(this, e);
        internal void OnKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
        internal void OnKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
    }

    public abstract class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public string Name { get; set; }

        // The x:Names of the XAML that this element was loaded from.
        internal Dictionary<string, object> NameScope { get; set; }

        public object FindName(string name)
        {
            return NameScope != null && NameScope.TryGetValue(name, out object found) ? found : null;
        }
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal void OnStartup() => Startup?.Invoke(this, new StartupEventArgs());

        internal void OnExit() => Exit?.Invoke(this, EventArgs.Empty);

        // Reports an exception that a handler let through; true where the application handled it.
        internal bool OnUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public sealed class Deployment
    {
        private Deployment(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }

        public static Deployment Current { get; private set; } = new Deployment(new Dispatcher());

        public Dispatcher Dispatcher { get; }

        internal static void Start(Dispatcher dispatcher) => Current = new Deployment(dispatcher);
    }
}
