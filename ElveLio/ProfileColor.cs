/*
 * Sets up the default colour profile: a TextColor for each HighlightColor value, held in an array
 * indexed by the enum's byte value. It also builds an Azuki ColorScheme with the same colours
 * under the matching CharClass numbers, which is the mapping the panels'
 * HighlightColor-to-CharClass casts rely on. Both properties stay null until SetDefault runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Sgry.Azuki;

namespace ElveLio
{
    public class ProfileColor
    {
        public ColorScheme AzukiColorScheme { private set; get; }
        public TextColor[] TextColors { set; get; }

        public void SetDefault()
        {
            // Writes at index (byte)id, so the enum values have to run from 0 to one less than
            // their count; a value outside that range throws IndexOutOfRangeException.
            void set(MML.HighlightColor id, Color fore, Color back)
            {
                TextColors[(byte)id] = new TextColor(id, fore, back);
            }


            TextColors = new TextColor[typeof(MML.HighlightColor).GetEnumValues().Length];
            set(MML.HighlightColor.None, Color.Black, Color.White);
            set(MML.HighlightColor.Error, Color.Gray, Color.White);
            set(MML.HighlightColor.Comment, Color.ForestGreen, Color.White);
            set(MML.HighlightColor.Int, Color.Blue, Color.White);
            set(MML.HighlightColor.Float, Color.BlueViolet, Color.White);
            set(MML.HighlightColor.Symbol, Color.DarkCyan, Color.White);
            set(MML.HighlightColor.Note, Color.Black, Color.White);
            set(MML.HighlightColor.Rest, Color.DarkGreen, Color.White);
            set(MML.HighlightColor.NoteControl, Color.Maroon, Color.White);
            set(MML.HighlightColor.TrackControl, Color.Red, Color.White);
            set(MML.HighlightColor.SystemControl, Color.Chocolate, Color.White);
            set(MML.HighlightColor.Note_C, Color.Red, Color.White);
            set(MML.HighlightColor.Note_Cs, Color.Teal, Color.White);
            set(MML.HighlightColor.Note_D, Color.Magenta, Color.White);
            set(MML.HighlightColor.Note_Ds, Color.Maroon, Color.White);
            set(MML.HighlightColor.Note_E, Color.Blue, Color.White);
            set(MML.HighlightColor.Note_F, Color.OrangeRed, Color.White);
            set(MML.HighlightColor.Note_Fs, Color.DarkGreen, Color.White);
            set(MML.HighlightColor.Note_G, Color.MediumVioletRed, Color.White);
            set(MML.HighlightColor.Note_Gs, Color.Olive, Color.White);
            set(MML.HighlightColor.Note_A, Color.BlueViolet, Color.White);
            set(MML.HighlightColor.Note_As, Color.DarkOrange, Color.White);
            set(MML.HighlightColor.Note_B, Color.MediumSeaGreen, Color.White);

            // A white background matches the background given to every entry above.
            var acs = ColorScheme.Default;
            acs.BackColor = Color.White;
            // Each entry's Id doubles as the CharClass number, so the scheme and the array stay in
            // step.
            foreach (var clr in TextColors)
            {
                acs.SetColor((CharClass)clr.Id, clr.Fore, clr.Back);
            }
            AzukiColorScheme = acs;
        }
    }

    

    /// <summary>
    /// Pairs a highlight id with the foreground and background colours drawn for it.
    /// </summary>
    public struct TextColor
    {
        public MML.HighlightColor Id { set; get; }
        public Color Fore { set; get; }
        public Color Back { set; get; }

        public TextColor(MML.HighlightColor id, Color fore, Color back)
        {
            Id = id;
            Fore = fore;
            Back = back;
        }
    }
}
