using System.Drawing;
using System.Windows.Forms;

namespace ElveLio
{
    /// <summary>
    /// One auto-sized label; Compile writes its stage timings here.
    /// </summary>
    public class MainStatusBar
    {
        private readonly StatusStrip _status;
        private readonly ToolStripLabel _label;

        public MainStatusBar(Control parent)
        {
            _status = new StatusStrip();
            _status.SuspendLayout();
            // A blank line from the start: under Mono an empty label leaves the strip 3 px tall, and its
            // growth at the first compile would shrink the editor pane after the splitters are restored.
            _label = new ToolStripLabel() { AutoSize = true, Text = " " };
            _status.Items.Add(_label);
            _status.ResumeLayout();

            parent.Controls.Add(_status);

            // The status bar follows the general font.
            Commander.OnSetFontGeneral += Event_SetFont;
        }

        public void SetText(string text)
        {
            _label.Text = text;
        }

        private void Event_SetFont(SettingFont font)
        {
            _status.Font = new Font(font.Name, font.Size);
        }
    }
}
