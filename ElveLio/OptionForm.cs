using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveLio
{
	/// <summary>
	/// What the options dialog shows and returns: the device name of each port, the compile mode and
	/// the fonts. In the result a font the user did not change is null.
	/// </summary>
	public class OptionData
	{
		public string[] Ports { get; set; }
		public CompileMode CompileMode { get; set; }
		public Setting.FontSetting Fonts { get; set; }
	}

	/// <summary>
	/// Modal dialog for the options; made once and filled again by SetData before each showing.
	/// </summary>
	public class OptionForm : Form
	{
		private const string NoDevice = "(なし)";

		private readonly ComboBox[] _ports = new ComboBox[Setting.PortCount];
		private readonly RadioButton _single, _multi;
		private readonly Button[] _fontButtons = new Button[3];
		private SettingFont[] _fonts = new SettingFont[3];
		private SettingFont[] _chosen = new SettingFont[3];

		public OptionData Result { get; private set; }

		public OptionForm()
		{
			SuspendLayout();

			this.Text = "オプション";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;

			var table = new TableLayoutPanel
			{
				AutoSize = true,
				ColumnCount = 2,
				Padding = new Padding(5)
			};
			this.Controls.Add(table);

			void addRow(string text, Control control)
			{
				table.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
				table.Controls.Add(control);
			}

			for (int i = 0; i < _ports.Length; i++)
			{
				_ports[i] = new ComboBox { Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
				addRow("Port " + i, _ports[i]);
			}

			var mode = new FlowLayoutPanel { AutoSize = true };
			_single = new RadioButton { Text = "シングルスレッド", AutoSize = true };
			_multi = new RadioButton { Text = "マルチスレッド", AutoSize = true };
			mode.Controls.Add(_single);
			mode.Controls.Add(_multi);
			addRow("コンパイル", mode);

			string[] fontNames = { "全体のフォント", "エディタのフォント", "コンソールのフォント" };
			for (int i = 0; i < _fontButtons.Length; i++)
			{
				int index = i;
				_fontButtons[i] = new Button { Width = 250 };
				_fontButtons[i].Click += (sender, e) => ChooseFont(index);
				addRow(fontNames[i], _fontButtons[i]);
			}

			var bottom = new FlowLayoutPanel
			{
				AutoSize = true,
				FlowDirection = FlowDirection.RightToLeft,
				Anchor = AnchorStyles.Right
			};
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.Click += Event_Ok;
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			bottom.Controls.Add(cancel);
			bottom.Controls.Add(ok);
			table.Controls.Add(new Label());
			table.Controls.Add(bottom);
			this.AcceptButton = ok;
			this.CancelButton = cancel;

			ResumeLayout(true);
		}

		public void SetData(OptionData data)
		{
			string[] devices = Commander.GetDeviceNameList();
			for (int i = 0; i < _ports.Length; i++)
			{
				_ports[i].Items.Clear();
				_ports[i].Items.Add(NoDevice);
				_ports[i].Items.AddRange(devices);
				int index = i < data.Ports.Length ? Array.IndexOf(devices, data.Ports[i]) : -1;
				_ports[i].SelectedIndex = index + 1;
			}
			_single.Checked = data.CompileMode == CompileMode.SingleThread;
			_multi.Checked = data.CompileMode == CompileMode.MultiThread;

			_fonts = new[] { data.Fonts.General, data.Fonts.Editor, data.Fonts.Console };
			_chosen = new SettingFont[3];
			for (int i = 0; i < _fontButtons.Length; i++) ShowFont(i);
		}

		private void ShowFont(int index)
		{
			var font = _chosen[index] ?? _fonts[index];
			_fontButtons[index].Text = font == null ? "" : $"{font.Name}, {font.Size}pt";
		}

		private void ChooseFont(int index)
		{
			var font = _chosen[index] ?? _fonts[index];
			using (var dialog = new FontDialog())
			{
				if (font != null) dialog.Font = new Font(font.Name, font.Size);
				if (dialog.ShowDialog(this) != DialogResult.OK) return;
				_chosen[index] = new SettingFont(dialog.Font);
			}
			ShowFont(index);
		}

		private void Event_Ok(object sender, EventArgs e)
		{
			var ports = new string[_ports.Length];
			for (int i = 0; i < ports.Length; i++)
			{
				ports[i] = _ports[i].SelectedIndex > 0 ? (string)_ports[i].SelectedItem : "";
			}
			Result = new OptionData
			{
				Ports = ports,
				CompileMode = _multi.Checked ? CompileMode.MultiThread : CompileMode.SingleThread,
				Fonts = new Setting.FontSetting { General = _chosen[0], Editor = _chosen[1], Console = _chosen[2] }
			};
		}
	}
}
