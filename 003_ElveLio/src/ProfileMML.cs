using System;
using ElveLio.MML;

namespace ElveLio
{
    /// <summary>
    /// Fills the per-section command tables in MMLSymbols, pairing each command text with its
    /// CommandId and the HighlightColor it is drawn in.
    /// </summary>
    public class ProfileMML
    {
        /// <summary>
        /// Only adds entries, so calling this twice puts every command into the lists a second
        /// time.
        /// </summary>
        public void SetDefault()
        {
            MMLSymbolList lst;

            // The same text can mean different commands per section: "t" is TempoSectionDegree
            // here but TempoDegree in the tone and rhythm tables.
            lst = MMLSymbols.System;
            lst.Add(";", CommandId.EndLine, HighlightColor.Comment);
            lst.Add("End", CommandId.End, HighlightColor.RejectedStatement);
            lst.Add("Solo", CommandId.Solo, HighlightColor.RejectedStatement);
            lst.Add("Mute", CommandId.Mute, HighlightColor.RejectedStatement);
            lst.Add("TimeBase", CommandId.TimeBase, HighlightColor.RejectedStatement);
            lst.Add("SMF", CommandId.Smf, HighlightColor.RejectedStatement);
            // "??" goes in before "?"; the same pair, in the same order, closes every section
            // table.
            lst.Add("??", CommandId.SystemVersion, HighlightColor.RejectedStatement);
            lst.Add("?", CommandId.SystemAbout, HighlightColor.RejectedStatement);

            // ":" is HeaderLabel in the header but RepeatC in the tempo, tone and rhythm tables.
            lst = MMLSymbols.Header;
            lst.Add(":", CommandId.HeaderLabel, HighlightColor.Accepted);
            // "TP" and "T$" are listed before "T", and "R$" before "R", so each longer text comes
            // ahead of the shorter text it begins with.
            lst.Add("TP", CommandId.HeaderTitlePrefix, HighlightColor.TypedMusicalSymbol);
            lst.Add("T$", CommandId.HeaderTitle, HighlightColor.ScoreLine);
            lst.Add("T", CommandId.HeaderTitlePostfix, HighlightColor.TypedMusicalSymbol);
            lst.Add("S", CommandId.HeaderSee, HighlightColor.TypedMusicalSymbol);
            lst.Add("R$", CommandId.HeaderRef, HighlightColor.ScoreLine);
            lst.Add("R", CommandId.HeaderRefs, HighlightColor.TypedMusicalSymbol);

            lst = MMLSymbols.Tempo;
            lst.Add("r", CommandId.Rest, HighlightColor.PressedMusicalSymbol);        // 休符
            lst.Add("x", CommandId.TempoRest, HighlightColor.PressedMusicalSymbol);   // 無音
            lst.Add("t", CommandId.TempoSectionDegree, HighlightColor.RejectedStatement);
            lst.Add("l", CommandId.DefLength, HighlightColor.TypedElements);
            lst.Add("[", CommandId.ParenOpen, HighlightColor.ScoreLine);
            lst.Add("]", CommandId.ParenClose, HighlightColor.ScoreLine);
            lst.Add(":", CommandId.RepeatC, HighlightColor.ScoreLine);
            // In the tempo table "_" is TempoSectionRepeatD; the tone and rhythm tables use
            // RepeatD for it.
            lst.Add("_", CommandId.TempoSectionRepeatD, HighlightColor.ScoreLine);
            lst.Add("TS", CommandId.TempoSlur, HighlightColor.RejectedStatement);
            lst.Add(";", CommandId.EndLine, HighlightColor.Comment);
            lst.Add("??", CommandId.Version, HighlightColor.RejectedStatement);
            lst.Add("?", CommandId.About, HighlightColor.RejectedStatement);

            lst = MMLSymbols.Tone;
            lst.Add("c", CommandId.DoNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("d", CommandId.ReNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("e", CommandId.MiNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("f", CommandId.FaNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("g", CommandId.SoNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("a", CommandId.LaNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("b", CommandId.SiNote, HighlightColor.AcceptedMusicalSymbol);
            lst.Add("r", CommandId.Rest, HighlightColor.PressedMusicalSymbol);             // 休符
            lst.Add("&", CommandId.Tie, HighlightColor.PressedMusicalSymbol);
            lst.Add("x", CommandId.TempoRest, HighlightColor.PressedMusicalSymbol);        // 無音
            lst.Add("l", CommandId.DefLength, HighlightColor.TypedElements);
            lst.Add("`", CommandId.ToneChangeAbove, HighlightColor.TypedElements);
            lst.Add("\"", CommandId.ToneChangeBelow, HighlightColor.TypedElements);
            lst.Add(">", CommandId.OctaveUp, HighlightColor.TypedElements);
            lst.Add("<", CommandId.OctaveDown, HighlightColor.TypedElements);
            lst.Add("$", CommandId.OctaveDef, HighlightColor.ScoreLine);
            lst.Add("o", CommandId.OctaveNoScope, HighlightColor.TypedElements);
            lst.Add("q", CommandId.Velocity, HighlightColor.TypedElements);
            lst.Add("v", CommandId.Volume, HighlightColor.TypedElements);
            lst.Add("p", CommandId.Pan, HighlightColor.TypedElements);
            lst.Add("t", CommandId.TempoDegree, HighlightColor.TypedElements);
            lst.Add("E", CommandId.EnvelopeGen, HighlightColor.TypedMusicalSymbol);
            lst.Add("V", CommandId.EnvelopeVolume, HighlightColor.TypedMusicalSymbol);
            lst.Add("M", CommandId.Modulate, HighlightColor.TypedMusicalSymbol);
            lst.Add("{", CommandId.PoltaOn, HighlightColor.ScoreLine);
            lst.Add("}", CommandId.PoltaOff, HighlightColor.ScoreLine);
            lst.Add("y", CommandId.Controle, HighlightColor.TypedMusicalSymbol);
            // "Port" is listed before "P", keeping the longer text ahead of the one it starts
            // with.
            lst.Add("Port", CommandId.Port, HighlightColor.TypedMusicalSymbol);
            lst.Add("P", CommandId.PortDef, HighlightColor.TypedMusicalSymbol);
            lst.Add("[", CommandId.ParenOpen, HighlightColor.ScoreLine);
            lst.Add("]", CommandId.ParenClose, HighlightColor.ScoreLine);
            lst.Add(":", CommandId.RepeatC, HighlightColor.ScoreLine);
            lst.Add("_", CommandId.RepeatD, HighlightColor.ScoreLine);
            // "R" here is NonRational and is separate from the header's "R", because each section
            // has its own list.
            lst.Add("R", CommandId.NonRational, HighlightColor.PressedMusicalSymbol);
            lst.Add("#", CommandId.ExtraCommand, HighlightColor.TypedElements);
            lst.Add(";", CommandId.EndLine, HighlightColor.Comment);
            lst.Add("@", CommandId.Instrument, HighlightColor.TypedMusicalSymbol);
            lst.Add("BR", CommandId.BaseRating, HighlightColor.TypedMusicalSymbol);
            lst.Add("CH", CommandId.ChangeChannel, HighlightColor.TypedMusicalSymbol);
            lst.Add("Key", CommandId.Transpose, HighlightColor.TypedMusicalSymbol);
            lst.Add("??", CommandId.Version, HighlightColor.RejectedStatement);
            lst.Add("?", CommandId.About, HighlightColor.RejectedStatement);

            // The cast assumes MMLSymbols.Rhythm is an MMLSymbolList_Rhythm; if it is not, "as"
            // yields null and the call throws NullReferenceException.
            lst = MMLSymbols.Rhythm;
            (lst as MMLSymbolList_Rhythm).AddRhythmNotes(new[] { "b", "c", "d", "s", "h", "m", "n", "o" },
                HighlightColor.AcceptedMusicalSymbol);
            lst.Add("r", CommandId.Rest, HighlightColor.PressedMusicalSymbol);        // 休符
            lst.Add("&", CommandId.Tie, HighlightColor.PressedMusicalSymbol);
            lst.Add("x", CommandId.TempoRest, HighlightColor.PressedMusicalSymbol);   // 無音
            lst.Add("l", CommandId.DefLength, HighlightColor.TypedElements);
            lst.Add("$", CommandId.OctaveDef, HighlightColor.ScoreLine);
            lst.Add("q", CommandId.Velocity, HighlightColor.TypedElements);
            lst.Add("v", CommandId.Volume, HighlightColor.TypedElements);
            lst.Add("p", CommandId.Pan, HighlightColor.TypedElements);
            lst.Add("t", CommandId.TempoDegree, HighlightColor.TypedElements);
            lst.Add("E", CommandId.EnvelopeGen, HighlightColor.TypedMusicalSymbol);
            lst.Add("V", CommandId.EnvelopeVolume, HighlightColor.TypedMusicalSymbol);
            lst.Add("M", CommandId.Modulate, HighlightColor.TypedMusicalSymbol);
            lst.Add("{", CommandId.PoltaOn, HighlightColor.ScoreLine);
            lst.Add("}", CommandId.PoltaOff, HighlightColor.ScoreLine);
            lst.Add("y", CommandId.Controle, HighlightColor.TypedMusicalSymbol);
            // "S" is Shot only in the rhythm table; in the header it is HeaderSee.
            lst.Add("S", CommandId.Shot, HighlightColor.ScoreLine);
            lst.Add("Port", CommandId.Port, HighlightColor.TypedMusicalSymbol);
            lst.Add("P", CommandId.PortDef, HighlightColor.TypedMusicalSymbol);
            lst.Add("[", CommandId.ParenOpen, HighlightColor.ScoreLine);
            lst.Add("]", CommandId.ParenClose, HighlightColor.ScoreLine);
            lst.Add(":", CommandId.RepeatC, HighlightColor.ScoreLine);
            lst.Add("_", CommandId.RepeatD, HighlightColor.ScoreLine);
            lst.Add("R", CommandId.NonRational, HighlightColor.PressedMusicalSymbol);
            lst.Add(";", CommandId.EndLine, HighlightColor.Comment);
            lst.Add("@", CommandId.Instrument, HighlightColor.TypedMusicalSymbol);
            lst.Add("BR", CommandId.BaseRating, HighlightColor.TypedMusicalSymbol);
            lst.Add("CH", CommandId.ChangeChannel, HighlightColor.TypedMusicalSymbol);
            lst.Add("??", CommandId.Version, HighlightColor.RejectedStatement);
            lst.Add("?", CommandId.About, HighlightColor.RejectedStatement);
        }

    }
}
