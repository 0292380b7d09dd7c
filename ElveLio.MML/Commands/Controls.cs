/*
 * Parses the arguments of the octave, key shift, gate time, velocity, channel, port, program,
 * controller, volume, expression and pan commands from MML text, then applies them in the second
 * compile pass. Parse runs first and stores the arguments in fields; Pass2Compile then reads them.
 * Some commands only change per-track state that later notes read, such as octave, key shift, gate
 * time and velocity. The others append an event to track.Valvitia, with a tick from
 * GetAdjustedTick and an id taken from track.EventId++. Every Pass2Compile here returns false.
 */
using ElveLio.MusicData;

namespace ElveLio.MML.Commands
{
	internal class Octave : Command
	{
		int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// The range 0 to 10 matches the bounds that OctaveInc and OctaveDec check, so an
			// absolute octave never starts out of range.
			_value = mml.GetIntRangeNotNull(0, 10);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.Octave = _value;
			return false;
		}
	}

	/// <summary>
	/// Octave is kept in 0 to 10; stepping outside fails compilation.
	/// </summary>
	internal class OctaveInc : Command
	{
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// The octave is incremented before the check, so the track's Octave already holds 11
			// when the exception is thrown.
			track.Octave++;
			if (track.Octave > 10)
			{
				throw new MMLException(this, "オクターブが範囲外になりました。");
			}
			return false;
		}
	}

	internal class OctaveDec : Command
	{
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// As with OctaveInc, the octave is decremented first, so it holds -1 when the
			// exception is thrown.
			track.Octave--;
			if (track.Octave < 0)
			{
				throw new MMLException(this, "オクターブが範囲外になりました。");
			}
			return false;
		}
	}

	/// <summary>
	/// A one-time shift, cleared by the next note or rest.
	/// </summary>
	internal class OctaveIncOnce : Command
	{
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.OctaveOnce++;
			return false;
		}
	}

	/// <summary>
	/// This is the counterpart of OctaveIncOnce. Repeated use adds up, so two in a row lower
	/// OctaveOnce by 2.
	/// </summary>
	internal class OctaveDecOnce : Command
	{
		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.OctaveOnce--;
			return false;
		}
	}

	internal class KeyShift : Command
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// The shift is signed, so its range spans two octaves either way from unshifted.
			_value = mml.GetSignedIntRangeNotNull(-24, 24);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			track.KeyShift = _value;
			return false;
		}
	}

	internal class GateTime : Control
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			// The per-note form is tried first. When it matches, no plain value is read, and
			// Pass2Compile passes _onnotes on through ControlMode.
			if (ParseOnNote(mml, 0, 5000))
			{
				return;
			}

			mml.SkipWhiteSpace();
			_value = mml.GetIntRangeNotNull(0, 5000);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// Gate time only changes track state and emits no event. A ControlMode other than None
			// or OnNote does nothing here.
			switch (ControlMode)
			{
				case Mode.None:
					track.GateTime.SetValue(_value);
					break;
				case Mode.OnNote:
					track.GateTime.SetOnNote(_onnotes);
					break;
			}
			return false;
		}

	}

	internal class Velocity : Control
	{
		internal int _value;

		internal override void Parse(MMLBase mml)
		{
			if (ParseOnNote(mml, 1, 127))
			{
				return;
			}

			mml.SkipWhiteSpace();
			// Zero is excluded, so the plain form always gives a sounding velocity from 1 to 127.
			_value = mml.GetIntRangeNotNull(1, 127);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			switch (ControlMode)
			{
				case Mode.None:
					track.Velocity.SetValue(_value);
					break;
				case Mode.OnNote:
					track.Velocity.SetOnNote(_onnotes);
					break;
			}
			return false;
		}

	}

	internal class Channel : Command
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// Written as 1 to 16 but stored as 0 to 15.
			_value = mml.GetIntRangeNotNull(1, 16) - 1;
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// Channel and port may each be set once per track, at tick 0.
			if (track.IsSetChannel)
			{
				throw new MMLException(this, "チャンネルは複数回指定できません。");
			}

			// Negative id offsets for channel and port events, separate from other event ids.
			var valvitia = ValvitiaEvent_Channel.Create(0, track.EventId++ - 190000000, _value);
			track.Valvitia.Add(ref valvitia);
			// The flag is set only after the event is added, so a second Channel command on the
			// same track throws instead of adding another event.
			track.IsSetChannel = true;
			return false;
		}

	}

	internal class Port : Command
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// The port number is stored as written, with no shift like the one Channel applies.
			_value = mml.GetIntRangeNotNull(0, 63);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			if (track.IsSetPort)
			{
				throw new MMLException(this, "Portは複数回指定できません。");
			}

			var valvitia = ValvitiaEvent_Port.Create(0, track.EventId++ - 200000000, _value);
			track.Valvitia.Add(ref valvitia);
			track.IsSetPort = true;
			return false;
		}

	}

	internal class ProgramChange : Command
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// Written as 1 to 128 and emitted as 0 to 127.
			_value = mml.GetIntRangeNotNull(1, 128);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			// The event takes both the tick and its adjustment from the track's current position.
			var tick = track.GetAdjustedTick();
			// Subtracting 1 maps the written range onto 0 to 127, so a written 1 becomes program
			// 0.
			var valvitia = ValvitiaEvent_ProgramChange.Create(tick.Tick, track.EventId++, tick.Adjust, _value - 1);
			track.Valvitia.Add(ref valvitia);

			return false;  // 次符にチャンネル等を引き継ぐためにステートは残す
		}

	}

	internal class ControlChange : Command
	{
		private int _control;
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			mml.SkipWhiteSpace();
			// The controller number comes first, then a comma, then the value. Without the comma,
			// parsing stops with an exception.
			_control = mml.GetIntRangeNotNull(0, 127);
			mml.SkipWhiteSpace();
			if (!mml.IsChar(','))
			{
				throw new MMLException("パラメータが足りません。");
			}
			mml.SkipWhiteSpace();
			_value = mml.GetIntRangeNotNull(0, 127);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			var tick = track.GetAdjustedTick();
			var valvitia = ValvitiaEvent_Control.Create(tick.Tick, track.EventId++, tick.Adjust, _control, _value);
			track.Valvitia.Add(ref valvitia);
			return false;  // 次符にチャンネル等を引き継ぐためにステートは残す
		}
	}

	internal class Volume : Control
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			// A timed form is tried first. If it matches, the plain value is never read and
			// Pass2Compile emits a ramp to _finalvalue.
			if (ParseOnTime(mml, 0, 127))
			{
				return;
			}

			mml.SkipWhiteSpace();
			_value = mml.GetIntRangeNotNull(0, 127);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			var tick = track.GetAdjustedTick();
			ValvitiaEvent valvitia;
			switch (ControlMode)
			{
				case Mode.None:
					// Without a timed form, a single controller event sets the volume at once.
					valvitia = ValvitiaEvent_Control.Create(tick.Tick, track.EventId++, tick.Adjust, ControlCode.Volume, _value);
					track.Valvitia.Add(ref valvitia);
					break;
				case Mode.OnTime:
					// Controller 7 over time: ramps to the final value across one note value.
					valvitia = ValvitiaEvent_ControlOnTime.Create(tick.Tick, track.EventId++, tick.Adjust, ControlCode.Volume, _finalvalue, CalcNoteValue(track.NoteValue, track.Global.TimeBase));
					track.Valvitia.Add(ref valvitia);
					break;
			}
			return false;  // 次符にチャンネル等を引き継ぐためにステートは残す
		}
	}

	internal class Expression : Control
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			if (ParseOnTime(mml, 0, 127))
			{
				return;
			}

			mml.SkipWhiteSpace();
			_value = mml.GetIntRangeNotNull(0, 127);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			var tick = track.GetAdjustedTick();
			ValvitiaEvent valvitia;
			switch (ControlMode)
			{
				case Mode.None:
					// Same single-event path as Volume, using the expression controller.
					valvitia = ValvitiaEvent_Control.Create(tick.Tick, track.EventId++, tick.Adjust, ControlCode.Expression, _value);
					track.Valvitia.Add(ref valvitia);
					break;
				case Mode.OnTime:
					// Controller 11 over time, as for volume.
					valvitia = ValvitiaEvent_ControlOnTime.Create(tick.Tick, track.EventId++, tick.Adjust, ControlCode.Expression, _finalvalue, CalcNoteValue(track.NoteValue, track.Global.TimeBase));
					track.Valvitia.Add(ref valvitia);
					break;
			}
			return false;  // 次符にチャンネル等を引き継ぐためにステートは残す
		}
	}

	internal class Pan : Control
	{
		private int _value;

		internal override void Parse(MMLBase mml)
		{
			if (ParseOnTime(mml, 0, 127))
			{
				return;
			}

			mml.SkipWhiteSpace();
			_value = mml.GetIntRangeNotNull(0, 127);
		}

		internal override bool Pass2Compile(Pass2TrackData track)
		{
			var tick = track.GetAdjustedTick();
			ValvitiaEvent valvitia;
			switch (ControlMode)
			{
				case Mode.None:
					// Same single-event path as Volume, using the pan controller.
					valvitia = ValvitiaEvent_Control.Create(tick.Tick, track.EventId++, tick.Adjust, ControlCode.Pan, _value);
					track.Valvitia.Add(ref valvitia);
					break;
				case Mode.OnTime:
					// Controller 10 over time, as for volume.
					valvitia = ValvitiaEvent_ControlOnTime.Create(tick.Tick, track.EventId++, tick.Adjust, ControlCode.Pan, _finalvalue, CalcNoteValue(track.NoteValue, track.Global.TimeBase));
					track.Valvitia.Add(ref valvitia);
					break;
			}
			return false;  // 次符にチャンネル等を引き継ぐためにステートは残す
		}
	}
}
