/*
 * One note-value term: a mode pairing add or subtract with a Default, Relative, Absolute or Auto
 * kind, plus its value and dot count.
 */
namespace ElveLio.MML
{
    internal enum NoteValueDataMode
    {
        AddDefault,
        SubDefault,
        AddRelative,
        SubRelative,
        AddAbsolute,
        SubAbsolute,
        AddAuto,
        SubAuto,
    }

    internal struct NoteValueData
    {
        internal NoteValueDataMode Mode;
        internal int Value;
        internal int Dot;
    }
}
