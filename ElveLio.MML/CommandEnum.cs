/*
 * Declares the shared enumerations for the MML parser. HighlightColor is a byte-sized colour per
 * character that Parse methods pass to SetColor. CommandId gives each command kind its own
 * identifier. BlockType tells block commands apart, so that an end command can check it closes the
 * right kind of block.
 */
namespace ElveLio.MML
{
    /// <summary>
    /// コマンドのカラーリング
    /// </summary>
    public enum HighlightColor : byte
    {
        None = 0,
        Error,
        Comment,
        Int,
        Float,
        Symbol,
        Note,
        Rest,
        NoteControl,
        TrackControl,
        SystemControl,
        /// <summary>
        /// Twelve pitch-class colours, one per semitone from C up to B, with sharps marked by an
        /// "s" suffix.
        /// </summary>
        Note_C,
        Note_Cs,
        Note_D,
        Note_Ds,
        Note_E,
        Note_F,
        Note_Fs,
        Note_G,
        Note_Gs,
        Note_A,
        Note_As,
        Note_B,
    }

    /// <summary>
    /// 全てのコマンド識別子
    /// </summary>
    public enum CommandId
    {
        /// <summary>
        /// Only Null and EndOfLine have fixed values. Every later member takes the previous value
        /// plus one, so inserting a member renumbers all the members after it.
        /// </summary>
        Null = 0,
        EndOfLine = 1,
        Comment,
        TimeBase,
        Solo,
        Mute,
        SetSmf,
        End,
        Sys_PlayFrom,
        Sys_PlayTo,
        H_Default,
        H_Track,
        H_SpecialTrack,
        H_RhythmTrack,
        H_SubTrack,
        H_SubTrackEnd,
        ToneMacro,
        RhythmMacro,
        TupletStart,
        InlineBlockEnd,
        RepeatStart,
        RepeatEnd,
        RepeatExit,
        Tempo,
        TimeSignature,
        SetRehearsalMark,
        JumpRehearsalMark,
        DeployMacro,
        Port,
        Channel,
        NoteC,
        NoteD,
        NoteE,
        NoteF,
        NoteG,
        NoteA,
        NoteB,
        RhythmNote,
        SetRhythmNoteNumber,
        Rest,
        GoBack,
        RepeatNote,
        Tie,
        NoteValue,
        AdditionTick,
        Octave,
        OctaveInc,
        OctaveDec,
        OctaveIncOnce,
        OctaveDecOnce,
        KeyShift,
        GateTime,
        Velocity,
        ProgramChange,
        ControlChange,
        Volume,
        Expression,
        Pan,
        Modulation,
        PitchBend,
        PitchBendRange,
        PlayFrom,
        PlayTo,
        SyntonicLevel,
    }

    /// <summary>
    /// H_SubTrack reports SubTrack and Macro reports Macro here. H_SubTrackEnd compares its
    /// parent's Type against SubTrack.
    /// </summary>
    internal enum BlockType
    {
        None = 0,
        SubTrack,
        Repeat,
        Tuplet,
        Macro
    }
}
