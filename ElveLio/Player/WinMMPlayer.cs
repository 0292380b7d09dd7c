using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ElveLio.MusicData;

namespace ElveLio.Player
{
	/// <summary>
	/// Plays a finalized sequence in time on the MIDI ports, on a thread of its own.
	/// </summary>
	public class WinMMPlayer : IDisposable
	{
		/// <summary>
		/// The open device of each port; IntPtr.Zero where a port has none.
		/// </summary>
		public IntPtr[] Ports { get; set; } = new IntPtr[0];

		private ManualResetEvent _stop;
		private Thread _thread;

		public void Initialize()
		{
			_stop = new ManualResetEvent(false);
		}

		/// <summary>
		/// Plays from PlayFrom to PlayTo or the end, starting over when already playing. The settings
		/// before PlayFrom are sent at once; the notes before it are not played.
		/// </summary>
		public void Play(ValvitiaSequence sequence)
		{
			Stop();
			var tempos = new List<(long Tick, int Tempo)>();
			var messages = new List<(long Tick, int Port, int Message)>();
			long end = 0;
			foreach (var track in sequence.FinalizedTracks)
			{
				var events = SMFConverter.Expand(track);
				int port = events.Find(ev => ev.Type == SMFEventType.Port).Value;
				foreach (var ev in events)
				{
					if (ev.Type == SMFEventType.Tempo) tempos.Add((ev.Tick, ev.Value));
					if (ev.Type == SMFEventType.End) end = Math.Max(end, ev.Tick);
					// At PlayTo only the notes that end there are still turned off.
					if (!ev.IsShortMessage || ev.Tick > sequence.PlayTo || ev.Tick == sequence.PlayTo && ev.Type != SMFEventType.NoteOff) continue;
					// A note that starts before PlayFrom is left out, its note-off with it.
					if (ev.Type == SMFEventType.NoteOn && ev.Tick < sequence.PlayFrom) continue;
					if (ev.Type == SMFEventType.NoteOff && ev.Tick - ev.Value2 < sequence.PlayFrom) continue;
					messages.Add((Math.Max(ev.Tick, sequence.PlayFrom), port, ev.Value));
				}
			}
			tempos.Sort((a, b) => a.Tick.CompareTo(b.Tick));

			// Milliseconds from the start of the song, through the tempo changes (120 BPM before the first).
			double milliseconds(long tick)
			{
				double ms = 0;
				long at = 0;
				int tempo = 500000;
				foreach (var change in tempos)
				{
					if (change.Tick >= tick) break;
					ms += (change.Tick - at) * tempo / 1000.0 / sequence.TimeBase;
					at = change.Tick;
					tempo = change.Tempo;
				}
				return ms + (tick - at) * tempo / 1000.0 / sequence.TimeBase;
			}
			double start = milliseconds(sequence.PlayFrom);

			// OrderBy is stable: the messages of one tick keep the order of their tracks.
			var schedule = messages.OrderBy(m => m.Tick).Select(m => (milliseconds(m.Tick) - start, m.Port, m.Message)).ToList();
			double finish = milliseconds(Math.Max(sequence.PlayFrom, Math.Min(end, sequence.PlayTo))) - start;
			var ports = Ports;

			_stop.Reset();
			_thread = new Thread(() => Run(schedule, finish, ports)) { IsBackground = true };
			_thread.Start();
		}

		private void Run(List<(double Time, int Port, int Message)> schedule, double finish, IntPtr[] ports)
		{
			var clock = Stopwatch.StartNew();
			bool wait(double time) => _stop.WaitOne(Math.Max(0, (int)(time - clock.Elapsed.TotalMilliseconds)));
			try
			{
				foreach (var (time, port, message) in schedule)
				{
					if (wait(time)) return;
					if (port < ports.Length && ports[port] != IntPtr.Zero) WinMM.midiOutShortMsg(ports[port], (uint)message);
				}
				wait(finish);
			}
			finally
			{
				AllNotesOff(ports);
			}
		}

		/// <summary>
		/// Control change 123 on every channel of every open port.
		/// </summary>
		private static void AllNotesOff(IntPtr[] ports)
		{
			foreach (var handle in new HashSet<IntPtr>(ports))
			{
				if (handle == IntPtr.Zero) continue;
				for (int channel = 0; channel < 16; channel++) WinMM.midiOutShortMsg(handle, (uint)(0xB0 | channel | 123 << 8));
			}
		}

		/// <summary>
		/// Stops at once; the playing thread turns all notes off before it ends.
		/// </summary>
		public void Stop()
		{
			if (_thread == null) return;
			_stop.Set();
			_thread.Join();
			_thread = null;
		}

		public void Dispose()
		{
			Stop();
			_stop?.Dispose();
		}
	}
}
