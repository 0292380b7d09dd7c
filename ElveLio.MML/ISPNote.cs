/*
 * Exposes an SPNote and a writable HandlingTrack number; header commands reset mml.SPNotes for SP
 * tone lines.
 */
namespace ElveLio.MML
{
    interface ISPNote
    {
        SPNote SPNote { get; }

        int HandlingTrack { get; set; }
    }
}
