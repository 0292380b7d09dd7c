/*
 * A single method that acts on the Pass2TrackData being compiled.
 */
namespace ElveLio.MML
{
    interface IRepeatNote
    {
        void RepeatNote(Pass2TrackData track);
    }
}
