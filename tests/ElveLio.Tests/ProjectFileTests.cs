/*
 * Saves a project with ProjectFile.Save and loads it back through a temporary file. It compares
 * the item tree, written as a name string, and the unit texts. One test instead checks that
 * PanelProject returns the root of a tree view that has been scrolled.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElveLio.MML;
using Xunit;

namespace ElveLio.Tests
{
	public class ProjectFileTests
	{
		static string Tree(IProjectItem item)
		{
			// Folders list their children in parentheses, as in "first,folder(inner),last".
			return item.Name + (item is FolderItem ? "(" + string.Join(",", item.GetChildren().Select(Tree)) + ")" : "");
		}

		static Project SaveAndLoad(IProjectItem[] items)
		{
			// Compile with no units yields an empty root, so only the given items are saved.
			var project = TestMml.Compile();
			var root = project.ItemTree;
			foreach (var item in items) root.AddChild(item);
			// As in TestMml.Compile, the edited root is assigned back to ItemTree.
			project.ItemTree = root;
			project.FilePath = Path.Combine(Path.GetTempPath(), "project.umml");
			ProjectFile.Save(project);
			var loaded = ProjectFile.Load(project.FilePath);
			File.Delete(project.FilePath);
			return loaded;
		}

		[Fact]
		public void SavedProjectLoadsWithItsTreeAndTexts()
		{
			var folder = ProjectItems.CreateFolder("folder");
			folder.AddChild(TestMml.Unit("inner", "T1: c d\nT1: e"));
			var loaded = SaveAndLoad(new[] { TestMml.Unit("first", "T: t120"), folder, TestMml.Unit("last", "T2: g") });

			Assert.Equal("first,folder(inner),last", string.Join(",", loaded.ItemTree.GetChildren().Select(Tree)));
			// Line breaks may come back as "\r\n", so they are folded to "\n" before comparing.
			Assert.Equal(new[] { "T: t120", "T1: c d\nT1: e", "T2: g" }, loaded.Units.Select(u => u.Document.Text.Replace("\r\n", "\n")));
			loaded.CompilePass1(false);
			loaded.CompilePass2(false);
			// Without CompileFinalize, the progress stops at Pass2Done.
			Assert.Equal(CompileProgress.Pass2Done, loaded.CompileProgress);
		}

		[Fact]
		public void EmptyUnitsAndEmptyLastLinesSurvive()
		{
			// A null text loads as "", and a trailing "\n" keeps its empty last line.
			var loaded = SaveAndLoad(new[] { TestMml.Unit("empty", null), TestMml.Unit("open", "T1: c\n"), TestMml.Unit("after", "T1: d") });

			Assert.Equal(new[] { "", "T1: c\n", "T1: d" }, loaded.Units.Select(u => u.Document.Text.Replace("\r\n", "\n")));
		}

		[Fact]
		public void ScrolledTreeIsReadBackFromItsRoot()
		{
			var root = TestMml.Compile().ItemTree;
			for (int i = 0; i < 40; i++) root.AddChild(TestMml.Unit("u" + i, "T1: c"));
			using (var form = new Form { Height = 200 })
			{
				var panel = new PanelProject(form);
				panel.SetProject(root);
				form.Show();
				var view = (TreeView)form.Controls[0];
				// With 40 units in a 200-pixel form the view scrolls, so the top node is now the
				// 21st unit rather than the root.
				view.TopNode = view.Nodes[0].Nodes[20];

				Assert.Same(view.Nodes[0].Nodes[20], view.TopNode);
				Assert.Same(root, panel.GetProjectTree());
				Assert.Equal(40, root.GetChildren().Count());
			}
		}
	}
}
