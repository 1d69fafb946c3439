/*
 * Computes folding regions for an AvalonEdit document by pairing opening and closing brace
 * characters. The braces default to curly braces and can be changed.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace CodeStash.Addin.Helpers
{
    public class BraceFoldingStrategy : AbstractFoldingStrategy
    {
        public char OpeningBrace { get; set; }
        public char ClosingBrace { get; set; }

        public BraceFoldingStrategy()
        {
            this.OpeningBrace = '{';
            this.ClosingBrace = '}';
        }

        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            // Minus one reports that no parse error was found.
            firstErrorOffset = -1;
            return CreateNewFoldings((ITextSource)document);
        }

        public IEnumerable<NewFolding> CreateNewFoldings(ITextSource document)
        {
            List<NewFolding> list = new List<NewFolding>();
            Stack<int> stack = new Stack<int>();
            // Holds the offset where the current line starts, so a pair can be checked for
            // spanning lines.
            int num = 0;
            char openingBrace = this.OpeningBrace;
            char closingBrace = this.ClosingBrace;
            for (int i = 0; i < document.TextLength; i++)
            {
                char charAt = document.GetCharAt(i);
                if (charAt == openingBrace)
                {
                    stack.Push(i);
                }
                else if (charAt == closingBrace && stack.Count > 0)
                {
                    int e = stack.Pop();
                    // Only multi-line pairs fold. For "{ }" the open at 0 is not below a line
                    // start of 0, so nothing is added. For "{\n}" the newline sets the line start
                    // to 2, the close at 2 pops 0, and the folding is 0 to 3. Stray closing braces
                    // are ignored, and unclosed openings never fold.
                    if (e < num)
                    {
                        list.Add(new NewFolding(e, i + 1));
                    }
                }
                else if (charAt == '\n' || charAt == '\r')
                {
                    num = i + 1;
                }
            }
            // Inner blocks close first, so the list is sorted by start offset before it is
            // returned.
            list.Sort((NewFolding a, NewFolding b) => a.StartOffset.CompareTo(b.StartOffset));
            return list;
        }
    }
}
