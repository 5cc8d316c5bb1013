/*
 * Draws hint text over an empty text box. After the base control handles each paint message,
 * WndProc paints the hint on top while the box holds no text. Changing the text, the hint or its
 * colour invalidates the control, so the next paint adds or drops the hint.
 */
namespace NorleRel
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A TextBox that shows <see cref="WaterMarkText"/> in <see cref="WaterMarkColor"/> while it is empty.
    /// </summary>
    public class WaterMarkTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;

        private string waterMarkText = string.Empty;

        private Color waterMarkColor = Color.Gray;

        public string WaterMarkText
        {
            get
            {
                return this.waterMarkText;
            }

            set
            {
                this.waterMarkText = value;
                // Invalidate requests a fresh paint message, so the new hint shows at once.
                this.Invalidate();
            }
        }

        public Color WaterMarkColor
        {
            get
            {
                return this.waterMarkColor;
            }

            set
            {
                this.waterMarkColor = value;
                this.Invalidate();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // This repaint removes the hint on the first typed character and restores it when the
            // box is emptied.
            this.Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // Drawn over the box after it painted itself, so only while there is no text.
            if (m.Msg == WM_PAINT && this.TextLength == 0 && !string.IsNullOrEmpty(this.waterMarkText))
            {
                // The hint uses the box's own font and back colour at the top-left of the client
                // area with no padding, so it sits where typed text would start.
                using (Graphics graphics = this.CreateGraphics())
                {
                    TextRenderer.DrawText(graphics, this.waterMarkText, this.Font, this.ClientRectangle, this.waterMarkColor, this.BackColor, TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.NoPadding);
                }
            }
        }
    }
}
