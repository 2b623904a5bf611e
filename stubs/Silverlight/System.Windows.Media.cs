// Stand-in for the Silverlight 2 runtime (System.Windows.Media and .Imaging): see System.Windows.cs.
// Nothing is drawn: an image keeps the address of its file.
namespace System.Windows.Media
{
    public static class CompositionTarget
    {
        // Raised once a frame by the plug-in's clock.
        public static event EventHandler Rendering
        {
            add { Deployment.Current.Dispatcher.Rendering += value; }
            remove { Deployment.Current.Dispatcher.Rendering -= value; }
        }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public abstract class Transform : DependencyObject
    {
    }

    public sealed class RotateTransform : Transform
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}
