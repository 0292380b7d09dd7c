using System.Drawing;
using System.Drawing.Drawing2D;
using Sgry.Azuki;
using Player.Settings;

namespace ElveLio
{
    /// <summary>
    /// Holds the default highlight colours and the Azuki colour scheme built from them.
    /// </summary>
    public class ProfileColor
    {
        public ColorScheme AzukiColorScheme { private set; get; }
        public TextColor[] TextColors { set; get; }

        /// <summary>
        /// TextColors must be filled before the scheme is built, because the loop below reads every
        /// slot.
        /// </summary>
        public void SetDefault()
        {
            // Stores each colour at the index equal to its enum value, so the enum values have to
            // run 0..N-1 to fit the array.
            void set(MML.HighlightColor id, Color fore, Color back)
            {
                TextColors[(byte)id] = new TextColor(id, fore, back);
            }


            // A colour that gets no set() call stays as default(TextColor) and is still copied
            // into the scheme.
            TextColors = new TextColor[typeof(MML.HighlightColor).GetEnumValues().Length];
            set(MML.HighlightColor.Accepted, Color.Black, Color.White);
            set(MML.HighlightColor.Absent, Color.Gray, Color.White);
            set(MML.HighlightColor.Comment, Color.ForestGreen, Color.White);
            set(MML.HighlightColor.Hedder1, Color.Blue, Color.White);
            set(MML.HighlightColor.Hedder2, Color.BlueViolet, Color.White);
            set(MML.HighlightColor.ScoreLine, Color.DarkCyan, Color.White);
            set(MML.HighlightColor.AcceptedMusicalSymbol, Color.Black, Color.White);
            set(MML.HighlightColor.PressedMusicalSymbol, Color.DarkGreen, Color.White);
            set(MML.HighlightColor.TypedElements, Color.Maroon, Color.White);
            set(MML.HighlightColor.TypedMusicalSymbol, Color.Red, Color.White);
            set(MML.HighlightColor.RejectedStatement, Color.Chocolate, Color.White);
            set(MML.HighlightColor.Unrecognized, Color.Red, Color.White);
            set(MML.HighlightColor.Hedder3, Color.Teal, Color.White);
            set(MML.HighlightColor.RejectedMusicalSymbol, Color.Magenta, Color.White);
            set(MML.HighlightColor.TypingSource, Color.Maroon, Color.White);
            set(MML.HighlightColor.CheckingNow, Color.Blue, Color.White);
            set(MML.HighlightColor.NotationError, Color.OrangeRed, Color.White);
            set(MML.HighlightColor.NotationWarning, Color.DarkGreen, Color.White);
            set(MML.HighlightColor.NotationConfirm, Color.MediumVioletRed, Color.White);
            set(MML.HighlightColor.GimmickSong, Color.Olive, Color.White);
            set(MML.HighlightColor.GimmickPart, Color.BlueViolet, Color.White);
            set(MML.HighlightColor.GimmickVelocity, Color.DarkOrange, Color.White);
            set(MML.HighlightColor.GimmickTempo, Color.MediumSeaGreen, Color.White);

            // The shared default scheme object is changed here and kept as AzukiColorScheme.
            var acs = ColorScheme.Default;
            acs.BackColor = Color.White;
            foreach (var clr in TextColors)
            {
                acs.SetColor(clr.Id, clr.Fore, clr.Back);
            }
            AzukiColorScheme = acs;
        }

        private void s(MML.HighlightColor id, Color fore, Color back)
        {
            TextColors[(byte)id] = new TextColor(id, fore, back);
        }
    }

    

    /// <summary>
    /// A foreground and background pair for one highlight kind.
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
