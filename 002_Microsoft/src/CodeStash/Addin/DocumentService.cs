using System;
using System.ComponentModel.Composition;
using CodeStash.Addin.Core.Interfaces;
using EnvDTE;
using EnvDTE80;
using CodeStash.Addin.Resources;

namespace CodeStash.Addin
{
  /// <summary>
  /// Shared, so every resolve returns the one instance that receives the DTE through SetDTE.
  /// </summary>
  [Export(typeof(IDocumentService))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class DocumentService : IDocumentService
  {
    private EnvDTE.DTE provider;
    public DocumentService()
    {
    }

    public void SetDTE<T>(T provider)
    {
        // Any T that is not an EnvDTE.DTE leaves the provider null. No selection is then reported,
        // and InsertText does nothing.
        this.provider = (object)provider as EnvDTE.DTE;
    } 

    public bool TextSelected
    {
      // A selection holding only whitespace counts as no selection.
      get { return !String.IsNullOrWhiteSpace(SelectedText); }
    }
    public string SelectedText
    {
      get
      {
        var ts = GetSelectedText();
        // No DTE or no active document reads as an empty selection.
        if (ts == null) return string.Empty;
        return ts.Text;
      }
    }

    public void InsertText(string textToInsert)
    {
      if ((provider == null) || (provider.ActiveDocument == null)) return;

      // An undo context that is already open is closed first, so this insertion undoes as its own
      // single step.
      var undoContext = provider.UndoContext;
      if (undoContext.IsOpen)
        undoContext.Close();

      undoContext.Open(Messages.UndoContext, false);

      try
      {
        // Get a reference to the current text selection in the editor.
        var selection = (TextSelection)provider.ActiveDocument.Selection;

        // Create edit points to mark the beginning and end of the text to be replaced.
        var startPoint = selection.TopPoint.CreateEditPoint();
        var endPoint = selection.BottomPoint.CreateEditPoint();
        // Check whether or not anything is actually selected.
        if (selection.Text.Length == 0)
        {
          // If not, insert text at the edit point.
          endPoint.Insert(textToInsert);
        }
        else
        {
          // Otherwise, replace the selected text.
          endPoint.ReplaceText(startPoint, textToInsert, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
        }

        // Reformat the inserted text to match the existing document formatting.
        startPoint.SmartFormat(endPoint);
      }
      finally
      {
        // Finally, close the undo context.
        undoContext.Close();
      }

    }

    private TextSelection GetSelectedText()
    {
      if ((provider == null) || (provider.ActiveDocument == null)) return null;
       return (TextSelection)provider.ActiveDocument.Selection;

    }
  }
}
