/*
 * Checks the compiled events themselves: notes, tempo and time signature, ties and shifted ticks,
 * the ordering done by ValvitiaTrack.FinalizeData, and which notes Project.CollectNotes reports as
 * sounding at a tick.
 */
using System.Linq;
using ElveLio.MML;
using ElveLio.MusicData;
using Xunit;

namespace ElveLio.Tests
{
	public class MusicDataTests
	{
		[Fact]
		public void CompilesNotesTempoAndTimeSignature()
		{
			var project = TestMml.Compile("TimeBase 480\nT: t120 TS4/4 r1 r1\nT1: o4 l4 cdef g2 r2");

			Assert.Equal(CompileProgress.AllDone, project.CompileProgress);
			// Here o4 c is note 48. At TimeBase 480, l4 is 480 ticks and g2 is 960.
			Assert.Equal(new[] { (48, 0L, 480, 100), (50, 480L, 480, 100), (52, 960L, 480, 100), (53, 1440L, 480, 100), (55, 1920L, 960, 100) }, TestMml.Notes(project, 1));
			// Tempo is in microseconds per quarter: 60,000,000 / 120 = 500000.
			Assert.Equal(500000, TestMml.Events(project, -1, EventType.Tempo).Single().Value1);
			var signature = TestMml.Events(project, -1, EventType.TimeSignature).Single();
			Assert.Equal((0L, 4, 4), (signature.Tick, signature.Value1, signature.Value2));

			// A decimal tempo keeps its '.' as the decimal point under a culture that writes a comma.
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// de-DE writes a decimal comma. A result of 60,000,000 / 62.5 = 960000 shows the '.'
			// was still read as the decimal point.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				Assert.Equal(960000, TestMml.Events(TestMml.Compile("T: t62.5"), -1, EventType.Tempo).Single().Value1);
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void TieLengthensTheNoteAndAdditionTickKeepsTheWrittenTick()
		{
			Assert.Equal(new[] { (60, 0L, 960, 100) }, TestMml.Notes(TestMml.Compile("T1: c&4"), 1));

			var note = TestMml.Events(TestMml.Compile("T1: r192 #-30 c"), 1, EventType.NoteOn).Single();
			// r192 is 1920 / 192 = 10 ticks. #-30 moves the played Tick, here to 0, while
			// OriginalTick keeps the written 10.
			Assert.Equal((0L, 10L), (note.Tick, note.OriginalTick));
		}

		[Fact]
		public void FinalizeOrdersByTickThenId()
		{
			var track = new ValvitiaTrack { Id = 1 };
			foreach (var (tick, id) in new[] { (5L, 2), (5L, 1), (3L, 0) })
			{
				var ev = ValvitiaEvent_End.Create(tick, id);
				track.Add(ref ev);
			}
			track.FinalizeData();
			// Equal ticks fall back to id order: after (3,0), the pair (5,2), (5,1) becomes (5,1),
			// (5,2).
			Assert.Equal(new[] { (3L, 0), (5L, 1), (5L, 2) }, track.Sequence.Select(e => (e.Tick, e.Id)));
		}

		[Fact]
		public void SoundingNotesAreAHalfOpenSpanWithoutUnplayableNotes()
		{
			// c sounds on 0..479, d and the unplayable o10b (131) from 480; track 2 doubles d.
			var project = TestMml.Compile("T1: c d o10b\nT2: r d");

			Assert.Equal(new[] { 60 }, project.CollectNotes(479).Select(n => n.NoteNumber));
			// Both tracks hold 62 at 480, yet the result has it once. c is gone because its span
			// ends before 480.
			Assert.Equal(new[] { 62 }, project.CollectNotes(480).Select(n => n.NoteNumber));
			Assert.Empty(project.CollectNotes(960));
			Assert.Equal(255, Note.Tone(6, 0, 10, 0).Id);
			Assert.Equal((1, 1, 5), Note.Rhythm(63).GetValues());
		}
	}
}
