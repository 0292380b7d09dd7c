/*
 * Byte codes for event kinds: EventType labels stored events, and the internal SMFEventType covers
 * MIDI file events, adding separate note-off and pitch-bend kinds.
 */
namespace ElveLio.MusicData
{
	public enum EventType : byte
	{
		End = 0x00,
		Port = 0x01,
		Channel = 0x02,
		Tempo = 0x03,
		TimeSignature = 0x04,
		NoteOn = 0x05,
		ProgramChange = 0x06,
		Control = 0x07,
		ControlOnTime = 0x08,
	}

	enum SMFEventType : byte
	{
		End = 0x00,
		Port = 0x01,
		Channel = 0x02,
		Tempo = 0x03,
		TimeSignature = 0x04,
		NoteOn = 0x05,
		NoteOff = 0x06,
		ProgramChange = 0x07,
		PitchBend = 0x08,
		ControlChange = 0x09,
	}


}
