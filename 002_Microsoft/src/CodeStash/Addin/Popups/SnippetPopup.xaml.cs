using System.Windows;
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Addin.Helpers;
using CodeStash.Addin.MEF;
using CodeStash.Common.DTOS;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace CodeStash.Addin.Popups
{
    /// <summary>
    /// Shows a found snippet (its JSONCodeSnippet is the DataContext) with its braces folded, and
    /// inserts its code into the document being edited.
    /// </summary>
    public partial class SnippetPopup
    {
        private readonly FoldingManager foldingManager;

        public SnippetPopup()
        {
            InitializeComponent();
            foldingManager = FoldingManager.Install(editor);
            DataContextChanged += (sender, e) => ShowSnippet(e.NewValue as JSONCodeSnippet);
        }

        private void ShowSnippet(JSONCodeSnippet snippet)
        {
            editor.Document = new TextDocument(snippet != null ? snippet.ActualCode : string.Empty);
            new BraceFoldingStrategy().UpdateFoldings(foldingManager, editor.Document);
        }

        private void Insert_Click(object sender, RoutedEventArgs e)
        {
            MEFPartsResolver.Instance.Resolve<IDocumentService>().InsertText(editor.Document.Text);
            Close();
        }
    }
}
