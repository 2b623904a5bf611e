// Stand-in for the Silverlight 2 browser plug-in, headless: it creates the application, feeds it frames,
// mouse and keys at plug-in coordinates, and tells in text what is on screen. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SilverlightHost
{
    public sealed class Plugin
    {
        private readonly Dispatcher dispatcher = new Dispatcher();
        private Point mouse = new Point(double.NaN, double.NaN);
        private UIElement focused;

        // Starts the application as the plug-in does: on this thread, which becomes the plug-in's thread.
        public Plugin(Func<Application> createApplication)
        {
            Deployment.Start(dispatcher);
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
            Application = createApplication();
            Dispatcher.Run(Application.OnStartup);
        }

        public Application Application { get; }

        private UIElement Root => Application.RootVisual;

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                dispatcher.RunFrame();
        }

        public void MouseMove(double x, double y)
        {
            mouse = new Point(x, y);
            var args = new MouseEventArgs(mouse);
            Bubble(HitTest(), e => e.OnMouseMove(args));
        }

        public void MouseDown(double x, double y)
        {
            MoveTo(x, y);
            UIElement hit = HitTest();
            if (hit is TextBox)
                focused = hit;
            var args = new MouseButtonEventArgs(mouse);
            Bubble(hit, e => e.OnMouseLeftButtonDown(args));
        }

        public void MouseUp(double x, double y)
        {
            MoveTo(x, y);
            var args = new MouseButtonEventArgs(mouse);
            Bubble(HitTest(), e => e.OnMouseLeftButtonUp(args));
        }

        // Backspace takes the last character off the focused text box.
        public void KeyDown(Key key)
        {
            if (key == Key.Back && KeyTarget is TextBox box && box.Text.Length > 0)
                box.Text = box.Text.Substring(0, box.Text.Length - 1);
            var args = new KeyEventArgs(key);
            Bubble(KeyTarget, e => e.OnKeyDown(args));
        }

        public void KeyUp(Key key)
        {
            var args = new KeyEventArgs(key);
            Bubble(KeyTarget, e => e.OnKeyUp(args));
        }

        // Typed text goes into the focused text box.
        public void Type(string text)
        {
            if (KeyTarget is TextBox box)
                box.Text += text;
        }

        // The hosting page goes away.
        public void Close()
        {
            Dispatcher.Run(Application.OnExit);
        }

        // What is visible, one element a line: type, x:Name, position, size, opacity, and text or image file.
        public string Screen()
        {
            var text = new StringBuilder();
            foreach (string line in Describe(Root, 1, 0))
                text.AppendLine(line);
            return text.ToString();
        }

        private void MoveTo(double x, double y)
        {
            if (mouse.X != x || mouse.Y != y)
                MouseMove(x, y);
        }

        // The focused element while it is still shown, else the root.
        private UIElement KeyTarget
        {
            get
            {
                for (UIElement e = focused; e != null && e.Visibility == Visibility.Visible; e = e.Parent)
                {
                    if (e == Root)
                        return focused;
                }
                return Root;
            }
        }

        private static void Bubble(UIElement from, Action<UIElement> raise)
        {
            Dispatcher.Run(() =>
            {
                // Every ancestor gets the event in turn; the args carry no Handled flag to stop
                // it, unlike Silverlight's key and mouse-button events, which stop bubbling once
                // Handled is set.
                for (UIElement e = from; e != null; e = e.Parent)
                    raise(e);
            });
        }

        // The topmost element that has a Width and Height, holds the mouse and is not collapsed.
        private UIElement HitTest()
        {
            UIElement hit = null;
            Visit(Root, e =>
            {
                // Each element is hit as a Width by Height box at its Origin; RenderTransform
                // plays no part, unlike Silverlight, which hit-tests what is drawn with its
                // transforms.
                if (e is FrameworkElement fe && !double.IsNaN(fe.Width) && !double.IsNaN(fe.Height))
                {
                    Point origin = e.Origin;
                    if (mouse.X >= origin.X && mouse.X < origin.X + fe.Width && mouse.Y >= origin.Y && mouse.Y < origin.Y + fe.Height)
                        hit = e;
                }
            });
            return hit;
        }

        private static void Visit(UIElement e, Action<UIElement> action)
        {
            if (e == null || e.Visibility == Visibility.Collapsed)
                return;
            action(e);
            foreach (UIElement child in e.VisualChildren)
                Visit(child, action);
        }

        private static List<string> Describe(UIElement e, double opacity, int depth)
        {
            var lines = new List<string>();
            if (e == null || e.Visibility == Visibility.Collapsed)
                return lines;
            opacity *= Math.Clamp(e.Opacity, 0, 1);
            if (Math.Round(opacity, 2) <= 0)
                return lines;

            bool control = e is UserControl;
            foreach (UIElement child in e.VisualChildren)
                lines.AddRange(Describe(child, opacity, control ? depth + 1 : depth));

            string content = Content(e);
            if (content != null || (control && lines.Count > 0))
            {
                var fe = (FrameworkElement)e;
                Point origin = e.Origin;
                var line = new StringBuilder(new string(' ', 2 * depth)).Append(e.GetType().Name);
                if (fe.Name != null)
                    line.Append(' ').Append(fe.Name);
                line.Append(" at ").Append(Number(origin.X)).Append(',').Append(Number(origin.Y));
                if (!double.IsNaN(fe.Width) && !double.IsNaN(fe.Height))
                    line.Append(' ').Append(Number(fe.Width)).Append('x').Append(Number(fe.Height));
                if (opacity < 1)
                    line.Append(" opacity ").Append(Number(opacity));
                if (content != null)
                    line.Append(": ").Append(content);
                lines.Insert(0, line.ToString());
            }
            return lines;
        }

        private static string Content(UIElement e)
        {
            switch (e)
            {
                case Image image when image.Source is BitmapImage bitmap:
                    string file = bitmap.UriSource.OriginalString;
                    return File.Exists(Path.Combine(AppContext.BaseDirectory, file)) ? file : file + " (missing)";
                case TextBlock block when !string.IsNullOrEmpty(block.Text):
                    return "\"" + block.Text + "\"";
                case TextBox box:
                    return "\"" + box.Text + "\"";
                default:
                    return null;
            }
        }

        private static string Number(double value)
        {
            return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
        }
    }
}
