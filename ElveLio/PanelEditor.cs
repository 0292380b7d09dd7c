/*
 * Keeps one editor tab per name, each holding an Azuki control bound to a caller-supplied
 * Document. A context menu closes the tab under the pointer, or the tabs to its left, to its right
 * or on both sides. Edits and caret moves are forwarded to Commander. The font from
 * Commander.OnSetFontEditor and the scheme from SetAzukiColorScheme are stored for tabs created
 * later, and the font is also applied to tabs already open. Each closing path runs DisposeTab,
 * either before removing a page or, in Event_CloseTabEx, on its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sgry.Azuki;
using Sgry.Azuki.WinForms;

namespace ElveLio
{
    public class PanelEditor
    {
        private SettingFont _font;
        private ColorScheme _azukicolor;
        private readonly TabControlEx _tabc;

        public PanelEditor(Control parent)
        {
            _tabc = new TabControlEx { Dock = DockStyle.Fill };
            _tabc.CloseTab += Event_CloseTabEx;

            parent.Controls.Add(_tabc);

            CreateSubMenu(_tabc);

            Commander.OnSetFontEditor += Event_SetFont;
        }


        /// <summary>
        /// Opening a name that already has a tab only selects that tab; the given Document is then
        /// not attached to any control.
        /// </summary>
        public void AddTabEditor(string name, Document doc)
        {
            int index = _tabc.TabPages.IndexOfKey(name);
            if (0 <= index)
            {
                _tabc.SelectedIndex = index;
                return;
            }

            // RenameTab appends the same suffix, so a renamed tab's title has the same form as a
            // new one.
            const string titleSuffix = " \u3000\u3000";

            var page = new TabPage
            {
                Name = name,
                Text = name + titleSuffix,
            };
            _tabc.TabPages.Add(page);

            var azuki = new AzukiControl
            {
                Dock = DockStyle.Fill,
                ColorScheme = _azukicolor,
                Document = doc,
            };
            // Before the first font event _font is null, and the control keeps the font Azuki
            // gives it.
            if (_font != null) azuki.FontInfo = _font.ToFontInfo();

            var deco = new UnderlineTextDecoration(LineStyle.SolidOpaque, Color.Red);
            azuki.ColorScheme.SetMarkingDecoration(0, deco);

            azuki.TextChanged += Event_TextChanged;
            azuki.CaretMoved += Event_CaretMoved;
            page.Controls.Add(azuki);

            // The same tag object sits on the page and on the control, so handlers starting from
            // either one can reach the tab's name and editor. RenameTab updates both with one
            // assignment.
            var pageTag = new EditorPageTag
            {
                Name = name,
                Azuki = azuki
            };
            page.Tag = pageTag;
            azuki.Tag = pageTag;

            _tabc.SelectedTab = page;
        }

        private void CloseTab(TabPage page)
        {
            DisposeTab(page);
            _tabc.TabPages.Remove(page);
        }

        private void CloseTabAt(int index)
        {
            DisposeTab(_tabc.TabPages[index]);
            _tabc.TabPages.RemoveAt(index);
        }

        /// <summary>
        /// Detaches this class's handlers, clears both tag references and disposes the editor, but
        /// leaves the page in the collection for the caller to remove. page.Tag must still hold an
        /// EditorPageTag.
        /// </summary>
        private void DisposeTab(TabPage page)
        {
            var azuki = (page.Tag as EditorPageTag).Azuki;
            azuki.TextChanged -= Event_TextChanged;
            azuki.CaretMoved -= Event_CaretMoved;
            azuki.Tag = null;
            azuki.Dispose();
            page.Tag = null;

            page.Controls.Clear();
        }

        public void SetAzukiColorScheme(ColorScheme cs)
        {
            _azukicolor = cs;
        }

        public void Clear()
        {
            // DisposeTab does not change the TabPages collection, so enumerating it here is fine;
            // the pages are removed together afterwards.
            foreach (TabPage page in _tabc.TabPages)
            {
                DisposeTab(page);
            }
            _tabc.TabPages.Clear();
        }

        public void CloseTabs(string[] names)
        {
            foreach (string name in names)
            {
                // Each name is looked up again after earlier removals, so the index is current;
                // names with no tab are skipped.
                int index = _tabc.TabPages.IndexOfKey(name);
                if (0 <= index)
                {
                    CloseTabAt(index);
                }
            }
        }

        public void RenameTab(string oldname, string newname)
        {
            var page = _tabc.TabPages[oldname];
            if (page == null) return;

            const string titleSuffix = " \u3000\u3000";

            page.Name = newname;
            page.Text = newname + titleSuffix;
            ((EditorPageTag)page.Tag).Name = newname;
        }

        private void CreateSubMenu(Control parent)
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("閉じる", null, Event_CloseTab);
            menu.Items.Add("他のタブを全て閉じる", null, Event_CloseTabsOther);
            menu.Items.Add("左のタブを全て閉じる", null, Event_CloseTabsLeft);
            menu.Items.Add("右のタブを全て閉じる", null, Event_CloseTabsRight);

            parent.ContextMenuStrip = menu;
        }

        /// <summary>
        /// Only the editor is released here; this handler does not remove the page.
        /// </summary>
        private void Event_CloseTabEx(object sender, EventArgs e)
        {
            DisposeTab(sender as TabPage);
        }
        private void Event_CloseTab(object sender, EventArgs e)
        {
            // A non-null PointingTab takes precedence over the selected tab.
            TabPage page = _tabc.PointingTab ?? _tabc.SelectedTab;
            if (page == null) return;
            CloseTab(page);
        }

        private void Event_CloseTabsLeft(object sender, EventArgs e)
        {
            TabPage page = _tabc.PointingTab ?? _tabc.SelectedTab;
            if (page == null) return;
            _tabc.SelectedTab = page;

            // Removes index 0 until the chosen page is first: with tabs A B C D and page C, A and
            // then B are closed.
            while (!ReferenceEquals(_tabc.TabPages[0], page))
            {
                CloseTabAt(0);
            }
        }
        private void Event_CloseTabsRight(object sender, EventArgs e)
        {
            TabPage page = _tabc.PointingTab ?? _tabc.SelectedTab;
            if (page == null) return;
            _tabc.SelectedTab = page;
            
            // Works like the left case but from the end: with A B C D and page B, D and then C are
            // closed.
            while (!ReferenceEquals(_tabc.TabPages[_tabc.TabCount - 1], page))
            {
                CloseTabAt(_tabc.TabCount - 1);
            }
        }
        private void Event_CloseTabsOther(object sender, EventArgs e)
        {
            TabPage page = _tabc.PointingTab ?? _tabc.SelectedTab;
            if (page == null) return;
            _tabc.SelectedTab = page;
            
            while (!ReferenceEquals(_tabc.TabPages[0], page))
            {
                CloseTabAt(0);
            }

            while (!ReferenceEquals(_tabc.TabPages[_tabc.TabCount - 1], page))
            {
                CloseTabAt(_tabc.TabCount - 1);
            }
        }

        /// <summary>
        /// Reports the tab's current name, which RenameTab keeps up to date, and then repaints the
        /// editor.
        /// </summary>
        private void Event_TextChanged(object sender, EventArgs e)
        {
            var azuki = sender as AzukiControl;
            string name = (azuki.Tag as EditorPageTag).Name;

            Commander.ChangedText(name);

            azuki.Invalidate();
        }

        private void Event_CaretMoved(object sender, EventArgs e)
        {
            var azuki = sender as AzukiControl;
            Commander.MovedCaret(azuki);
        }

        private void Event_SetFont(SettingFont font)
        {
            // Stored so that tabs opened later get the same font in AddTabEditor; tabs already
            // open are updated below.
            _font = font;

            foreach (TabPage page in _tabc.TabPages)
            {
                (page.Tag as EditorPageTag).Azuki.FontInfo = font.ToFontInfo();
            }
        }

    }
}
