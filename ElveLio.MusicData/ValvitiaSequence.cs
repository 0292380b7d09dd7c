/*
 * Collects tracks keyed by Id, then copies them into an Id-ordered array and sorts each track's
 * events, one track at a time or in parallel. Note lookup at a step reads the tracks' unsorted
 * lists, so it does not need finalizing first.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElveLio.MusicData
{
	public class ValvitiaSequence
	{

		public int TimeBase { get; set; } = 480;

		public long PlayTo { get; set; } = long.MaxValue;

		public ValvitiaTrack[] FinalizedTracks { get; private set; }

		public bool IsReady => FinalizedTracks != null;


		public long PlayFrom { get; set; }

		readonly SortedDictionary<int, ValvitiaTrack> _tracks = new SortedDictionary<int, ValvitiaTrack>();

		

		public void AddTrack(ValvitiaTrack track)
		{
			// Throws if a track with the same Id was already added.
			_tracks.Add(track.Id, track);
		}

		public void FinalizeData(bool multi)
		{
			FinalizedTracks = _tracks.Values.ToArray();

			if (multi) System.Threading.Tasks.Parallel.ForEach(FinalizedTracks, (ValvitiaTrack track) => track.FinalizeData());
			else foreach (var track in FinalizedTracks) track.FinalizeData();

		}

		public Note[] CollectNotes(long step)
		{
			SortedSet<Note> collected = new SortedSet<Note>();
			foreach (ValvitiaTrack track in _tracks.Values)
			{
				foreach (Note note in track.CollectNotes(step))
				{
					// Notes that compare equal across tracks are kept only once.
					collected.Add(note);
				}
			}
			return collected.ToArray();
		}

	}
}
