/*
 * A small modal window that shows a long task's progress: a status line over a progress bar.
 * SetProgress may be called from the worker thread that does the task.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LibLevelEditor.UI
{
    public class ProgressDialog : Form
    {
        readonly Label _status = new Label {Location = new Point(12, 12), Size = new Size(296, 20)};
        readonly ProgressBar _bar = new ProgressBar {Location = new Point(12, 36), Size = new Size(296, 23)};

        public ProgressDialog()
        {
            ClientSize = new Size(320, 72);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_status);
            Controls.Add(_bar);
            // The handle exists from here on, so a worker can marshal its calls before the
            // dialog is shown.
            CreateHandle();
        }

        /// <summary>Shows percent (0-100) and the status text; safe from any thread.</summary>
        public void SetProgress(int percent, string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetProgress(percent, status)));
                return;
            }
            _bar.Value = percent;
            _status.Text = status;
        }
    }
}
