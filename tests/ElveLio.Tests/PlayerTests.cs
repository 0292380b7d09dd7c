/*
 * Plays compiled MML through WinMMPlayer into the ports DeviceManager opens. It then reads back
 * the log file named by ELVELIO_MIDI_LOG and checks the hex bytes of each message and when it was
 * sent. Times are checked within a tolerance, because playback runs on real time while the test
 * sleeps.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ElveLio.Player;
using Xunit;

namespace ElveLio.Tests
{
	/// <summary>
	/// Plays through the stand-in MIDI device and reads back what it logged.
	/// </summary>
	public class PlayerTests
	{
		static (double Time, string Message)[] Play(string mml, int milliseconds, Action<WinMMPlayer> during = null)
		{
			var log = Path.GetTempFileName();
			// The log path is set before the ports are opened. Tests of this assembly do not run
			// in parallel, so only one run writes to it at a time.
			Environment.SetEnvironmentVariable("ELVELIO_MIDI_LOG", log);
			using (var manager = new DeviceManager())
			using (var player = new WinMMPlayer())
			{
				player.Initialize();
				player.Ports = manager.Open(manager.GetDeviceNameList());
				player.Play(TestMml.Compile(mml).Sequence);
				Thread.Sleep(milliseconds);
				during?.Invoke(player);
				Thread.Sleep(100);
			}
			// Each line splits into at most three fields: the time is the first, and the message
			// bytes, which contain spaces, stay whole in the third.
			var lines = File.ReadAllLines(log).Select(line => line.Split(new[] { ' ' }, 3)).ToArray();
			File.Delete(log);
			double start = double.Parse(lines[0][0]);
			// Times become offsets from the first logged message.
			return lines.Select(l => (double.Parse(l[0]) - start, l[2])).ToArray();
		}

		static void AssertTimes(double[] expected, (double Time, string Message)[] played, string prefix)
		{
			var times = played.Where(p => p.Message.StartsWith(prefix)).Select(p => p.Time).ToArray();
			Assert.Equal(expected.Length, times.Length);
			// A busy machine may send any message late, the first too, but none early: the start is where the earliest sits.
			double start = times.Select((time, i) => time - expected[i]).Min();
			// For times 5, 255, 510, 760 against 0, 250, 500, 750, the smallest difference is 5.
			// The shifted times 0, 250, 505, 755 each lie within 80 of their expected value.
			for (int i = 0; i < times.Length; i++) Assert.InRange(times[i] - start, expected[i], expected[i] + 80);
		}

		[Fact]
		public void PlaysTheNotesInTimeThenTurnsAllNotesOff()
		{
			// At t240 a quarter lasts 250 ms. o4 c d e f are notes 48, 50, 52, 53 (hex 30, 32, 34,
			// 35) at velocity 100 (hex 64), and 1300 ms covers all four.
			var played = Play("T: t240\nT1: o4 l4 cdef", 1300);

			Assert.Equal(new[] { "90 30 64", "80 30 00", "90 32 64", "80 32 00", "90 34 64", "80 34 00", "90 35 64", "80 35 00" },
				played.Take(8).Select(p => p.Message));
			AssertTimes(new[] { 0.0, 250, 500, 750 }, played, "90");
			// Then controller 7B, all notes off, is sent on each of the 16 channels in order.
			Assert.Equal(Enumerable.Range(0, 16).Select(c => $"B{c:X} 7B 00"), played.Skip(8).Select(p => p.Message));
		}

		[Fact]
		public void StopEndsAtOnceWithAllNotesOff()
		{
			// At t120 a quarter is 500 ms, so by 700 ms two of the 20 notes have started.
			var played = Play("T: t120\nT1: l4 [20 c]", 700, player => player.Stop());

			Assert.Equal(2, played.Count(p => p.Message.StartsWith("90")));
			Assert.Equal(16, played.SkipWhile(p => !p.Message.StartsWith("B")).Count());
		}

		[Fact]
		public void TempoChangesTakeEffectWhereTheyStand()
		{
			// r4 at t240 puts the tempo change at 250 ms. The third c then comes one t480 quarter,
			// 125 ms, later.
			AssertTimes(new[] { 0.0, 250, 375 }, Play("T: t240 r4 t480\nT1: c c c", 700), "90");
		}

		[Fact]
		public void PlaysFromPlayFromWithTheSettingsBeforeItAndStopsAtPlayTo()
		{
			var played = Play("T: t240\nT1: @5 c v90 d ? e f ?? g", 800);

			// Playback starts at e, after sending @5 as program 4 and v90 as volume 5A. c and d
			// are not played, and ?? stops before g.
			Assert.Equal(new[] { "C0 04 00", "B0 07 5A", "90 40 64", "80 40 00", "90 41 64", "80 41 00" }, played.Take(6).Select(p => p.Message));
			AssertTimes(new[] { 0.0, 250 }, played, "90");
			Assert.All(played.Skip(6), p => Assert.Equal("7B 00", p.Message.Substring(3)));
		}
	}
}
