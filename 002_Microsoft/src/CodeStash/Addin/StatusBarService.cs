/*
 * A single shared MEF export of IStatusBarService that forwards set-text and clear requests to a
 * Visual Studio status bar. SetStatusBar must be called first to supply the IVsStatusbar, because
 * the field stays null until then. Both writes are skipped while the status bar reports itself
 * frozen.
 */
using System.ComponentModel.Composition;
using CodeStash.Addin.Core.Interfaces;
using Microsoft.VisualStudio.Shell.Interop;

namespace CodeStash.Addin
{
    [Export(typeof (IStatusBarService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StatusBarService : IStatusBarService
    {
        #region Private Variables
        private IVsStatusbar statusBar;

        #endregion

        #region IStatusBarService Members

        public void SetStatusBar<T>(T statusBar)
        {
            // If the argument is not an IVsStatusbar, the as cast yields null and the field stays
            // null.
            this.statusBar = (object) statusBar as IVsStatusbar;
        }

        public void SetText(string text)
        {
            if (!IsFrozen)
            {
                statusBar.SetText(text);
            }
        }

        public void Clear()
        {
            if (!IsFrozen)
            {
                statusBar.Clear();
            }
        }

        #endregion

        private bool IsFrozen
        {
            get
            {
                int frozen;
                statusBar.IsFrozen(out frozen);
                // The COM call reports its frozen state as an int, and any nonzero value means
                // frozen.
                return frozen != 0;
            }
        }
    }
}
