/*
 * Shows a project item tree as tree nodes whose Name and Text are the item's name and whose Tag is
 * the item, and writes the node order back into the items on request. Nodes can be moved by
 * dragging: OnItemDrag brackets the blocking DoDragDrop with the helper's Begin and End, drag-over
 * marks the drop spot with a bar drawn in owner-draw mode, and drop inserts a copy of the dragged
 * node and removes the original. The root node cannot be collapsed or dragged, folder icons follow
 * expand and collapse, and a double left click asks Commander to open the node's item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElveLio.MML;

namespace ElveLio
{
	internal class TreeViewProject : TreeView
	{
		#region ドラッグ＆ドロップのユーティリティクラス。
		internal class DragDropHelper
		{
			private enum TargetMode
			{
				None,
				Prev,
				Next
			};

			/// <summary>
			/// Node the drop marker is drawn on; _mode tells whether the bar sits on its top edge
			/// (Prev) or bottom edge (Next).
			/// </summary>
			private TreeNode _target = null;
			private TargetMode _mode = TargetMode.None;
			private Brush _brushTarget;
			private Brush _brushFore;

			internal TreeView Owner { get; set; } = null;

			/// <summary>
			/// True only between Begin and End; OnDrawNode hands drawing to the helper only then.
			/// </summary>
			internal bool IsActive { get; private set; } = false;

			internal Color TargetColor { get; set; } = Color.Lime;

			/// <summary>
			/// Brushes are created for each drag and disposed in End, so DrawNode must run only
			/// while IsActive.
			/// </summary>
			internal void Begin()
			{
				_brushTarget = new SolidBrush(TargetColor);
				_brushFore = new SolidBrush(Owner.ForeColor);
				IsActive = true;
			}

			internal void End()
			{
				_mode = TargetMode.None;
				_target = null;
				_brushTarget.Dispose();
				_brushFore.Dispose();
				IsActive = false;
			}

			internal void DrawNode(DrawTreeNodeEventArgs e)
			{
				// The selected node, normally the one being dragged, keeps default drawing.
				if (!e.Node.IsSelected && e.Node == _target)
				{
					var bound = _target.Bounds;
					if (_mode == TargetMode.Next)
					{
						// Example: with bounds Y 40 and height 18, Prev fills Y 40–43 and Next
						// fills Y 54–57.
						bound.Y = bound.Y + bound.Height - 4;
					}
					bound.Height = 4;
					e.Graphics.FillRectangle(_brushTarget, bound);
					// The text is drawn after the bar so the caption stays visible over it.
					e.Graphics.DrawString(e.Node.Text, Owner.Font,
						_brushFore, e.Bounds.Location);
				}
				else
				{
					e.DrawDefault = true;
				}
			}

			internal void DragOver(DragEventArgs e)
			{
				// ターゲットのノードを調べる。
				var pt = Owner.PointToClient(new Point(e.X, e.Y));
				var target = Owner.GetNodeAt(pt);
				// OnMouseDown selects the pressed node, so hovering over the dragged node itself
				// shows no marker.
				if (target == null || target == Owner.SelectedNode)
				{
					SetMode(null, TargetMode.None);
					return;
				}

				// 前後どちらに移動するか。
				var mode = CheckTargetPoint(target, pt.Y);
				// トップだった場合は強制的に下にする。
				if (target == Owner.Nodes[0])
				{
					// A drop on the root inserts at its first child, so the marker goes below it.
					mode = TargetMode.Next;
				}

				SetMode(target, mode);
			}

			internal bool DragDrop(DragEventArgs e)
			{
				if (!e.Data.GetDataPresent(typeof(TreeNode)))
					return false;

				// ドラッグ中のノードを取得する。
				var drag = (TreeNode)e.Data.GetData(typeof(TreeNode));

				// ドロップ先のノードを調べる。
				var pt = Owner.PointToClient(new Point(e.X, e.Y));
				var drop = Owner.GetNodeAt(pt);

				// ドラッグのノードがドロップか、
				// さらにドロップが子ならキャンセル。
				if (drop == drag)
					return false;
				// IsChildNode(drag, drop) is true when drag is an ancestor of drop, so a node
				// cannot go into its own subtree; past this point a clone carrying the subtree and
				// Tag is inserted, and the original is removed only afterwards.
				if (null != drop && IsChildNode(drag, drop))
					return false;

				// ドロップのノードにドラッグのノードのコピーを挿入する。
				var newnode = (TreeNode)drag.Clone();

				// 挿入する。
				if (drop == null)
				{
					// どのノードにも属していない場合はトップに挿入する。
					Owner.Nodes[0].Nodes.Add(newnode);
				}
				else if (drop == Owner.Nodes[0])
				{
					// トップの場合は一番最初に挿入する。
					drop.Nodes.Insert(0, newnode);
				}
				else
				{
					// Uses the same half split as the marker in DragOver.
					if (CheckTargetPoint(drop, pt.Y) == TargetMode.Prev)
					{
						// ドロップのノードの前に挿入する。
						drop.Parent.Nodes.Insert(drop.Index, newnode);
					}
					else if (drop.Tag is FolderItem)
					{
						// フォルダーのノードなら子の一番最初に挿入する。
						drop.Nodes.Insert(0, newnode);
					}
					else
					{
						// ドロップのノードの下に挿入する。
						drop.Parent.Nodes.Insert(drop.Index + 1, newnode);
					}
				}

				// 選択する。
				Owner.SelectedNode = newnode;

				// drag を削除する。
				drag.Remove();

				// フォルダーの場合はオープンする。
				if (newnode.Tag is FolderItem)
				{
					newnode.Expand();
				}

				return true;
			}

			private void SetMode(TreeNode target, TargetMode mode)
			{
				// An unchanged target and side repaint nothing, so a DragOver that moves within
				// the same half causes no invalidation.
				if (_target == target && _mode == mode)
					return;

				if (_target != null && _target != target)
				{
					// The old target is repainted to erase its bar, the new one to show it.
					Owner.Invalidate(_target.Bounds);
				}
				_target = target;
				_mode = mode;
				if (target != null)
				{
					Owner.Invalidate(target.Bounds);
				}
			}

			private static TargetMode CheckTargetPoint(TreeNode target, int Y)
			{
				// Example: with Bounds Y 40 and height 18, a pointer at Y 49 or more gives Next,
				// and Y 40 to 48 gives Prev.
				if (Y - target.Bounds.Y >= target.Bounds.Height / 2)
					return TargetMode.Next;
				return TargetMode.Prev;
			}
		}

		#endregion

		private readonly DragDropHelper _ddhelp;

		internal TreeViewProject()
		{
			var imageList = new ImageList();
			imageList.Images.Add("project",
				Properties.Resources.ProjectFilterFile_16x);
			imageList.Images.Add("folder_open",
				Properties.Resources.FolderOpened_grey_16x);
			imageList.Images.Add("folder_close",
				Properties.Resources.FolderClosed_grey_16x);
			imageList.Images.Add("code",
				Properties.Resources.Code_16x);
			this.ImageList = imageList;
			// OwnerDrawText routes node text through OnDrawNode, where the drop marker is painted.
			this.DrawMode = TreeViewDrawMode.OwnerDrawText;
			this.AllowDrop = true;

			_ddhelp = new DragDropHelper
			{
				Owner = this,
				TargetColor = Color.LightGreen
			};
		}

		internal void SetContent(IProjectItem tree)
		{
			this.BeginUpdate();
			// The view is rebuilt from scratch with one root node, and BeginUpdate holds
			// repainting until the rebuild is done.
			this.Nodes.Clear();
			var node = CreateTreeNode(tree);
			this.Nodes.Add(node);
			collect(tree, node.Nodes);
			node.Expand();
			this.EndUpdate();

			void collect(IProjectItem items, TreeNodeCollection nodes)
			{
				foreach (var item in items.GetChildren())
				{
					var item2 = CreateTreeNode(item);
					nodes.Add(item2);
					collect(item, item2.Nodes);
				}
			}
		}

		/// <summary>
		/// Clears each item's children and re-adds them in display order, so moves and deletions
		/// made only in the view reach the items; the root item is returned.
		/// </summary>
		internal IProjectItem GetContent()
		{
			var tree = Nodes[0].Tag as IProjectItem;
			collect(tree, Nodes[0].Nodes);
			return tree;

			void collect(IProjectItem item, TreeNodeCollection nodes)
			{
				item.ClearChild();
				foreach (TreeNode node in nodes)
				{
					var item2 = node.Tag as IProjectItem;
					item.AddChild(item2);
					// Only folders are descended, so a unit node's child nodes are never read.
					if (item2 is FolderItem)
					{
						collect(item2, node.Nodes);
					}
				}
			}
		}

		private static void SetImage(TreeNode node, string key)
		{
			node.ImageKey = key;
			node.SelectedImageKey = key;
		}

		/// <summary>
		/// Name is also the key that PanelProject's Validator searches with Nodes.Find; an item of
		/// any other type gets no image key.
		/// </summary>
		internal static TreeNode CreateTreeNode(IProjectItem item)
		{
			var node = new TreeNode
			{
				Name = item.Name,
				Text = item.Name,
				Tag = item
			};

			switch (item)
			{
			case RootItem _:
				SetImage(node, "project");
				break;

			case Unit _:
				SetImage(node, "code");
				break;

			case FolderItem _:
				SetImage(node, "folder_close");
				break;
			}
			return node;
		}

		/// <summary>
		/// Follows LastNode down from the root, whether or not nodes are expanded, to reach the
		/// bottom node of the whole tree.
		/// </summary>
		internal TreeNode GetLastNode()
		{
			var node = Nodes[0];
			DescendToLastNode(ref node);
			return node;
		}

		protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			if (e.Node == Nodes[0])
			{
				// The root always stays expanded.
				e.Cancel = true;
			}
			if (e.Node.Tag is FolderItem)
				SetImage(e.Node, "folder_close");
			base.OnBeforeCollapse(e);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			if (e.Node.Tag is FolderItem)
				SetImage(e.Node, "folder_open");
			base.OnBeforeExpand(e);
		}

		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			base.OnDrawNode(e);
			if (_ddhelp.IsActive)
				_ddhelp.DrawNode(e);
			else
				e.DrawDefault = true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			TreeNode node = GetNodeAt(e.Location);
			// Any button selects the node under the pointer, or clears the selection over empty
			// space, so menu commands act on what was clicked.
			SelectedNode = node;
			if (node != null && e.Button == MouseButtons.Left && e.Clicks > 1)
			{
				Commander.OpenUnit(SelectedNode.Tag as IProjectItem);
			}
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			// ドラッグ＆ドロップを開始する。
			_ddhelp.Begin();
			{
				// DoDragDrop を呼ぶと「LeftMouseButtonUp」メッセージを検出するまで
				// DoDragDrop が実行された所で待機する。
				// Desktopへドロップされた時は DragDropEffects.None を返す。
				DoDragDrop(e.Item, DragDropEffects.Move | DragDropEffects.Scroll);
			}
			// End runs once DoDragDrop returns, and Refresh then repaints every node without the
			// marker.
			_ddhelp.End();
			this.Refresh();
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);

			// ドラッグ元のデータを取得する。
			if (e.Data.GetDataPresent(typeof(TreeNode)) &&
				(TreeNode)e.Data.GetData(typeof(TreeNode)) != Nodes[0])
			{
				// Reached only for TreeNode data other than the root node, so the root can never
				// be dragged.
				e.Effect = DragDropEffects.Move;
				_ddhelp.DragOver(e);
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			if (_ddhelp.DragDrop(e))
			{
				// Commander is told of the change only when a node was actually moved.
				Commander.ChangedProjectTree();
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Walks up from target and returns true when node is any ancestor of it. Example: for Root
		/// &gt; F &gt; U, IsChildNode(F, U) is true and IsChildNode(U, F) is false.
		/// </summary>
		internal static bool IsChildNode(TreeNode node, TreeNode target)
		{
			if (node == target.Parent)
				return true;
			if (target.Parent == null)
				return false;
			return IsChildNode(node, target.Parent);
		}

		private static void DescendToLastNode(ref TreeNode node)
		{
			if (node.LastNode != null)
			{
				node = node.LastNode;
				DescendToLastNode(ref node);
			}
		}
	}
}
