/*
 * Registers the options page and supplies its content. The Window getter builds a new
 * CodeStashSettingsView at the origin on every read, so each access reloads the stored credentials
 * through that view's constructor.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.CodeStash_Addin.PropertyPage;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;

namespace Microsoft.CodeStash_Addin
{
    [Guid(GuidList.PropertyPageGuid)]
    public class CodeStashSettingsPropertyPage : DialogPage
    {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                CodeStashSettingsView view = new CodeStashSettingsView();
                view.Location = new Point(0, 0);
                return view;
            }
        }
    }
}
