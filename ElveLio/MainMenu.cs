/*
 * Builds the menu strip with File, Play and Tools menus. Each item only forwards to the matching
 * Commander method and carries its own shortcut key. The menu also subscribes to the general font
 * event, so it follows the font from settings and from the option form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveLio
{
    public class MainMenu
    {
        private readonly MenuStrip _menu;

        public MainMenu(Control parent)
        {
            // Adds a clickable menu entry with a handler and shortcut; CreateItem below is used
            // for the top-level menus, which have neither.
            ToolStripMenuItem createItem(ToolStripItemCollection owner, string text, EventHandler onClick, Keys shortcutKeys)
            {
                // Mono's constructor drops shortcutKeys, so they are set again.
                ToolStripMenuItem item = new ToolStripMenuItem(text, null, onClick, shortcutKeys) { ShortcutKeys = shortcutKeys };
                owner.Add(item);
                return item;
            }

            _menu = new MenuStrip();
            _menu.SuspendLayout();

            var menu1 = CreateItem(_menu.Items, "ファイル(&F)");
            createItem(menu1.DropDownItems, "新規作成(&N)", Event_NewProject, Keys.N | Keys.Control);
            createItem(menu1.DropDownItems, "開く(&O)...", Event_OpenProject, Keys.O | Keys.Control);
            createItem(menu1.DropDownItems, "上書き保存(&S)", Event_SaveProject, Keys.S | Keys.Control);
            createItem(menu1.DropDownItems, "名前を付けて保存(&A)...", Event_SaveNewProject, Keys.None);
            // SMF export is on F9, separate from the Ctrl-based file shortcuts.
            createItem(menu1.DropDownItems, "SMFで保存(&M)", Event_SaveSMF, Keys.F9);

            var menu2 = CreateItem(_menu.Items, "演奏(&R)");
            // Play and stop sit on F12 and F11.
            createItem(menu2.DropDownItems, "演奏開始(&R)", Event_PlayMusic, Keys.F12);
            createItem(menu2.DropDownItems, "演奏停止(&S)", Event_StopMusic, Keys.F11);

            var menu3 = CreateItem(_menu.Items, "ツール(&T)");
            createItem(menu3.DropDownItems, "オプション(&O)...", Event_Option, Keys.None);

            // The strip is added to the parent's controls.
            parent.Controls.Add(_menu);
            _menu.ResumeLayout();

            Commander.OnSetFontGeneral += Event_SetFont;
        }

        /// <summary>
        /// Top-level menus take only text; their entries are added to the returned item's
        /// DropDownItems.
        /// </summary>
        private ToolStripMenuItem CreateItem(ToolStripItemCollection parent, string text)
        {
            var item = new ToolStripMenuItem(text);
            parent.Add(item);
            return item;
        }

        /// <summary>
        /// Each handler ignores sender and arguments and calls the matching Commander method.
        /// </summary>
        private void Event_NewProject(object sender, EventArgs e)
        {
            Commander.CreateNewProject();
        }

        private void Event_OpenProject(object sender, EventArgs e)
        {
            Commander.OpenProject();
        }

        private void Event_SaveNewProject(object sender, EventArgs e)
        {
            Commander.SaveNewProject();
        }

        private void Event_SaveProject(object sender, EventArgs e)
        {
            Commander.SaveProject();
        }

        private void Event_SaveSMF(object sender, EventArgs e)
        {
            Commander.SaveSMF();
        }

        private void Event_PlayMusic(object sender, EventArgs e)
        {
            Commander.PlayMusic();
        }

        private void Event_StopMusic(object sender, EventArgs e)
        {
            Commander.StopMusic();
        }

        private void Event_Option(object sender, EventArgs e)
        {
            Commander.OpenOptionForm();
        }

        /// <summary>
        /// Called through Commander's general font event.
        /// </summary>
        private void Event_SetFont(SettingFont font)
        {
            _menu.Font = new Font(font.Name, font.Size);
        }

        #region TEST

        private void Test_Click(object sender, EventArgs e)
        {
            Commander.Test();
        }

        #endregion
    }
}
