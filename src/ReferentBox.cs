/*
 * Shows one complex's referent text for editing together with its picture, in a single modal
 * window reused for every complex. Show creates the window on first use, centred on the main form,
 * then loads the complex through SetComplex. Text edits stay pending until F2 hands them to
 * Mediator as a command. A picture chosen by double-clicking is written into the complex at once.
 * Escape, or closing the window with edits pending, asks for confirmation first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace Ixvetra
{
    public class ReferentBox : Form
    {
        TextBox referentTextBox;
        PictureBox pictureBox;
        OrgComplex complex;
        OpenFileDialog openPictureForm;
        bool hasChanges;
        /// <summary>
        /// The single shared instance. It is created once, so its starting position is set only at
        /// that first creation.
        /// </summary>
        static ReferentBox box;

        private ReferentBox()
        {
            this.Size = new Size(600, 500);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.StartPosition = FormStartPosition.Manual;
            this.Font = new Font(FontFamily.GenericMonospace, 12);
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // KeyPreview lets F2 and Escape reach OnKeyDown even while the text box has focus.
            this.KeyPreview = true;

            this.referentTextBox = new TextBox();
            this.referentTextBox.Location = new Point(0, 0);
            // The text box takes the top 350 pixels and the picture box the rest. On resize the
            // text box stretches, while the picture box keeps its height and stays at the bottom.
            this.referentTextBox.Size = new Size(this.ClientSize.Width, 350);
            this.referentTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.referentTextBox.Multiline = true;
            this.referentTextBox.ScrollBars = ScrollBars.Both;
            this.referentTextBox.WordWrap = false;
            this.referentTextBox.TextChanged += new EventHandler(referentTextBox_TextChanged);
            this.Controls.Add(this.referentTextBox);

            this.pictureBox = new PictureBox();
            this.pictureBox.Location = new Point(0, 350);
            this.pictureBox.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - 350);
            this.pictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox.BorderStyle = BorderStyle.Fixed3D;
            this.pictureBox.DoubleClick += new EventHandler(pictureBox_DoubleClick);
            this.Controls.Add(this.pictureBox);
        }

        void UpdatePicture()
        {
            // The stream is left open because GDI+ needs it for as long as the image is in use.
            // The image it replaces is disposed.
            Image picture = this.pictureBox.Image;
            // Image.FromStream throws ArgumentException for bytes that are not a picture. The
            // assignment is then skipped, so the old image stays shown and is not disposed.
            this.pictureBox.Image = this.complex.Picture == null ? null :
                Image.FromStream(new MemoryStream(this.complex.Picture));
            if (picture != null)
                picture.Dispose();
        }

        void pictureBox_DoubleClick(object sender, EventArgs e)
        {
            if (this.openPictureForm == null)
            {
                this.openPictureForm = new OpenFileDialog();
                this.openPictureForm.Filter = "All files (*.*)|*.*|Picture files (*.jpg;*.jpeg;*.bmp;*.gif;*.png)|*.jpg;*.jpeg;*.bmp;*.gif;*.png";
                // Filter indexes start at 1, so 2 preselects the picture filter.
                this.openPictureForm.FilterIndex = 2;
            }
            if (this.openPictureForm.ShowDialog(this) == DialogResult.OK)
            {
                // The picture goes straight into the complex. It does not set hasChanges and does
                // not wait for F2. A file that is no picture gives the old picture back.
                byte[] picture = this.complex.Picture;
                this.complex.Picture = File.ReadAllBytes(this.openPictureForm.FileName);
                try
                {
                    this.UpdatePicture();
                }
                catch (ArgumentException ex)
                {
                    this.complex.Picture = picture;
                    Mediator.Error(ex);
                }
            }
        }

        private void SetComplex(OrgComplex complex)
        {
            this.complex = complex;
            // Setting Text raises TextChanged, which marks the box as changed, so hasChanges must
            // be cleared last; clearing it earlier would open every complex as already modified.
            this.referentTextBox.Text = complex.Referent;
            this.referentTextBox.SelectionLength = 0;
            this.referentTextBox.SelectionStart = 0;
            this.Text = complex.Name;
            this.UpdatePicture();
            this.hasChanges = false;
        }

        private void referentTextBox_TextChanged(object sender, EventArgs e)
        {
            // The title marker is added once per round of editing; Save and SetComplex clear it.
            if (!this.hasChanges)
            {
                this.Text = this.complex.Name + " * (F2 Save)";
                this.hasChanges = true;
            }
        }

        private void Save()
        {
            if (hasChanges)
            {
                // The new referent text is passed with a null name and a null picture, and the
                // command goes through Mediator instead of changing the complex directly.
                Mediator.Do(new ModifyComplexCommand(this.complex, null, this.referentTextBox.Text, null));
                this.Text = this.complex.Name;
                this.hasChanges = false;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.hasChanges && !Mediator.Confirm("Close without saving?"))
                e.Cancel = true;
            base.OnClosing(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.F2: this.Save(); break;
                case Keys.Escape: this.Close(); break;
                default:
                    base.OnKeyDown(e);
                    return;
            }
            // Only F2 and Escape are consumed, so the text box never receives them; every other
            // key goes on as usual.
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        public static void Show(OrgComplex complex)
        {
            if (ReferentBox.box == null)
            {
                ReferentBox.box = new ReferentBox();
                ReferentBox.box.Location = new Point(
                    Mediator.MainForm.Left + (Mediator.MainForm.Width - ReferentBox.box.Width) / 2,
                    Mediator.MainForm.Top + (Mediator.MainForm.Height - ReferentBox.box.Height) / 2);
            }
            box.SetComplex(complex);
            // ShowDialog blocks until the window closes. Closing a modal form hides it rather than
            // disposing it, so the same form can be shown again next time.
            box.ShowDialog(Mediator.MainForm);
        }
    }
}
