/*
 * Compiles MML through TestMml and checks the finished sequence. One test sends every symbol of
 * the tables through both passes and the finalize step. The others each pin one rule: tuplet
 * splitting, repeat exits, macros, sub-tracks, special-track voicing, jumps, system-line errors,
 * and solo or mute. Results are read back per track id through TestMml.Notes and TestMml.Events,
 * so an expected tuple is either (note number, tick, length, velocity) or an event's values.
 */
using System.Linq;
using ElveLio.MML;
using ElveLio.MusicData;
using Xunit;

namespace ElveLio.Tests
{
	public class CompilerTests
	{
		[Fact]
		public void EverySymbolOfEveryTableCompiles()
		{
			// Each string is one line of a single unit. The line after End must cause no error,
			// since the assertions below find none.
			var project = TestMml.Compile(string.Join("\n",
				"; every symbol",
				"TimeBase 480",
				"SMF \"all\"",
				"Solo 1,2,3,10",
				"Mute 9",
				"? 0",
				"?? 100000",
				"T$m: c d",
				"R$k: b s",
				"T: t120 TS4/4 l4 r x2 [2 r : r] _A JA ? ?? ; tempo",
				"T1: o4 l8 c d e f g a b r & x ` c \" c > c < c $m q100 Q80 v100 p64 t120 E100 V5 M10 {ceg}4 y1,2 Port0 P100 [3 c:d] _A JA R #0 @1 BR2 CH1 Key0 ? ?? ;",
				"S: c",
				"TP2,3: c e g",
				": d f a",
				"R10: Sb36 b c d s h m n o r & x l4 $k q100 v100 p64 t120 E100 V5 M10 {bb}4 y1,2 Port0 P0 [2 b:c] _A JA R @1 BR2 CH10 ? ?? ;",
				"End",
				"not parsed"));

			// Errors joins pass-1 and pass-2 errors as "line:char message", so an empty string
			// means neither pass reported one.
			Assert.Equal("", TestMml.Errors(project));
			Assert.Equal(CompileProgress.AllDone, project.CompileProgress);
			Assert.Equal("all", project.SMFName);
			// The marks and jumps, "?" and "??" of the tracks: play from the latest start, to the first end.
			Assert.Equal((2400L, 1920L), (project.Sequence.PlayFrom, project.Sequence.PlayTo));

			// Sub-track c, the scale at l8 o4, the octave moves, the macro, then the gate time of 80 on a
			// tuplet and a repeat.
			Assert.Equal(new[] { 60, 48, 50, 52, 53, 55, 57, 59, 60, 36, 60, 48, 48, 50, 48, 52, 55, 48, 50, 48, 50, 48 },
				TestMml.Notes(project, 1).Select(n => n.Item1));
			// With Q80 the lengths are gate times. A tuplet third of a quarter is 480 / 3 = 160,
			// and 80 percent of it gives 128; an eighth of 240 gives 192.
			Assert.Equal(new[] { 480, 240, 128, 192 }, TestMml.Notes(project, 1).Select(n => n.Item3).Distinct());
			// The pairs are (controller, value) in the order written: v100, p64, E100, M10 and
			// y1,2 give controllers 7, 10, 11, 1 and 1.
			var controls = TestMml.Events(project, 1, EventType.Control).Select(e => (e.Value1, e.Value2));
			Assert.Equal(new[] { (-999, 2), (7, 100), (10, 64), (11, 100), (1, 10), (1, 2), (-99, 100) }, controls);
			Assert.Single(TestMml.Events(project, 1, EventType.ProgramChange));
			Assert.Single(TestMml.Events(project, 1, EventType.Tempo));

			// The special tracks share the chord's notes; the rhythm track plays b as note 36, the rest as 60.
			Assert.Equal(new[] { 64, 62, 69 }, TestMml.Notes(project, 2).Select(n => n.Item1));
			Assert.Equal(new[] { 60, 67, 65 }, TestMml.Notes(project, 3).Select(n => n.Item1));
			Assert.Equal(new[] { 36, 60, 60, 60, 60, 60, 60, 60, 36 }, TestMml.Notes(project, 10).Select(n => n.Item1).Take(9));
			// CH10 is stored zero-based, so the channel event holds 9.
			Assert.Equal(9, TestMml.Events(project, 10, EventType.Channel).Single().Value1);
		}

		[Fact]
		public void AnUnknownSymbolIsAnErrorAtItsLineAndColumn()
		{
			var project = TestMml.Compile("T: t120\nT1: cz");

			Assert.Equal(CompileProgress.Pass1Error, project.CompileProgress);
			var error = project.ErrorsPass1.Single().Command.Info;
			Assert.Equal((1, 5), (error.Line, error.Char));
		}

