/*
 * Builds a fixed-size dialog entirely in code: labels for the product name, the version and the
 * entry assembly's description, stacked at fixed pixel bounds, and one OK button. That button is
 * both accept and cancel button, so Enter, Escape and a click all close the form.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Common.Forms
{
    /// <summary>
    /// The about window: the program's product name, version and description, taken from its own
    /// assembly, and an OK button that closes it.
    /// </summary>
    public class About : Form
    {
        public About(FormStartPosition StartPosition)
        {
            // GetEntryAssembly reads the assembly that started the process, so the description
            // shown is the program's rather than this library's.
            object[] attrs = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);

            Label lblProduct = new Label();
            lblProduct.Text = Application.ProductName;
            lblProduct.Font = new Font(Font, FontStyle.Bold);
            lblProduct.SetBounds(12, 12, 300, 20);

            Label lblVersion = new Label();
            lblVersion.Text = "Version " + Application.ProductVersion;
            lblVersion.SetBounds(12, 36, 300, 20);

            Label lblDescription = new Label();
            // With no description attribute the array is empty, and the label stays blank instead
            // of failing on attrs[0].
            lblDescription.Text = attrs.Length > 0 ? ((AssemblyDescriptionAttribute)attrs[0]).Description : "";
            lblDescription.SetBounds(12, 60, 300, 40);

            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.SetBounds(237, 106, 75, 25);
            btnOK.Click += new EventHandler(btnOK_Click);

            Text = "About " + Application.ProductName;
            // The prefix is needed because the parameter shadows the form's own StartPosition
            // property.
            this.StartPosition = StartPosition;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(324, 143);
            Controls.AddRange(new Control[] { lblProduct, lblVersion, lblDescription, btnOK });
            AcceptButton = btnOK;
            CancelButton = btnOK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
