// Stand-in for AvalonEdit's document types: the text of the editor.
namespace ICSharpCode.AvalonEdit.Document
{
    public interface ITextSource
    {
        int TextLength { get; }
        char GetCharAt(int offset);
    }

    public class TextDocument : ITextSource
    {
        public TextDocument(string text)
        {
            // A null text gives an empty document here; AvalonEdit's constructor throws.
            Text = text ?? string.Empty;
        }

        public string Text { get; set; }

        public int TextLength
        {
            get { return Text.Length; }
        }

        public char GetCharAt(int offset)
        {
            return Text[offset];
        }
    }
}
