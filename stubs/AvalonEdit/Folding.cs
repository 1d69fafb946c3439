// Stand-in for AvalonEdit's folding types: a strategy computes the foldings of a document and the
// manager holds them.
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Folding
{
    public class NewFolding
    {
        public NewFolding(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
    }

    public class FoldingManager
    {
        public FoldingManager()
        {
            Foldings = new List<NewFolding>();
        }

        public List<NewFolding> Foldings { get; private set; }

        public static FoldingManager Install(TextEditor editor)
        {
            // Ignores the editor; AvalonEdit's Install attaches the manager to it.
            return new FoldingManager();
        }

        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            // Ignores firstErrorOffset; AvalonEdit keeps foldings past it.
            Foldings = newFoldings.ToList();
        }
    }

    public abstract class AbstractFoldingStrategy
    {
        public abstract IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset);

        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            int firstErrorOffset;
            var foldings = CreateNewFoldings(document, out firstErrorOffset);
            manager.UpdateFoldings(foldings, firstErrorOffset);
        }
    }
}
