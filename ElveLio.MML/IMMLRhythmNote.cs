/*
 * Extends IMMLSymbol with an integer Id.
 */
namespace ElveLio.MML
{
    public interface IMMLRhythmNote : IMMLSymbol
    {
        int Id { get; }
    }
}
