/*
 * Defines an attached ICommand property that, once set on a FrameworkElement, catches Hyperlink
 * clicks bubbling up from anything inside it and runs the command. Setting the property adds one
 * routed handler, and clearing it to null removes that handler.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;

namespace CodeStash.Addin.Behaviours
{
    public class DataGridAttachProps
    {
        //Used for Search - when you click on hyperlink for a Language this property is fired
        public static readonly DependencyProperty HyperlinkCommandProperty =
            DependencyProperty.RegisterAttached("HyperlinkCommand", typeof(ICommand), typeof(DataGridAttachProps), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnHyperlinkCommandChanged)));

        public static ICommand GetHyperlinkCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(HyperlinkCommandProperty);
        }

        public static void SetHyperlinkCommand(DependencyObject d, ICommand value)
        {
            d.SetValue(HyperlinkCommandProperty, value);
        }


        private static void OnHyperlinkCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)d;
            // When one command replaces another, the handler added earlier stays; HookClick reads
            // the current value at click time, so returning here avoids a second handler.
            if ((e.OldValue != null) && (e.NewValue != null)) return;
            if (e.OldValue != null)
            {
                element.RemoveHandler(Hyperlink.ClickEvent, new RoutedEventHandler(HookClick));
            }
            if (e.NewValue != null)
            {
                element.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(HookClick));
            }
        }
        // Executes the attached command when a hyperlink inside the element is clicked
        private static void HookClick(object sender, RoutedEventArgs e)
        {
            // Sender is the element that holds the handler, not the clicked hyperlink, so the
            // command is read from the element carrying the property.
            ICommand command = GetHyperlinkCommand((DependencyObject)sender);
            command.Execute(null);
        }

    }
}
