/*
 * Shows read-only output in an Azuki control that fills the parent, colouring it character by
 * character. Each HighlightColor is cast directly to an Azuki CharClass, so the colours seen
 * depend on the scheme passed to SetAzukiColorScheme having colours set for those same class
 * numbers. From construction on, the font follows Commander.OnSetFontConsole.
 */
using System.Drawing;
using System.Windows.Forms;
using Sgry.Azuki;
using Sgry.Azuki.WinForms;
using ElveLio.MML;

namespace ElveLio
{
    public class PanelConsole
    {
        private readonly AzukiControl _edit;

        public PanelConsole(Control parent)
        {
            _edit = new AzukiControl
            {
                Dock = DockStyle.Fill,
                IsReadOnly = true,
                BackColor = SystemColors.HighlightText,
                ShowsLineNumber = false,
                ShowsDirtBar = false,
                IsRecordingHistory = false,
                HighlightsMatchedBracket = false,
                DrawsEolCode = false,
            };
            parent.Controls.Add(_edit);

            Commander.OnSetFontConsole += SetFont;
        }

        public void SetAzukiColorScheme(ColorScheme cs)
        {
            _edit.ColorScheme = cs;
        }

        public void Clear()
        {
            SetText("");
        }

        public void SetText(string text)
        {
            var doc = _edit.Document;
            doc.Text = text;
            // Colours every character as None; an empty string sets no colours.
            for (var i = 0; i < text.Length; i++)
            {
                doc.SetCharClass(i, (CharClass)HighlightColor.None);
            }
        }

        public void SetText(string text, HighlightColor[] colors)
        {
            _edit.Text = text;

            var doc = _edit.Document;
            // Colour i goes to character i, so callers pass one entry per character, as
            // HighlightTextBuilder.Build produces.
            for (var i = 0; i < colors.Length; i++)
            {
                doc.SetCharClass(i, (CharClass)colors[i]);
            }
        }

        public void SetText(HighlightTextBuilder hb)
        {
            (string text, HighlightColor[] colors) = hb.Build();
            SetText(text, colors);
        }

        private void SetFont(SettingFont font)
        {
            _edit.FontInfo = font.ToFontInfo();
        }
    }
}
