/*
 * Hosts the project tree view inside a parent control and gives it a right-click menu to open,
 * add, rename and delete units and folders. Name input goes through TextBoxDialog with Validator,
 * which rejects empty names, names containing '&' and names already present under the root node.
 * Edits are applied to the tree nodes first and then reported to Commander, which also opens
 * units. A dirty flag is shown by appending a marker to the root node's text, while the root
 * node's Name keeps the plain project name.
 */
using System;
using System.Windows.Forms;
using ElveLio.MML;

namespace ElveLio
{
	public class PanelProject
	{
		private readonly TreeViewProject _view;
		/// <summary>
		/// Mirrors the marker on the root node; SetProject resets it directly without touching the
		/// node text, because the rebuilt root node carries no marker.
		/// </summary>
		private bool _dirty = false;

		public bool IsDirty
		{
			get => _dirty;
			set => SetDirty(value);
		}

		public PanelProject(Control parent)
		{
			_view = new TreeViewProject
			{
				Dock = DockStyle.Fill,
				ShowRootLines = false
			};
			parent.Controls.Add(_view);

			CreateSubMenu(_view);
		}

		private void CreateSubMenu(Control parent)
		{
			var menu = new ContextMenuStrip();
			menu.Items.Add("開く", null, this.Event_OpenUnit);
			menu.Items.Add("ユニットを追加", null, this.Event_NewUnit);
			menu.Items.Add("フォルダーを追加", null, this.Event_NewFolder);
			menu.Items.Add("名前変更", null, this.Event_RenameUnit);
			menu.Items.Add("削除", null, this.Event_DeleteItem);
			parent.ContextMenuStrip = menu;
		}

		public void SetProject(IProjectItem root)
		{
			_dirty = false;
			_view.SetContent(root);
		}

		public IProjectItem GetProjectTree()
		{
			return _view.GetContent();
		}

		public void SetProjectName(string name)
		{
			// Name must change too, since SetDirty rebuilds the root text from Name.
			_view.Nodes[0].Text = name;
			_view.Nodes[0].Name = name;
		}

		/// <summary>
		/// With no selection the node goes last under the root; on the root or a folder it becomes
		/// the first child; on a unit it follows that unit among its siblings.
		/// </summary>
		private void InsertNewNode(TreeNode newnode, TreeNode target)
		{
			if (target == null)
			{
				_view.Nodes[0].Nodes.Add(newnode);
			}
			else if (target == _view.Nodes[0] || target.Tag is FolderItem)
			{
				target.Nodes.Insert(0, newnode);
			}
			else
			{
				target.Parent.Nodes.Insert(target.Index + 1, newnode);
			}
		}

		/// <summary>
		/// Returns null when the name is acceptable, otherwise the message that TextBoxDialog shows
		/// while it disables OK.
		/// </summary>
		private string Validator(string text)
		{
			if (text.Length == 0)
				return "無名にはできません。";
			if (text.IndexOf('&') != -1)
				return "\"&&\"を含めることはできません。";

			// Find matches node Name keys through the whole subtree under the root, so a name must
			// be unique across all folders, not just among siblings.
			if (0 != _view.Nodes[0].Nodes.Find(text, true).Length)
				return "すでにある名前はつけられません。";

			return null;
		}

		private void SetDirty(bool dirty)
		{
			// An unchanged value leaves the root text as it is.
			if (_dirty == dirty) return;

			_dirty = dirty;
			var dchar = _dirty ? " *" : null;
			_view.Nodes[0].Text = _view.Nodes[0].Name + dchar;
		}

		private void Event_OpenUnit(object sender, EventArgs e)
		{
			if (_view.SelectedNode == null) return;
			Commander.OpenUnit(_view.SelectedNode.Tag as IProjectItem);
		}

		private void Event_NewUnit(object sender, EventArgs e)
		{
			// The selection is captured before the modal dialog opens.
			TreeNode target = _view.SelectedNode;

			using (var dlg = new TextBoxDialog("新しいユニットの名前を入力",
				Control.MousePosition, String.Empty, Validator))
			{
				if (dlg.ShowDialog() == DialogResult.Cancel)
					return;

				var unit = ProjectItems.CreateUnit(dlg.ResultText, String.Empty);
				var newnode = TreeViewProject.CreateTreeNode(unit);
				InsertNewNode(newnode, target);
				_view.SelectedNode = newnode;
				Commander.ChangedProjectTree();
				Commander.OpenUnit(unit);
			}
		}

		private void Event_NewFolder(object sender, EventArgs e)
		{
			TreeNode target = _view.SelectedNode;

			using (var dlg = new TextBoxDialog("新しいフォルダーの名前を入力",
				Control.MousePosition, String.Empty, Validator))
			{
				if (dlg.ShowDialog() == DialogResult.Cancel)
					return;
				var newnode = TreeViewProject.CreateTreeNode(
					ProjectItems.CreateFolder(dlg.ResultText));
				InsertNewNode(newnode, target);
				_view.SelectedNode = newnode;
				Commander.ChangedProjectTree();
			}
		}

		private void Event_DeleteItem(object sender, EventArgs e)
		{
			TreeNode target = _view.SelectedNode;
			// The root node stands for the project itself and is never deleted.
			if (target == null || target == _view.Nodes[0]) return;
			var projitem = target.Tag as IProjectItem;
			// The node is detached first, and its item is then handed to Commander.
			target.Remove();
			Commander.DeleteProjectItem(projitem);
		}

		private void Event_RenameUnit(object sender, EventArgs e)
		{
			TreeNode target = _view.SelectedNode;
			if (target == null || target == _view.Nodes[0]) return;
			// The dialog starts with the current name, which Validator finds in the tree, so OK
			// stays disabled until the text changes.
			using (var dlg = new TextBoxDialog("新しい名前を入力",
				Control.MousePosition, target.Name, Validator))
			{
				if (dlg.ShowDialog() == DialogResult.Cancel)
					return;
				// The old name is read before the node is renamed, so both names can be passed to
				// Commander.
				string oldname = target.Name;
				string newname = dlg.ResultText;
				// Node key, caption and the item's name are all set to the new name, matching how
				// CreateTreeNode builds nodes.
				target.Name = newname;
				target.Text = newname;
				(target.Tag as IProjectItem).Name = newname;
				Commander.RenameProjectItem(oldname, newname);
			}
		}
	}
}
