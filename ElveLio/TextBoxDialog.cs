/*
 * Builds a small fixed dialog at a given screen point with a text box, a message label and OK and
 * Cancel buttons, laid out by auto-sizing flow panels. Each text change runs the supplied
 * validator, and a non-null result disables OK and is shown in the label. OK sets an OK result and
 * closes; the entered text is read back through ResultText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveLio
{
	public class TextBoxDialog : Form
	{
		public delegate string Validator(string text);

		private readonly TextBox _edit;
		private readonly Label _label;
		private readonly Validator _validator;
		private readonly Button _okButton;

		public string ResultText => _edit.Text;

		public TextBoxDialog(string caption, Point point, string text, Validator validator)
		{
			SuspendLayout();

			// Formのパラメータ。
			this.Text = caption;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Location = point;
			// A zero size with AutoSize lets the form grow to fit the flow panels.
			this.Size = new Size(0, 0);
			this.AutoSize = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			// Location takes effect only with a Manual start position; callers pass
			// Control.MousePosition, which is in screen coordinates.
			this.StartPosition = FormStartPosition.Manual;

			var body = new FlowLayoutPanel
			{
				Dock = DockStyle.Fill,
				AutoSize = true,
				FlowDirection = FlowDirection.TopDown
			};
			this.Controls.Add(body);

			_edit = new TextBox
			{
				Width = 200,
				Margin = new Padding(5, 5, 5, 5),
				Text = text
			};
			_edit.TextChanged += ((sender, e) => { ValidateText(); });
			body.Controls.Add(_edit);

			// Stays empty until the validator reports a message.
			_label = new Label
			{
				Height = this.Font.Height,
				AutoSize = true,
				Margin = new Padding(5, 5, 5, 5)
			};
			body.Controls.Add(_label);

			var bottom = new FlowLayoutPanel
			{
				Dock = DockStyle.Fill,
				AutoSize = true,
				FlowDirection = FlowDirection.RightToLeft
			};
			body.Controls.Add(bottom);

			_okButton = new Button
			{
				Text = "OK"
			};
			_okButton.Click += Event_Ok;

			var cancelButton = new Button
			{
				Text = "Cancel"
			};

			bottom.Controls.Add(cancelButton);
			bottom.Controls.Add(_okButton);
			// Enter clicks OK and Escape clicks Cancel.
			this.AcceptButton = _okButton;
			this.CancelButton = cancelButton;

			// バリデータを登録する。
			_validator = validator;
			// Runs once before the dialog is shown, so the initial text already sets OK and the
			// label.
			ValidateText();

			ResumeLayout(true);
		}

		private void ValidateText()
		{
			// Without a validator OK stays enabled and no message appears.
			if (_validator == null)
				return;

			string message = _validator(_edit.Text);
			// OK is enabled only when the validator returns null.
			_okButton.Enabled = null == message;
			_label.Text = message;
		}

		private void Event_Ok(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
