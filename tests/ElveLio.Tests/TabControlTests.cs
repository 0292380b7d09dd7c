/*
 * Checks that TabControlEx moves a dropped tab page to the target tab's index, both leftward and
 * rightward. A subclass calls OnDragDrop directly with the page as the drag data.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ElveLio.Tests
{
	public class TabControlTests
	{
		class Tabs : TabControlEx
		{
			// Drops the page as Mono may: after the drag gesture has already ended.
			internal void Drop(int dragged, int target)
			{
				Rectangle rect = GetTabRect(target);
				// The drop point is the centre of the target tab, in screen coordinates.
				Point point = PointToScreen(new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
				OnDragDrop(new DragEventArgs(new DataObject(TabPages[dragged]), 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.None));
			}
		}

		[Fact]
		public void DroppedTabTakesTheTargetsPlaceEitherWay()
		{
			using (var form = new Form())
			{
				var tabs = new Tabs { Dock = DockStyle.Fill };
				tabs.TabPages.AddRange(new[] { "unit1", "a", "b", "c" }.Select(name => new TabPage(name)).ToArray());
				form.Controls.Add(tabs);
				form.Show();

				tabs.Drop(2, 1);
				tabs.Drop(3, 1);
				// [unit1 a b c] becomes [unit1 b a c] after b is dropped on a, then [unit1 c b a]
				// after c is dropped on b.
				Assert.Equal("unit1 c b a", string.Join(" ", tabs.TabPages.Cast<TabPage>().Select(page => page.Text)));
				// Dragged rightward, unit1 lands at the last index, 3.
				tabs.Drop(0, 3);
				Assert.Equal("c b a unit1", string.Join(" ", tabs.TabPages.Cast<TabPage>().Select(page => page.Text)));
			}
		}
	}
}
