// Stand-in for the Silverlight 2 runtime's bridge to the hosting page (System.Windows.Browser): the page's
// script is not run; what the application hands it is written to standard error.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        internal HtmlWindow()
        {
        }

        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
