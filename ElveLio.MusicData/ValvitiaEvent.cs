using System;

namespace ElveLio.MusicData
{
	/// <summary>
	/// One event of a track. Tick is where it sounds, after the addition tick and never negative;
	/// OriginalTick is where it was written, adjust ticks after Tick. Id orders the events that share
	/// a tick.
	/// </summary>
	public struct ValvitiaEvent
	{
		public EventType Type { get; }
		public long Tick { get; }
		public int Id { get; }
		public long OriginalTick { get; }

		/// <summary>
		/// Payload by kind: NoteOn (velocity, length), Control (code, value), ControlOnTime (code,
		/// final value, length), ProgramChange (program), Tempo (microseconds per quarter),
		/// TimeSignature (numerator, denominator), Port and Channel (value).
		/// </summary>
		internal Note Note;
		internal int Value1, Value2, Value3;

		internal ValvitiaEvent(EventType type, long tick, int id, int adjust, int value1 = 0, int value2 = 0, int value3 = 0)
		{
			Type = type;
			Tick = tick;
			Id = id;
			OriginalTick = tick + adjust;
			Note = default;
			Value1 = value1;
			Value2 = value2;
			Value3 = value3;
		}
	}

	public static class ValvitiaEvent_NoteOn
	{
		public static ValvitiaEvent Create(long tick, int id, int adjust, Note note, int length, int velocity)
		{
			return new ValvitiaEvent(EventType.NoteOn, tick, id, adjust, velocity, length) { Note = note };
		}

		/// <summary>
		/// The note, how far its tick was adjusted, and its length.
		/// </summary>
		public static (Note, int, int) Read(ref ValvitiaEvent ev)
		{
			return (ev.Note, (int)(ev.OriginalTick - ev.Tick), ev.Value2);
		}

		/// <summary>
		/// Lengthens the note, as a tie does.
		/// </summary>
		public static void AddNoteValue(ref ValvitiaEvent ev, int length)
		{
			ev.Value2 += length;
		}
	}

	public static class ValvitiaEvent_Control
	{
		/// <summary>
		/// control is a controller number, or ControlCode.PitchBend / ControlCode.PitchBendRange.
		/// </summary>
		public static ValvitiaEvent Create(long tick, int id, int adjust, int control, int value)
		{
			return new ValvitiaEvent(EventType.Control, tick, id, adjust, control, value);
		}
	}

	public static class ValvitiaEvent_ControlOnTime
	{
		/// <summary>
		/// Moves the control from its last value to final over length ticks.
		/// </summary>
		public static ValvitiaEvent Create(long tick, int id, int adjust, int control, int final, int length)
		{
			return new ValvitiaEvent(EventType.ControlOnTime, tick, id, adjust, control, final, length);
		}
	}

	public static class ValvitiaEvent_ProgramChange
	{
		public static ValvitiaEvent Create(long tick, int id, int adjust, int program)
		{
			return new ValvitiaEvent(EventType.ProgramChange, tick, id, adjust, program);
		}
	}

	public static class ValvitiaEvent_Tempo
	{
		/// <summary>
		/// Kept as microseconds per quarter note, computed from the BPM with its decimals.
		/// </summary>
		public static ValvitiaEvent Create(long tick, int id, decimal bpm)
		{
			return new ValvitiaEvent(EventType.Tempo, tick, id, 0, (int)Math.Round(60000000m / bpm));
		}
	}

	public static class ValvitiaEvent_TimeSignature
	{
		public static ValvitiaEvent Create(long tick, int id, int numerator, int denominator)
		{
			return new ValvitiaEvent(EventType.TimeSignature, tick, id, 0, numerator, denominator);
		}
	}

	public static class ValvitiaEvent_Port
	{
		public static ValvitiaEvent Create(long tick, int id, int port)
		{
			return new ValvitiaEvent(EventType.Port, tick, id, 0, port);
		}
	}

	public static class ValvitiaEvent_Channel
	{
		public static ValvitiaEvent Create(long tick, int id, int channel)
		{
			return new ValvitiaEvent(EventType.Channel, tick, id, 0, channel);
		}
	}

	public static class ValvitiaEvent_End
	{
		public static ValvitiaEvent Create(long tick, int id)
		{
			return new ValvitiaEvent(EventType.End, tick, id, 0);
		}
	}
}
