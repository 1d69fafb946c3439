/*
 * Contract for supplying a status bar object and for setting or clearing its text.
 */
using System.ComponentModel.Composition;

namespace CodeStash.Addin.Core.Interfaces
{
    public interface IStatusBarService
    {
        void SetStatusBar<T>(T statusBar);
        void SetText(string text);
        void Clear();
    }
}
