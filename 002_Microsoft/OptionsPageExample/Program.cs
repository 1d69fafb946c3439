using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using CodeStash.Addin;

namespace OptionsPageExample
{
    /// <summary>
    /// Does Visual Studio's part for the add-in's options page (Tools > Options > CodeStash >
    /// Settings): asks the page for its window and shows it in a Form.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // DialogPage's constructor joins Visual Studio's UI thread, which only Visual Studio
            // has, so the page is made without it; its Window is what Visual Studio shows.
            var page = FormatterServices.GetUninitializedObject(typeof(CodeStashSettingsPropertyPage));
            var window = (Control)typeof(CodeStashSettingsPropertyPage)
                .GetProperty("Window", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page, null);

            var form = new Form { Text = "Options - CodeStash - Settings", ClientSize = new Size(480, 200) };
            form.Controls.Add(window);
            Application.Run(form);
        }
    }
}
