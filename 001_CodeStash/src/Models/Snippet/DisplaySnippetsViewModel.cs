/*
 * What a snippet list page needs: the snippets, each wrapped with its ownership flag, the display
 * mode, a truncation flag, and the highlighting CSS class.
 */
using System.Collections.Generic;

namespace CodeStash.Models.Snippet
{
    public class DisplaySnippetsViewModel
    {
        /// <summary>
        /// truncated: there were more snippets than the page shows.
        /// </summary>
        public DisplaySnippetsViewModel(List<CodeSnippetWrapperViewModel> codeSnippetWrappers, DisplayMode displayMode, bool truncated, string highlightingCSS)
        {
            CodeSnippetWrappers = codeSnippetWrappers;
            DisplayMode = displayMode;
            Truncated = truncated;
            // The CSS class applied to the code blocks on the page.
            HighlightingCSS = highlightingCSS;
        }

        public List<CodeSnippetWrapperViewModel> CodeSnippetWrappers { get; private set; }
        public DisplayMode DisplayMode { get; private set; }
        public bool Truncated { get; private set; }
        public string HighlightingCSS { get; private set; }
    }
}
