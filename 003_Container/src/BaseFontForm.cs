using System.Drawing;
using System.Windows.Forms;

namespace Container
{
    /// <summary>
    /// The base of the program's windows: gives them all the same font.
    /// </summary>
    public class BaseFontForm : Form
    {
        public BaseFontForm()
        {
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
        }
    }
}
