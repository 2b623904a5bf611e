// Stand-in for the Silverlight 2 runtime: the game's files import these namespaces without using a type of
// them; one type each lets their using directives compile as they are.
namespace System.Windows.Ink
{
    public sealed class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    public sealed class Storyboard
    {
    }
}

namespace System.Windows.Documents
{
    public sealed class Run
    {
    }
}

namespace System.Windows.Resources
{
    public sealed class StreamResourceInfo
    {
    }
}
