/*
 * Builds a fixed-size dialog centred on screen, with a heading, a read-only scrolling box for the
 * error text and an OK button; SetErrorMessage fills the box after construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LSystemSpace
{
    /// <summary>
    /// Crash dialog: shows the error text of an unhandled exception with an OK button.
    /// </summary>
    public class ErrorMessage : Form
    {
        TextBox errorText;

        public ErrorMessage()
        {
            this.Text = "Error";
            this.ClientSize = new Size(560, 320);
            this.StartPosition = FormStartPosition.CenterScreen;

            System.Windows.Forms.Label heading = new System.Windows.Forms.Label();
            heading.Text = "An error has occurred and the game must close. The details below are saved in ErrorLog.txt.";
            heading.SetBounds(10, 10, 540, 36);

            errorText = new TextBox();
            errorText.Multiline = true;
            errorText.ReadOnly = true;
            errorText.ScrollBars = ScrollBars.Both;
            // Bounds are fixed pixels inside the 560 by 320 client area: the box spans 10 to 550
            // across and 50 to 270 down, leaving room below for the button at 280.
            errorText.SetBounds(10, 50, 540, 220);

            System.Windows.Forms.Button ok = new System.Windows.Forms.Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(470, 280, 80, 28);

            // Enter presses OK, and its DialogResult closes the form when it is shown modally.
            this.AcceptButton = ok;
            this.Controls.Add(heading);
            this.Controls.Add(errorText);
            this.Controls.Add(ok);
        }

        public void SetErrorMessage(string message)
        {
            // A multiline TextBox breaks lines only at CR LF, so bare line feeds are turned into
            // Environment.NewLine.
            errorText.Text = message.Replace("\n", Environment.NewLine);
        }
    }
}
