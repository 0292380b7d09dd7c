/*
 * Gives the tests one way to build projects and read results back. Each string becomes a unit, and
 * the project runs pass 1, pass 2 and finalize, with false passed to each. Notes and Events pick a
 * finalized track by id, and Errors formats the errors of both passes. Parallel runs are off for
 * the assembly, since tests share the static settings made here and change the thread culture and
 * an environment variable.
 */
using System.Linq;
using ElveLio.MML;
using ElveLio.MusicData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElveLio.Tests
{
	/// <summary>
	/// Compiles MML the way the program does: unit documents made by UnitDocumentAzuki, the symbol
	/// tables from ProfileMML.
	/// </summary>
	static class TestMml
	{
		static TestMml()
		{
			// These run once, before the first member is used, so every test compiles with Azuki
			// documents and the default symbol tables.
			Project.CreateDocument = () => new UnitDocumentAzuki();
			new ProfileMML().SetDefault();
		}

		internal static Project Compile(params string[] units)
		{
			var project = Project.CreateNewProject();
			var root = project.ItemTree;
			// A new project's root is cleared so that only the given units are compiled; they are
			// named unit1, unit2 and so on.
			root.ClearChild();
			for (int i = 0; i < units.Length; i++) root.AddChild(ProjectItems.CreateUnit("unit" + (i + 1), units[i]));
			project.ItemTree = root;
			project.CompilePass1(false);
			project.CompilePass2(false);
			project.CompileFinalize(false);
			return project;
		}

		internal static IProjectItem Unit(string name, string text)
		{
			return ProjectItems.CreateUnit(name, text);
		}

		internal static ValvitiaEvent[] Events(Project project, int track, EventType type)
		{
			// Single throws unless exactly one finalized track has the id.
			return project.Sequence.FinalizedTracks.Single(t => t.Id == track).Sequence.Where(e => e.Type == type).ToArray();
		}

		/// <summary>
		/// (note number, tick, length, velocity) of each note of a track.
		/// </summary>
		internal static (int, long, int, int)[] Notes(Project project, int track)
		{
			return Events(project, track, EventType.NoteOn).Select(e =>
			{
				// Read gives the note and its length; the velocity is the event's Value1.
				var (note, _, length) = ValvitiaEvent_NoteOn.Read(ref e);
				return (note.NoteNumber, e.Tick, length, e.Value1);
			}).ToArray();
		}

		internal static string Errors(Project project)
		{
			return string.Join("; ", project.ErrorsPass1.Concat(project.ErrorsPass2).Select(e => $"{e.Command.Info.Line}:{e.Command.Info.Char} {e.Message}"));
		}
	}
}
