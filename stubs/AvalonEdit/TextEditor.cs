// Stand-in for AvalonEdit's TextEditor: a read-only text box that shows its document's text.
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        private TextDocument document;

        public TextEditor()
        {
            // Read-only here; AvalonEdit's TextEditor is editable by default.
            IsReadOnly = true;
            FontFamily = new FontFamily("Consolas");
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public TextDocument Document
        {
            get { return document; }
            set
            {
                document = value;
                Text = value != null ? value.Text : string.Empty;
            }
        }
    }
}