		[Fact]
		public void TupletSplitsItsLengthAndGivesTheRemainderToTheFirstNotes()
		{
			// 480 / 7 is 68 with remainder 4, so the first four notes get 69 ticks and the last
			// three get 68, 480 in all.
			Assert.Equal(new[] { 69, 69, 69, 69, 68, 68, 68 }, TestMml.Notes(TestMml.Compile("T1: {ccccccc}4"), 1).Select(n => n.Item3));
			// The repeat inside the braces counts as its passes: c d d share 480 as three notes of
			// 160, and e follows at 480.
			Assert.Equal(new[] { 0L, 160, 320, 480 }, TestMml.Notes(TestMml.Compile("T1: {c[2 d]}4 e"), 1).Select(n => n.Item2));
		}

		[Fact]
		public void RepeatExitLeavesTheLastPass()
		{
			// On the third pass the part after ':' is skipped, giving c d c d c and then e.
			Assert.Equal(new[] { 60, 62, 60, 62, 60, 64 }, TestMml.Notes(TestMml.Compile("T1: [3 c:d] e"), 1).Select(n => n.Item1));
		}

		[Fact]
		public void MacrosExpandAndSelfReferenceStopsAtTheNestingLimit()
		{
			// Two expansions give c d twice. A macro that names itself must end in the nesting
			// error, and an unknown name must give its own error.
			Assert.Equal(new[] { 60, 62, 60, 62 }, TestMml.Notes(TestMml.Compile("T$m: c d\nT1: $m $m"), 1).Select(n => n.Item1));
			Assert.Contains("マクロのネストが深すぎる", TestMml.Errors(TestMml.Compile("T$m: c $m\nT1: $m")));
			Assert.Contains("未定義のマクロ", TestMml.Errors(TestMml.Compile("T1: $none")));
		}

		[Fact]
		public void SubTrackPlaysFromTheStartOfTheMainLineAndRestoresIt()
		{
			var notes = TestMml.Notes(TestMml.Compile("T1: c d\nS: l8 o4 e\nT1: f"), 1);
			// S starts again at tick 0 with its own l8 o4, so e is 52 for 240 ticks. The later T1
			// line goes on at 960 with T1's l4 and octave. The tuples sort by tick, so e comes
			// first.
			Assert.Equal(new[] { (52, 0L, 240), (60, 0L, 480), (62, 480L, 480), (65, 960L, 480) }, notes.Select(n => (n.Item1, n.Item2, n.Item3)));
		}

		[Fact]
		public void SpecialTracksTakeTheTrackThatHoldsThePitchElseTheLeastRecent()
		{
			// Both c go to track 3, which already holds 60. e goes to track 2, the track used
			// least recently.
			var project = TestMml.Compile("TP2,3: c c e");
			Assert.Equal(new[] { (60, 0L), (60, 480L) }, TestMml.Notes(project, 3).Select(n => (n.Item1, n.Item2)));
			Assert.Equal(new[] { (64, 960L) }, TestMml.Notes(project, 2).Select(n => (n.Item1, n.Item2)));
		}

		[Fact]
		public void JumpGoesToTheMarkOfTheSameCount()
		{
			var project = TestMml.Compile("T1: c _A d _A e\nT2: JA c JA d");
			// The _A marks stand at 480 and 960. The first JA goes to the first mark and the
			// second JA to the second, so c and d start there.
			Assert.Equal(new[] { 480L, 960L }, TestMml.Notes(project, 2).Select(n => n.Item2));
			Assert.Contains("未定義のリハーサルマーク", TestMml.Errors(TestMml.Compile("T1: JB c")));
		}

		[Fact]
		public void SystemRulesReportTheirErrors()
		{
			// A 3/4 bar is 1440 ticks. After r4 the change at 480 falls mid-bar, while r2. (960 +
			// 480) reaches the next bar before TS4/4.
			Assert.Contains("小節の先頭", TestMml.Errors(TestMml.Compile("T: r4 TS3/4")));
			Assert.Equal("", TestMml.Errors(TestMml.Compile("T: TS3/4 r2. TS4/4")));
			Assert.Contains("SMF指定が重複", TestMml.Errors(TestMml.Compile("SMF \"a\"\nSMF \"b\"")));
		}

		[Fact]
		public void SoloKeepsItsTracksAndMuteDropsItsTracks()
		{
			var solo = TestMml.Compile("Solo 1\nT1: c\nT2: d");
			// Track -1, where the T line's tempo goes, is kept under both solo and mute.
			Assert.Equal(new[] { -1, 1 }, solo.Sequence.FinalizedTracks.Select(t => t.Id));
			var mute = TestMml.Compile("Mute 2\nT: t120\nT1: c\nT2: d\nT3: e");
			Assert.Equal(new[] { -1, 1, 3 }, mute.Sequence.FinalizedTracks.Select(t => t.Id));
		}
	}
}
