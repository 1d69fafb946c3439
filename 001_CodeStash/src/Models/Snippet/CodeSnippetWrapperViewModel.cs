using CodeStash.Common.DataAccess.EntityFramework;

namespace CodeStash.Models.Snippet
{
    public class CodeSnippetWrapperViewModel
    {
        /// <summary>
        /// isMine: the signed-in user owns the snippet, so may edit and delete it.
        /// </summary>
        public CodeSnippetWrapperViewModel(bool isMine, CodeSnippet codeSnippet)
        {
            IsMine = isMine;
            CodeSnippet = codeSnippet;
        }

        public bool IsMine { get; private set; }
        public CodeSnippet CodeSnippet { get; private set; }
    }
}
