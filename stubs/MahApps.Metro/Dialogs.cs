// Stand-in for MahApps.Metro's dialogs: a dialog's content is shown in a small window over the
// MetroWindow until it is hidden again.
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public class BaseMetroDialog : ContentControl
    {
        internal Window Host;
    }

    public class CustomDialog : BaseMetroDialog
    {
    }

    public static class DialogManager
    {
        /// <summary>
        /// Unlike MahApps, which lays the dialog over the MetroWindow's own content, this stub
        /// opens it in a separate owned tool window, and the task it returns is already complete.
        /// </summary>
        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog)
        {
            if (dialog.Host == null)
            {
                dialog.Host = new Window
                {
                    Owner = window,
                    Content = dialog,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    WindowStyle = WindowStyle.ToolWindow,
                    ShowInTaskbar = false,
                    Title = window.Title
                };
                dialog.Host.Closed += (s, e) => { ((Window)s).Content = null; if (dialog.Host == s) dialog.Host = null; };
                dialog.Host.Show();
            }
            return Task.FromResult(0);
        }

        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog)
        {
            dialog.Host?.Close();
            return Task.FromResult(0);
        }

        /// <summary>Shows the title and message with an OK button; the task ends when it is pressed.</summary>
        public static Task ShowMessageAsync(this MetroWindow window, string title, string message)
        {
            var done = new TaskCompletionSource<bool>();
            var dialog = new CustomDialog();
            var ok = new Button { Content = "OK", MinWidth = 80, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new StackPanel { Margin = new Thickness(15), MaxWidth = 600 };
            panel.Children.Add(new TextBlock { Text = title, FontSize = 18, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 10, 0, 0) });
            panel.Children.Add(ok);
            dialog.Content = panel;
            ok.Click += (s, e) => window.HideMetroDialogAsync(dialog);
            ShowMetroDialogAsync(window, dialog);
            dialog.Host.Closed += (s, e) => done.TrySetResult(true);
            return done.Task;
        }
    }
}
