/*
 * Fills the five section symbol tables in MMLSymbols with their default entries, each linking a
 * token's text to a CommandId and the HighlightColor it is drawn with. The tables are independent,
 * so one token can carry a different command or colour in each section. The Tempo table holds no
 * notes, while the Tone and Rhythm tables share most of their commands. SetDefault only adds
 * entries and does not clear the tables first.
 */
using System;
using ElveLio.MML;

namespace ElveLio
{
    public class ProfileMML
    {
        public void SetDefault()
        {
            // One variable is reassigned to each table in turn, so every Add goes to the table
            // assigned just before it.
            MMLSymbolList lst;

            // The same text can mean different commands per section: "?" is Sys_PlayFrom here
            // but PlayFrom in the tempo, tone and rhythm tables.
            lst = MMLSymbols.System;
            // ";" starts a comment in every table except the header, always with the Comment
            // colour.
            lst.Add(";", CommandId.Comment, HighlightColor.Comment);
            // The named system keywords all draw as SystemControl, and so do the play-range marks
            // below them.
            lst.Add("End", CommandId.End, HighlightColor.SystemControl);
            lst.Add("Solo", CommandId.Solo, HighlightColor.SystemControl);
            lst.Add("Mute", CommandId.Mute, HighlightColor.SystemControl);
            lst.Add("TimeBase", CommandId.TimeBase, HighlightColor.SystemControl);
            lst.Add("SMF", CommandId.SetSmf, HighlightColor.SystemControl);
            // Within each table, a longer token comes before a shorter one that starts it: "??"
            // before "?", "TP" and "T$" before "T", "R$" before "R", and "Port" before "P".
            lst.Add("??", CommandId.Sys_PlayTo, HighlightColor.SystemControl);
            lst.Add("?", CommandId.Sys_PlayFrom, HighlightColor.SystemControl);

            // ":" is H_Default in the header but RepeatExit in the tempo, tone and rhythm tables.
            lst = MMLSymbols.Header;
            // The header's ":" uses HighlightColor.None, so it is drawn like plain text.
            lst.Add(":", CommandId.H_Default, HighlightColor.None);
            lst.Add("TP", CommandId.H_SpecialTrack, HighlightColor.TrackControl);
            // Macro definitions are told apart by the letter before "$": "T$" is ToneMacro and
            // "R$" is RhythmMacro. The bare "$" in the tone and rhythm tables is DeployMacro.
            lst.Add("T$", CommandId.ToneMacro, HighlightColor.Symbol);
            lst.Add("T", CommandId.H_Track, HighlightColor.TrackControl);
            lst.Add("S", CommandId.H_SubTrack, HighlightColor.TrackControl);
            lst.Add("R$", CommandId.RhythmMacro, HighlightColor.Symbol);
            lst.Add("R", CommandId.H_RhythmTrack, HighlightColor.TrackControl);

            lst = MMLSymbols.Tempo;
            lst.Add("r", CommandId.Rest, HighlightColor.Rest);        // 休符
            lst.Add("x", CommandId.RepeatNote, HighlightColor.Rest);   // 繰り返し
            // "t" is Tempo in the tempo, tone and rhythm tables, drawn as SystemControl here but
            // as NoteControl in the other two.
            lst.Add("t", CommandId.Tempo, HighlightColor.SystemControl);
            lst.Add("l", CommandId.NoteValue, HighlightColor.NoteControl);
            lst.Add("[", CommandId.RepeatStart, HighlightColor.Symbol);
            lst.Add("]", CommandId.RepeatEnd, HighlightColor.Symbol);
            lst.Add(":", CommandId.RepeatExit, HighlightColor.Symbol);
            // "_" sets a rehearsal mark and "J" jumps to it, in the tempo, tone and rhythm tables.
            lst.Add("_", CommandId.SetRehearsalMark, HighlightColor.Symbol);
            lst.Add("J", CommandId.JumpRehearsalMark, HighlightColor.Symbol);
            lst.Add("TS", CommandId.TimeSignature, HighlightColor.SystemControl);
            lst.Add(";", CommandId.Comment, HighlightColor.Comment);
            lst.Add("??", CommandId.PlayTo, HighlightColor.SystemControl);
            lst.Add("?", CommandId.PlayFrom, HighlightColor.SystemControl);

            lst = MMLSymbols.Tone;
            // The seven note letters map to their own CommandIds but share the Note colour, not
            // the per-pitch Note_C to Note_B colours set in ProfileColor.
            lst.Add("c", CommandId.NoteC, HighlightColor.Note);
            lst.Add("d", CommandId.NoteD, HighlightColor.Note);
            lst.Add("e", CommandId.NoteE, HighlightColor.Note);
            lst.Add("f", CommandId.NoteF, HighlightColor.Note);
            lst.Add("g", CommandId.NoteG, HighlightColor.Note);
            lst.Add("a", CommandId.NoteA, HighlightColor.Note);
            lst.Add("b", CommandId.NoteB, HighlightColor.Note);
            lst.Add("r", CommandId.Rest, HighlightColor.Rest);             // 休符
            // "&" (Tie) exists only in the tone and rhythm tables, not in the tempo table.
            lst.Add("&", CommandId.Tie, HighlightColor.Rest);
            lst.Add("x", CommandId.RepeatNote, HighlightColor.Rest);        // 繰り返し
            lst.Add("l", CommandId.NoteValue, HighlightColor.NoteControl);
            // The octave commands (backquote, double quote, ">", "<" and "o") appear only in the
            // tone table; the rhythm table has none of them.
            lst.Add("`", CommandId.OctaveIncOnce, HighlightColor.NoteControl);
            lst.Add("\"", CommandId.OctaveDecOnce, HighlightColor.NoteControl);
            lst.Add(">", CommandId.OctaveInc, HighlightColor.NoteControl);
            lst.Add("<", CommandId.OctaveDec, HighlightColor.NoteControl);
            lst.Add("$", CommandId.DeployMacro, HighlightColor.Symbol);
            lst.Add("o", CommandId.Octave, HighlightColor.NoteControl);
            // Case selects the command: "q" is Velocity and "Q" is GateTime, "v" is Volume and "V"
            // is SyntonicLevel, "p" is Pan and "P" is PitchBend, and "r" is Rest and "R" is
            // GoBack.
            lst.Add("q", CommandId.Velocity, HighlightColor.NoteControl);
            lst.Add("Q", CommandId.GateTime, HighlightColor.NoteControl);
            lst.Add("v", CommandId.Volume, HighlightColor.NoteControl);
            lst.Add("p", CommandId.Pan, HighlightColor.NoteControl);
            lst.Add("t", CommandId.Tempo, HighlightColor.NoteControl);
            lst.Add("E", CommandId.Expression, HighlightColor.TrackControl);
            lst.Add("V", CommandId.SyntonicLevel, HighlightColor.TrackControl);
            lst.Add("M", CommandId.Modulation, HighlightColor.TrackControl);
            // "{" is TupletStart, while "}" is InlineBlockEnd, a closing id that is not specific
            // to tuplets.
            lst.Add("{", CommandId.TupletStart, HighlightColor.Symbol);
            lst.Add("}", CommandId.InlineBlockEnd, HighlightColor.Symbol);
            lst.Add("y", CommandId.ControlChange, HighlightColor.TrackControl);
            lst.Add("Port", CommandId.Port, HighlightColor.TrackControl);
            lst.Add("P", CommandId.PitchBend, HighlightColor.TrackControl);
            lst.Add("[", CommandId.RepeatStart, HighlightColor.Symbol);
            lst.Add("]", CommandId.RepeatEnd, HighlightColor.Symbol);
            lst.Add(":", CommandId.RepeatExit, HighlightColor.Symbol);
            lst.Add("_", CommandId.SetRehearsalMark, HighlightColor.Symbol);
            lst.Add("J", CommandId.JumpRehearsalMark, HighlightColor.Symbol);
            // "R" here is GoBack and is separate from the header's "R", because each section
            // has its own list.
            lst.Add("R", CommandId.GoBack, HighlightColor.Rest);
            // "#" (AdditionTick) and "Key" (KeyShift) are tone-only; the rhythm table has neither.
            lst.Add("#", CommandId.AdditionTick, HighlightColor.NoteControl);
            lst.Add(";", CommandId.Comment, HighlightColor.Comment);
            lst.Add("@", CommandId.ProgramChange, HighlightColor.TrackControl);
            lst.Add("BR", CommandId.PitchBendRange, HighlightColor.TrackControl);
            lst.Add("CH", CommandId.Channel, HighlightColor.TrackControl);
            lst.Add("Key", CommandId.KeyShift, HighlightColor.TrackControl);
            lst.Add("??", CommandId.PlayTo, HighlightColor.SystemControl);
            lst.Add("?", CommandId.PlayFrom, HighlightColor.SystemControl);

            // The rhythm table must be an MMLSymbolList_Rhythm: otherwise the cast below yields
            // null and the call on it throws. Its eight rhythm-note letters are added through
            // AddRhythmNotes, so "b", "c" and "d" mean rhythm notes here rather than the tone
            // table's pitches.
            lst = MMLSymbols.Rhythm;
            (lst as MMLSymbolList_Rhythm).AddRhythmNotes(new[] { "b", "c", "d", "s", "h", "m", "n", "o" },
                HighlightColor.Note);
            lst.Add("r", CommandId.Rest, HighlightColor.Rest);        // 休符
            lst.Add("&", CommandId.Tie, HighlightColor.Rest);
            lst.Add("x", CommandId.RepeatNote, HighlightColor.Rest);   // 繰り返し
            lst.Add("l", CommandId.NoteValue, HighlightColor.NoteControl);
            lst.Add("$", CommandId.DeployMacro, HighlightColor.Symbol);
            lst.Add("q", CommandId.Velocity, HighlightColor.NoteControl);
            lst.Add("v", CommandId.Volume, HighlightColor.NoteControl);
            lst.Add("p", CommandId.Pan, HighlightColor.NoteControl);
            lst.Add("t", CommandId.Tempo, HighlightColor.NoteControl);
            lst.Add("E", CommandId.Expression, HighlightColor.TrackControl);
            lst.Add("V", CommandId.SyntonicLevel, HighlightColor.TrackControl);
            lst.Add("M", CommandId.Modulation, HighlightColor.TrackControl);
            lst.Add("{", CommandId.TupletStart, HighlightColor.Symbol);
            lst.Add("}", CommandId.InlineBlockEnd, HighlightColor.Symbol);
            lst.Add("y", CommandId.ControlChange, HighlightColor.TrackControl);
            // "S" is SetRhythmNoteNumber only in the rhythm table; in the header it is H_SubTrack.
            lst.Add("S", CommandId.SetRhythmNoteNumber, HighlightColor.Symbol);
            lst.Add("Port", CommandId.Port, HighlightColor.TrackControl);
            lst.Add("P", CommandId.PitchBend, HighlightColor.TrackControl);
            lst.Add("[", CommandId.RepeatStart, HighlightColor.Symbol);
            lst.Add("]", CommandId.RepeatEnd, HighlightColor.Symbol);
            lst.Add(":", CommandId.RepeatExit, HighlightColor.Symbol);
            lst.Add("_", CommandId.SetRehearsalMark, HighlightColor.Symbol);
            lst.Add("J", CommandId.JumpRehearsalMark, HighlightColor.Symbol);
            lst.Add("R", CommandId.GoBack, HighlightColor.Rest);
            lst.Add(";", CommandId.Comment, HighlightColor.Comment);
            lst.Add("@", CommandId.ProgramChange, HighlightColor.TrackControl);
            lst.Add("BR", CommandId.PitchBendRange, HighlightColor.TrackControl);
            lst.Add("CH", CommandId.Channel, HighlightColor.TrackControl);
            lst.Add("??", CommandId.PlayTo, HighlightColor.SystemControl);
            lst.Add("?", CommandId.PlayFrom, HighlightColor.SystemControl);
        }

    }
}
