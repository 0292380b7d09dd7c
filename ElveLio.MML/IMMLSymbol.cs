/*
 * A named symbol with its highlight colour, plus a factory that creates the matching Command.
 */
namespace ElveLio.MML
{
    public interface IMMLSymbol
    {
        string Symbol { get; }
        HighlightColor Color { get; }
        Command Create();
    }
}
