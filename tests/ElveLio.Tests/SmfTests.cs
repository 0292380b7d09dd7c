using System;
using System.Linq;
using ElveLio.MusicData;
using Xunit;

namespace ElveLio.Tests
{
	public class SmfTests
	{
		static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", " ");

		static string Convert(string mml)
		{
			var project = TestMml.Compile(mml);
			Assert.Equal("", TestMml.Errors(project));
			var converter = new SMFConverter();
			converter.Convert(project.Sequence, true);
			return Hex(converter.SMFBinary);
		}

		[Fact]
		public void WritesHeaderTracksDeltaTimesAndEvents()
		{
			string smf = Convert("SMF \"song\"\nT: t120\nT1: CH2 @5 v100 P-8192 c4 vt98,64 d8\nT2: l8 e f");

			Assert.Equal(string.Join(" ",
				"4D 54 68 64 00 00 00 06 00 01 00 03 01 E0",
				"4D 54 72 6B 00 00 00 0B", "00 FF 51 03 07 A1 20", "00 FF 2F 00",
				"4D 54 72 6B 00 00 00 29", "00 C1 04", "00 B1 07 64", "00 E1 00 00", "00 91 3C 64",
				// At tick 480 the note-off comes before the note-on; the volume steps to 99 and 98.
				"83 60 81 3C 00", "00 91 3E 64", "0F B1 07 63", "0F B1 07 62", "81 52 81 3E 00", "00 FF 2F 00",
				"4D 54 72 6B 00 00 00 16", "00 90 40 64", "81 70 80 40 00", "00 90 41 64", "81 70 80 41 00", "00 FF 2F 00"), smf);
		}

		[Fact]
		public void RampsFromTheLastValueAcrossItsLength()
		{
			// From the default volume 100 to 0 over a whole note: one step each time the value changes.
			string smf = Convert("T1: vt0,1 c");
			var steps = Enumerable.Range(0, 100).Select(i => 99 - i).ToArray();
			Assert.Equal(100, steps.Count(v => smf.Contains($"B0 07 {v:X2}")));
			Assert.EndsWith("B0 07 00 00 FF 2F 00", smf);

			// A bend moves from the value last set, -8192 (00 00), to the centre (00 40) in 4 ticks.
			Assert.Contains("00 E0 00 00 00 90 3C 64 01 E0 00 10 01 E0 00 20 01 E0 00 30 01 E0 00 40", Convert("T1: P-8192 Pt0,480 c"));
		}

		[Fact]
		public void WritesMetaEventsAndRegisteredParameters()
		{
			// 150.5 BPM is 398671 microseconds a quarter; 3/8 has the denominator 2^3.
			Assert.Contains("00 FF 51 03 06 15 4F 00 FF 58 04 03 03 18 08", Convert("T: t150.5 TS3/8"));
			Assert.Contains("00 FF 21 01 02", Convert("T1: Port2 c"));
			Assert.Contains("00 B0 65 00 00 B0 64 00 00 B0 06 0C", Convert("T1: BR12 c"));
		}

		[Fact]
		public void LeavesOutUnplayableNotesAndEndsAfterTheLastNoteOff()
		{
			Assert.DoesNotContain("90", Convert("T1: o10 b").Split(new[] { "4D 54 72 6B" }, StringSplitOptions.None)[1]);
			// At gate time 200 the note sounds past the track's end, which moves after it.
			Assert.EndsWith("00 90 3C 64 87 40 80 3C 00 00 FF 2F 00", Convert("T1: Q200 c"));
		}
	}
}
