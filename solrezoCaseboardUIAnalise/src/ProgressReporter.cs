/*
 * Relays integer progress to a UCProgressBar on the UI thread, advancing one step per report.
 */
using System;
using System.Windows;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    class ProgressReporter : IProgress<int>
    {
        string Label { get; set; }
        int Total { get; set; }
        public UCProgressBar ProgressBar { get; set; }
        public ProgressReporter(UCProgressBar ucProgressBar, string label, int total)
        {
            ProgressBar = ucProgressBar;
            Label = label;
            Total = total;
        }

        public void Report(int value)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Label is a format string where {0} gets value and {1} gets Total, so "{0} de
                // {1}" with 3 and 10 gives "3 de 10".
                ProgressBar.SetLabel(string.Format(Label, value.ToString(), Total));             
                ProgressBar.Next();
            });
        }
    }
}
