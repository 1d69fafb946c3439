/*
 * Provides a Visual Studio options page that shows a CodeStashSettingsView; the package opens
 * Tools.Options with this same Guid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using CodeStash.Addin.PropertyPage;

namespace CodeStash.Addin
{
    [Guid("D6B8D576-8A4F-402A-8D20-B1FD98322EEC")]
    public class CodeStashSettingsPropertyPage : DialogPage
    {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A fresh view is built on every read of Window and is placed at the page's
                // top-left corner.
                return new CodeStashSettingsView() { Location = new Point(0, 0) };
            }
        }
    }
}
