// Stand-in for TheNextFlow's Android Native Popups plugin (TheNextFlow.UnityPlugins): toasts are
// printed, and dialogs are answered by typing a button's label on standard input.
using System;

namespace TheNextFlow.UnityPlugins
{
    public static class AndroidNativePopups
    {
        public enum ToastDuration
        {
            SHORT,
            LONG
        }

        public static void OpenToast(string message, ToastDuration duration)
        {
            Console.WriteLine("[toast] " + message);
        }

        /// <summary>
        /// Two-button dialog. The next input line is the tapped button's label (any case); its
        /// callback runs. End of input or an unknown label dismisses the dialog with no callback.
        /// </summary>
        public static void OpenAlertDialog(string title, string message, string cancelLabel, string okLabel, Action onCancel, Action onOk)
        {
            Console.WriteLine("[dialog] " + title + ": " + message + " [" + cancelLabel + "/" + okLabel + "]");

            string answer = ReadAnswer();
            if (answer == null)
            {
                return;
            }

            if (answer.Equals(okLabel.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                if (onOk != null)
                {
                    onOk();
                }
            }
            else if (answer.Equals(cancelLabel.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                if (onCancel != null)
                {
                    onCancel();
                }
            }
        }

        /// <summary>
        /// One-button dialog, answered as the two-button one.
        /// </summary>
        public static void OpenAlertDialog(string title, string message, string okLabel, Action onOk)
        {
            Console.WriteLine("[dialog] " + title + ": " + message + " [" + okLabel + "]");

            string answer = ReadAnswer();
            if (answer != null && answer.Equals(okLabel.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                if (onOk != null)
                {
                    onOk();
                }
            }
        }

        /// <summary>
        /// The next input line, trimmed; null at end of input.
        /// </summary>
        private static string ReadAnswer()
        {
            string line = Console.In.ReadLine();
            return line == null ? null : line.Trim();
        }
    }
}
