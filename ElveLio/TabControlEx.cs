/*
 * Extends the tab control with drag-to-reorder tabs and a close button drawn on the selected tab
 * and on the tab under the pointer. Mouse and drag overrides forward to the nested DragDropHelper,
 * which remembers the pressed tab, starts a move drag once the pointer leaves a small box around
 * the press, and reorders the pages on drop. After each paint message the close buttons are drawn
 * over the tabs, and a single left release on one raises CloseTab with the page as sender and then
 * removes that page. Right presses record the tab under the pointer in PointingTab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ElveLio
{
	internal class TabControlEx : TabControl
	{
		private class DragDropHelper
		{
			private readonly TabControlEx _owner;
			/// <summary>
			/// Tab under the left press, or null when no gesture is pending; a drag can start only
			/// while it is set.
			/// </summary>
			private TabPage _dragTab = null;
			/// <summary>
			/// Box of SystemInformation.DragSize centred on the press point; the drag starts once
			/// the pointer leaves it.
			/// </summary>
			private Rectangle _dragBox;
			private bool _dragging;

			internal DragDropHelper(TabControlEx owner)
			{
				_owner = owner;
			}

			internal void MouseDown(MouseEventArgs e)
			{
				Size size = SystemInformation.DragSize;
				// Example: with a 4×4 drag size and a press at (50, 10), the box spans x 48–51 and
				// y 8–11.
				int x = e.X - size.Width / 2;
				int y = e.Y - size.Height / 2;
				Point point = new Point(x, y);
				_dragBox = new Rectangle(point, size);
				for (int i = 0; i < _owner.TabCount; ++i)
				{
					if (_owner.GetTabRect(i).Contains(e.X, e.Y))
					{
						_dragTab = _owner.TabPages[i];
						return;
					}
				}
				_dragTab = null;
			}

			internal void MouseMove(MouseEventArgs e)
			{
				// Mono delivers mouse moves during the drag, which must not start another one.
				if (_dragTab == null || _dragging)
					return;

				// A single tab has nothing to reorder, so no drag starts.
				if (_owner.TabCount > 1 &&
					!_dragBox.Contains(e.Location))
				{
					// Under Mono the drop may be handled after DoDragDrop returns, so the drop
					// takes the dragged tab from its own data, and clearing it here ends this
					// gesture.
					_dragging = true;
					_owner.DoDragDrop(_dragTab, DragDropEffects.Move);
					_dragging = false;
					_dragTab = null;
				}
			}

			internal void MouseUp()
			{
				// A release without a drag ends the gesture, so a later move with no button held
				// starts none.
				_dragTab = null;
			}

			internal void DragOver(DragEventArgs e)
			{
				Point point = _owner.PointToClient(new Point(e.X, e.Y));
				// Move is offered only over a tab, and only for TabPage data.
				if (null != _owner.GetTabAt(point) &&
					e.Data.GetDataPresent(typeof(TabPage)))
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}

			internal void DragDrop(DragEventArgs e)
			{
				Point point = _owner.PointToClient(new Point(e.X, e.Y));
				TabPage page = _owner.GetTabAt(point);
				if (null != page &&
					e.Data.GetDataPresent(typeof(TabPage)))
				{
					e.Effect = DragDropEffects.Move;
					TabPage dragTab = (TabPage)e.Data.GetData(typeof(TabPage));
					if (dragTab != page)
					{
						// Instead of moving the dragged page, the pages between it and the target,
						// target included, are taken out and reinserted on its other side, so the
						// dragged page itself stays in the collection.
						List<TabPage> pagesToMove = new List<TabPage>();
						int dragIndex = _owner.TabPages.IndexOf(dragTab);
						int index = _owner.TabPages.IndexOf(page);
						int insertPos;
						// Rightward example: with tabs A B C D and A dropped on C, B and C are
						// removed, leaving A D, then reinserted from index 0, giving B C A D; the
						// dragged tab lands just after the target.
						if (dragIndex < index)
						{
							TabPage p;
							do
							{
								p = _owner.TabPages[dragIndex + 1];
								pagesToMove.Add(p);
								_owner.TabPages.RemoveAt(dragIndex + 1);
							}
							while (p != page);
							insertPos = dragIndex;
						}
						else
						{
							// Leftward example: with D dropped on B, B and C are removed from
							// index 1 until D reaches it, leaving A D, then reinserted from index
							// 2, giving A D B C; the dragged tab takes the target's place, before
							// it.
							while (true)
							{
								TabPage p = _owner.TabPages[index];
								if (p == dragTab)
									break;
								pagesToMove.Add(p);
								_owner.TabPages.RemoveAt(index);
							}
							insertPos = index + 1;
						}
						for (int i = 0; i < pagesToMove.Count; ++i)
						{
							_owner.TabPages.Insert(insertPos + i, pagesToMove[i]);
						}
					}
					else
					{
						e.Effect = DragDropEffects.None;
					}
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
		}

		/// <summary>
		/// Keeps the drag state across the separate mouse and drag overrides.
		/// </summary>
		private readonly DragDropHelper _ddhelp;

		public TabControlEx()
		{
			_ddhelp = new DragDropHelper(this);
			this.AllowDrop = true;
		}

		/// <summary>
		/// Tab under the last right press, or null when that press missed every tab or after the
		/// Apps key is pressed.
		/// </summary>
		internal TabPage PointingTab { get; private set; }

		/// <summary>
		/// Raised just before a tab is removed by its close button, with the TabPage as sender and
		/// empty event args.
		/// </summary>
		internal event EventHandler CloseTab;

		/// <summary>
		/// 指定の位置にあるタブを返す。
		/// </summary>
		public TabPage GetTabAt(Point pt)
		{
			for (int i = 0; i < this.TabCount; i++)
			{
				if (this.GetTabRect(i).Contains(pt))
				{
					return this.TabPages[i];
				}
			}

			// タブの上にない場合は null を返す。
			return null;
		}

		#region タブの閉じるボタン

		/// <summary>
		/// タブの閉じるボタンを描画する。
		/// </summary>
		private void DrawTabCloseButton()
		{
			// Drawing happens on a new Graphics after the base paint, so the buttons sit on top of
			// the tabs the control has drawn.
			using (Graphics gr = this.CreateGraphics())
			{
				// マウスのカーソルの位置を取得する。
				Point pt = this.PointToClient(Cursor.Position);

				// 全てのタブを調べる。
				for (int i = 0; i < this.TabCount; i++)
				{
					// 選択中のタブではなく、マウスのカーソルが重なっていない場合は、
					// 閉じるボタンを描画しない。
					if (i != this.SelectedIndex && !this.GetTabRect(i).Contains(pt))
					{
						continue;
					}

					// 閉じるボタンを描画する。
					Rectangle rc = this.GetTabCloseButtonRect(i);
					ControlPaint.DrawCaptionButton(gr, rc, CaptionButton.Close, ButtonState.Flat);
				}
			}
		}

		/// <summary>
		/// 指定の位置にあるタブの閉じるボタンの領域を返す。
		/// </summary>
		private Rectangle GetTabCloseButtonRect(Point pt, out int index)
		{
			// 全てのタブを調べる。
			for (int i = 0; i < this.TabCount; i++)
			{
				// 閉じるボタンを調べる。
				Rectangle rc = this.GetTabCloseButtonRect(i);
				// The first tab whose button area holds the point wins; when none does, index is
				// -1 and Rectangle.Empty is returned.
				if (rc.Contains(pt))
				{
					// 一致する場合は、その領域を返す。
					index = i;
					return rc;
				}
			}

			// どの閉じるボタンの上にもない場合は、Rectangle.Empty を返す。
			index = -1;
			return Rectangle.Empty;
		}

		/// <summary>
		/// 指定のタブの閉じるボタンの領域を返す。
		/// </summary>
		private Rectangle GetTabCloseButtonRect(int index)
		{
			// タブの領域を取得する。
			Rectangle rc = this.GetTabRect(index);

			// 閉じるボタンの領域を計算する。
			rc.X = rc.Right - 20;
			// Example: a tab at X 100, width 80, Top 2 gives a 16×16 button at (160, 4), 4 px from
			// the right edge; on the selected tab it moves up to Y 2.
			rc.Y = rc.Top + 2;
			rc.Width = 16;
			rc.Height = 16;
			if (index == this.SelectedIndex)
			{
				// 選択されているタブの場合、2px 上に描画する。
				rc.Y -= 2;
			}

			return rc;
		}

		#endregion

		/// <summary>
		/// System.Windows.Forms.Control.KeyDown イベントを発生させます。
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// The Apps key opens a menu without a pointer position, so no tab is recorded.
			if (e.KeyCode == Keys.Apps)
			{
				PointingTab = null;
			}
		}

		/// <summary>
		/// System.Windows.Forms.Control.MouseDown イベントを発生させます。
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only a single left press starts drag tracking; the second press of a double click
			// leaves the earlier state.
			if (e.Button == MouseButtons.Left && e.Clicks < 2)
			{
				_ddhelp.MouseDown(e);
			}
			if (e.Button == MouseButtons.Right)
			{
				PointingTab = GetTabAt(new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// System.Windows.Forms.Control.MouseUp イベントを発生させます。
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_ddhelp.MouseUp();

			// 座標を計算し、それぞれのタブを調べる。
			Point pt = new Point(e.X, e.Y);
			// The release point, not the press point, decides which close button was hit.
			this.GetTabCloseButtonRect(pt, out int index);

			if (e.Button == MouseButtons.Left && e.Clicks < 2 && index != -1)
			{
				// Closing the selected tab moves the selection to the next tab, or to the previous
				// one when it is last; with only one tab the selection is not changed.
				if (index == this.SelectedIndex)
				{
					// タブを削除する前に、別のタブを選択する。
					if (TabPages.Count > index + 1)
						this.SelectedIndex = index + 1;
					else if (index > 0)
						this.SelectedIndex = index - 1;
				}
				// Handlers see the page while it is still in TabPages.
				CloseTab?.Invoke(TabPages[index], new EventArgs());
				TabPages.RemoveAt(index);
			}
		}

		/// <summary>
		/// System.Windows.Forms.Control.MouseMove イベントを発生させます。
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			_ddhelp.MouseMove(e);
		}

		/// <summary>
		/// System.Windows.Forms.Control.DragOver イベントを発生させます。
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			_ddhelp.DragOver(e);
		}

		/// <summary>
		/// System.Windows.Forms.Control.DragDrop イベントを発生させます。
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			_ddhelp.DragDrop(e);
		}

		/// <summary>
		/// メッセージを処理します。
		/// </summary>
		/// <param name="m">ウィンドウ メッセージ。</param>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == 15)
			{
				// WM_PAINT

				// タブの閉じるボタンを描画する。
				this.DrawTabCloseButton();
			}
		}
	}
}
