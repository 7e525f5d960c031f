// Stand-in for the Windows host's Windows.UI.Xaml.Controls.TextBlock, compiled into the tests only:
// Synchronize writes its progress to Text.
namespace Windows.UI.Xaml.Controls
{
    public class TextBlock
    {
        public string Text { get; set; }
    }
}
