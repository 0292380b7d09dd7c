/*
 * Splits a parent control into three areas: a fixed-width left pane and, to its right, an upper
 * pane above a fixed-height lower pane. Distance1 and Distance2 expose the two splitter positions,
 * so Commander can save and restore them.
 */
using System.Windows.Forms;

namespace ElveLio
{
    public class MainSplitPanels
    {
        private readonly SplitContainer _split1, _split2;

        public Control Panel1 { get; private set; }
        public Control Panel2 { get; private set; }
        public Control Panel3 { get; private set; }

        /// <summary>
        /// Pixels from the left edge to the vertical splitter.
        /// </summary>
        public int Distance1
        {
            get { return _split1.SplitterDistance; }
            set { _split1.SplitterDistance = value; }
        }

        /// <summary>
        /// Pixels from the top of the right side to the horizontal splitter.
        /// </summary>
        public int Distance2
        {
            get { return _split2.SplitterDistance; }
            set { _split2.SplitterDistance = value; }
        }

        public MainSplitPanels(Control parent)
        {
            SplitContainer createSplit(Control owner, Orientation orientation, FixedPanel fixedPanel)
            {
                // FixedPanel keeps that pane's size when the window is resized; the other pane
                // takes the change.
                SplitContainer sc = new SplitContainer() { Dock = DockStyle.Fill, SplitterWidth = 6, Orientation = orientation, FixedPanel = fixedPanel };
                owner.Controls.Add(sc);
                return sc;
            }

            _split1 = createSplit(parent, Orientation.Vertical, FixedPanel.Panel1);
            // The second split is nested in the right pane of the first.
            _split2 = createSplit(_split1.Panel2, Orientation.Horizontal, FixedPanel.Panel2);
            Panel1 = _split1.Panel1;
            Panel2 = _split2.Panel1;
            Panel3 = _split2.Panel2;
        }
    }
}
