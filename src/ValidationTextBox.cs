/*
 * A text box that asks a caller-supplied handler on each change whether its text is valid, then
 * shows the answer through its colours.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ixvetra
{
    public delegate bool ValidateTextHandler(object sender, string text);

    public class ValidationTextBox : TextBox
    {
        private ValidateTextHandler validateText;
        private bool isValid;

        public ValidateTextHandler ValidateText
        {
            get { return this.validateText; }
            set
            {
                this.validateText = value;
                // Assigning a handler checks the current text at once, so IsValid and the colours
                // are right before the next edit.
                this.CheckValid();
            }
        }
        public Color ValidForeColor { get; set; }
        public Color InvalidForeColor { get; set; }
        public Color ValidBackColor { get; set; }
        public Color InvalidBackColor { get; set; }
        public bool IsValid { get { return this.isValid; } }

        public ValidationTextBox()
        {
            this.ValidForeColor = this.ForeColor;
            // By default an invalid entry is shown in a lighter fore colour on an unchanged
            // background.
            this.InvalidForeColor = ControlPaint.Light(this.ForeColor);
            this.ValidBackColor = this.BackColor;
            this.InvalidBackColor = this.BackColor;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Validity is updated before TextChanged subscribers run, so they read the new
            // IsValid.
            this.CheckValid();
            base.OnTextChanged(e);
        }

        private void CheckValid()
        {
            // With no handler the text always counts as invalid. CheckValid overwrites ForeColor
            // and BackColor, so set the Valid and Invalid colour properties instead of those.
            if (this.ValidateText != null)
                this.isValid = this.ValidateText(this, this.Text);
            else
                this.isValid = false;
            this.ForeColor = this.isValid ? this.ValidForeColor : this.InvalidForeColor;
            this.BackColor = this.isValid ? this.ValidBackColor : this.InvalidBackColor;
        }
    }
}
