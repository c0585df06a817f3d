/*
 * Builds a fixed-size crash dialog and shows it modally from its own constructor. The dialog shows
 * the text of the exception and each inner exception, an email box and a restart check box.
 * Construction returns only after the dialog closes, so the caller then reads DialogResult, Email
 * and Restart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FogBugz
{
    /// <summary>
    /// The crash dialog: shown modally by its constructor, then DialogResult, Email and Restart
    /// tell what the user chose.
    /// </summary>
    public class CrashReport : Form
    {
        /// <summary>
        /// Created with the form so that Email and Restart can read the user's input after
        /// ShowDialog has returned.
        /// </summary>
        private TextBox email = new TextBox();
        private CheckBox restart = new CheckBox();

        public string Email
        {
            get { return email.Text; }
        }

        public bool Restart
        {
            get { return restart.Checked; }
        }

        public CrashReport(Exception ex)
        {
            Text = "MaxTo has crashed";
            ClientSize = new Size(500, 340);
            TextBox details = new TextBox();
            details.Multiline = true;
            details.ReadOnly = true;
            details.ScrollBars = ScrollBars.Both;
            details.Text = ExceptionTraverser.StringFromException(ex);
            details.SetBounds(10, 10, 480, 220);
            Label emailLabel = new Label();
            emailLabel.Text = "Email:";
            emailLabel.SetBounds(10, 243, 60, 20);
            email.SetBounds(70, 240, 420, 20);
            restart.Text = "Restart MaxTo";
            restart.SetBounds(10, 270, 200, 24);
            Button send = new Button();
            send.Text = "Send";
            // Either button closes the modal dialog with its DialogResult. AcceptButton and
            // CancelButton below map Enter and Escape to the same results.
            send.DialogResult = DialogResult.OK;
            send.SetBounds(300, 305, 90, 26);
            Button dontSend = new Button();
            dontSend.Text = "Don't send";
            dontSend.DialogResult = DialogResult.Cancel;
            dontSend.SetBounds(400, 305, 90, 26);
            Controls.AddRange(new Control[] { details, emailLabel, email, restart, send, dontSend });
            AcceptButton = send;
            CancelButton = dontSend;
            // Blocks inside the constructor until a button closes the form.
            ShowDialog();
        }
    }
}
