/*
 * Compiles three lines into one unit. It checks that the colour classes and the error mark land on
 * the right characters of the Azuki document, and that UnitDocumentAzuki.UnMarkAll removes the
 * marks.
 */
using System.Linq;
using ElveLio.MML;
using Sgry.Azuki;
using Xunit;

namespace ElveLio.Tests
{
	public class DocumentTests
	{
		[Fact]
		public void ColoursAndMarksLandOnTheirLineAndColumnUntilUnMarkAll()
		{
			var project = TestMml.Compile("T: t120\r\nT1: c\nT1: cz");
			var document = ((UnitDocumentAzuki)project.Units[0].Document).Document;

			Assert.Equal(new[] { "T: t120", "T1: c", "T1: cz" }, project.Units[0].Document.GetLines());
			// "c" is column 4 of line 1, after the "\r\n" of line 0.
			Assert.Equal((CharClass)HighlightColor.Note, document.GetCharClass(13));
			Assert.Equal((CharClass)HighlightColor.Error, document.GetCharClass(20));
			Assert.Equal(new[] { 20 }, Enumerable.Range(0, document.Length).Where(i => document.IsMarked(i, 0)));

			UnitDocumentAzuki.UnMarkAll();
			Assert.DoesNotContain(Enumerable.Range(0, document.Length), i => document.IsMarked(i, 0));
		}
	}
}
