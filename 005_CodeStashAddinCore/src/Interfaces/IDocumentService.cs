/*
 * Contract for reading selected text, inserting text, and handing in a host object through SetDTE.
 */
using System.ComponentModel.Composition;

namespace CodeStash.Addin.Core.Interfaces
{
    public interface IDocumentService
    {
        bool TextSelected { get; }
        string SelectedText { get; }
        void InsertText(string textToInsert);
        void SetDTE<T>(T provider);
    }
}
