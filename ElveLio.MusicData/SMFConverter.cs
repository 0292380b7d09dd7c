using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ElveLio.MusicData
{
	/// <summary>
	/// A MIDI event at an absolute tick. Value holds a short message (status | data1 &lt;&lt; 8 |
	/// data2 &lt;&lt; 16) or the value of a meta event; Value2 the time signature's denominator or
	/// a note-off's note length.
	/// </summary>
	internal struct SMFEvent
	{
		internal long Tick;
		internal SMFEventType Type;
		internal int Value, Value2;

		internal SMFEvent(long tick, SMFEventType type, int value, int value2 = 0)
		{
			Tick = tick;
			Type = type;
			Value = value;
			Value2 = value2;
		}

		internal bool IsShortMessage => Type >= SMFEventType.NoteOn;
	}

	/// <summary>
	/// Writes the finalized tracks of a sequence as a format 1 Standard MIDI File.
	/// </summary>
	public class SMFConverter
	{
		public byte[] SMFBinary { get; private set; }

		public void Clear()
		{
			SMFBinary = null;
		}

		public void Convert(ValvitiaSequence sequence, bool multi)
		{
			var tracks = sequence.FinalizedTracks;
			var chunks = new byte[tracks.Length][];
			if (multi) Parallel.For(0, tracks.Length, i => chunks[i] = WriteTrack(Expand(tracks[i])));
			else for (int i = 0; i < tracks.Length; i++) chunks[i] = WriteTrack(Expand(tracks[i]));

			var stream = new MemoryStream();
			stream.Write(new byte[] { (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6, 0, 1 }, 0, 10);
			WriteBigEndian(stream, tracks.Length, 2);
			WriteBigEndian(stream, sequence.TimeBase, 2);
			foreach (var chunk in chunks)
			{
				stream.Write(chunk, 0, chunk.Length);
			}
			SMFBinary = stream.ToArray();
		}

		/// <summary>
		/// The track's events as MIDI events on its channel, in time order with note-offs before the
		/// other events of their tick, closed by one End event that comes last.
		/// </summary>
		internal static List<SMFEvent> Expand(ValvitiaTrack track)
		{
			int channel = 0;
			foreach (var ev in track.Sequence)
			{
				if (ev.Type == EventType.Channel) channel = ev.Value1;
			}
			int message(int status, int data1, int data2 = 0) => status | channel | data1 << 8 | data2 << 16;
			int bend(int value) => message(0xE0, (value + 8192) & 0x7F, (value + 8192) >> 7);

			var list = new List<SMFEvent>();
			void add(long tick, SMFEventType type, int value, int value2 = 0) => list.Add(new SMFEvent(tick, type, value, value2));
			void control(long tick, int code, int value)
			{
				if (code == ControlCode.PitchBend) add(tick, SMFEventType.PitchBend, bend(value));
				else add(tick, SMFEventType.ControlChange, message(0xB0, code, value));
			}

			var last = new Dictionary<int, int>();
			long end = 0;
			foreach (var ev in track.Sequence)
			{
				switch (ev.Type)
				{
					case EventType.NoteOn:
						if (ev.Note.Id == 255) break;
						add(ev.Tick, SMFEventType.NoteOn, message(0x90, ev.Note.Id, ev.Value1));
						add(ev.Tick + ev.Value2, SMFEventType.NoteOff, message(0x80, ev.Note.Id), ev.Value2);
						break;
					case EventType.Control:
						if (ev.Value1 == ControlCode.PitchBendRange)
						{
							// Registered parameter 0, the bend range, in semitones.
							control(ev.Tick, 101, 0);
							control(ev.Tick, 100, 0);
							control(ev.Tick, 6, ev.Value2);
							break;
						}
						control(ev.Tick, ev.Value1, ev.Value2);
						last[ev.Value1] = ev.Value2;
						break;
					case EventType.ControlOnTime:
						// One event on each tick where the value steps, from the last value to the final one.
						int from = last.TryGetValue(ev.Value1, out int v) ? v : DefaultValue(ev.Value1);
						int previous = from, steps = Math.Max(ev.Value3, 1);
						for (int i = 1; i <= steps; i++)
						{
							int value = (int)(from + (long)(ev.Value2 - from) * i / steps);
							if (value == previous) continue;
							control(ev.Tick + (long)i * ev.Value3 / steps, ev.Value1, value);
							previous = value;
						}
						last[ev.Value1] = ev.Value2;
						break;
					case EventType.ProgramChange:
						add(ev.Tick, SMFEventType.ProgramChange, message(0xC0, ev.Value1));
						break;
					case EventType.Tempo:
						add(ev.Tick, SMFEventType.Tempo, ev.Value1);
						break;
					case EventType.TimeSignature:
						add(ev.Tick, SMFEventType.TimeSignature, ev.Value1, ev.Value2);
						break;
					case EventType.Port:
						add(ev.Tick, SMFEventType.Port, ev.Value1);
						break;
					case EventType.End:
						end = ev.Tick;
						break;
				}
			}

			// OrderBy is stable: the events of one tick keep their order, note-offs first.
			var sorted = list.OrderBy(e => e.Tick).ThenBy(e => e.Type == SMFEventType.NoteOff ? 0 : 1).ToList();
			sorted.Add(new SMFEvent(Math.Max(end, sorted.Count > 0 ? sorted[sorted.Count - 1].Tick : 0), SMFEventType.End, 0));
			return sorted;
		}

		/// <summary>
		/// The value a control has before the track sets it.
		/// </summary>
		private static int DefaultValue(int control)
		{
			switch (control)
			{
				case ControlCode.Volume: return 100;
				case ControlCode.Pan: return 64;
				case ControlCode.Expression: return 127;
				default: return 0;
			}
		}

		private static byte[] WriteTrack(List<SMFEvent> events)
		{
			var body = new MemoryStream();
			long tick = 0;
			foreach (var ev in events)
			{
				WriteVariableLength(body, ev.Tick - tick);
				tick = ev.Tick;
				if (ev.IsShortMessage)
				{
					// Program changes carry one data byte, the other messages two.
					int length = ev.Type == SMFEventType.ProgramChange ? 2 : 3;
					for (int i = 0; i < length; i++) body.WriteByte((byte)(ev.Value >> (8 * i)));
					continue;
				}
				switch (ev.Type)
				{
					case SMFEventType.Tempo:
						body.Write(new byte[] { 0xFF, 0x51, 3 }, 0, 3);
						WriteBigEndian(body, ev.Value, 3);
						break;
					case SMFEventType.TimeSignature:
						int power = 0;
						while (1 << power < ev.Value2) power++;
						body.Write(new byte[] { 0xFF, 0x58, 4, (byte)ev.Value, (byte)power, 24, 8 }, 0, 7);
						break;
					case SMFEventType.Port:
						body.Write(new byte[] { 0xFF, 0x21, 1, (byte)ev.Value }, 0, 4);
						break;
					case SMFEventType.End:
						body.Write(new byte[] { 0xFF, 0x2F, 0 }, 0, 3);
						break;
				}
			}

			var chunk = new MemoryStream();
			chunk.Write(new byte[] { (byte)'M', (byte)'T', (byte)'r', (byte)'k' }, 0, 4);
			WriteBigEndian(chunk, (int)body.Length, 4);
			body.WriteTo(chunk);
			return chunk.ToArray();
		}

		private static void WriteBigEndian(Stream stream, int value, int bytes)
		{
			for (int i = bytes - 1; i >= 0; i--) stream.WriteByte((byte)(value >> (8 * i)));
		}

		private static void WriteVariableLength(Stream stream, long value)
		{
			// Seven bits a byte, the highest first; every byte but the last has its top bit set.
			int shift = 0;
			while (value >> (shift + 7) > 0) shift += 7;
			for (; shift > 0; shift -= 7) stream.WriteByte((byte)(0x80 | (value >> shift) & 0x7F));
			stream.WriteByte((byte)(value & 0x7F));
		}
	}
}
