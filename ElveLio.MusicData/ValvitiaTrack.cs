/*
 * Holds one track's events in insertion order, copies them into a sorted Sequence when finalized,
 * and finds the notes sounding at a given step.
 */
using System;
using System.Collections.Generic;

namespace ElveLio.MusicData
{
	public class ValvitiaTrack
	{
		public int Id { get; set; }
		readonly List<ValvitiaEvent> _list = new List<ValvitiaEvent>();
		public ValvitiaEvent[] Sequence { get; private set; }

		public void Add(ref ValvitiaEvent ev)
		{
			_list.Add(ev);
		}

		public int LastIndex => _list.Count - 1;

		public ValvitiaEvent this[int index]
		{
			get { return _list[index]; }
			set { _list[index] = value; }
		}

		public void FinalizeData()
		{
			Sequence = _list.ToArray();

			// Sorts by Tick and breaks ties by Id, so events on the same tick keep a fixed order.
			// Later edits through the indexer do not reach this copy.
			Array.Sort(Sequence, (ValvitiaEvent a, ValvitiaEvent b) => a.Tick != b.Tick ? (a.Tick > b.Tick ? 1 : -1) : a.Id - b.Id);
		}

		internal class Comparer : IComparer<ValvitiaTrack>
		{
			public int Compare(ValvitiaTrack x, ValvitiaTrack y) => x.Id - y.Id;
		}

		internal List<Note> CollectNotes(long step)
		{
			List<Note> notes = new List<Note>();
			for(int j = 0; j < _list.Count; j++)
			{
				ValvitiaEvent ev = _list[j];
				if (ev.Type != EventType.NoteOn) continue;
				(Note note, int adjust, int length) = ValvitiaEvent_NoteOn.Read(ref ev);
				// Notes with Id 255 are skipped. A note sounds from OriginalTick up to, but not
				// including, OriginalTick plus length, so 480 and 240 cover steps 480 to 719.
				if(note.Id != 255 && step >= ev.OriginalTick && step < ev.OriginalTick + length)
				{
					notes.Add(note);
				}
			}
			return notes;
		}
	}
}
