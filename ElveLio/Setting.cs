using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Sgry.Azuki;
using ElveLio.Player;

namespace ElveLio
{
	/// <summary>
	/// The user's settings, kept as XML at Util.SettingPath.
	/// </summary>
	public class Setting
	{
		/// <summary>
		/// Each port has one device name; an empty name opens no device.
		/// </summary>
		public const int PortCount = 4;

		public FormSetting Form { get; set; } = new FormSetting();
		public DeviceSetting Device { get; set; } = new DeviceSetting();
		public CompileMode CompileMode { get; set; }
		public FontSetting Fonts { get; set; } = new FontSetting();

		public static Setting Load(string path)
		{
			using (var stream = File.OpenRead(path))
			{
				return (Setting)new XmlSerializer(typeof(Setting)).Deserialize(stream);
			}
		}

		public void Save(string path)
		{
			using (var stream = File.Create(path))
			{
				new XmlSerializer(typeof(Setting)).Serialize(stream, this);
			}
		}

		/// <summary>
		/// First-run defaults: a window in the middle of the screen, the devices on the ports in their
		/// order (Fix fits the list to the ports), a single thread.
		/// </summary>
		public void Initialize()
		{
			Form = FormSetting.Default();
			using (var manager = new DeviceManager())
			{
				Device.Names = manager.GetDeviceNameList();
			}
			CompileMode = CompileMode.SingleThread;
		}

		/// <summary>
		/// Makes missing and out-of-range values usable: the window on the screen with the panels' room,
		/// one device name per port, a known compile mode. Fonts are checked where they are applied.
		/// </summary>
		public void Fix()
		{
			var area = Screen.PrimaryScreen.WorkingArea;
			if (Form == null || Form.Width < FormSetting.MinWidth || Form.Width > area.Width
				|| Form.Height < FormSetting.MinHeight || Form.Height > area.Height)
			{
				Form = FormSetting.Default();
			}
			if (!area.Contains(new Point(Form.Left, Form.Top))) Form.CenterIn(area);
			if (Form.Split1 < FormSetting.MinSplit || Form.Split1 > Form.Width / 2) Form.Split1 = Form.Width / 4;
			if (Form.Split2 < FormSetting.MinSplit || Form.Split2 > Form.Height - 200) Form.Split2 = Form.Height / 2 - FormSetting.MinSplit;

			Device = Device ?? new DeviceSetting();
			var names = new string[PortCount];
			if (Device.Names != null) Array.Copy(Device.Names, names, Math.Min(Device.Names.Length, PortCount));
			for (int i = 0; i < names.Length; i++) names[i] = names[i] ?? "";
			Device.Names = names;

			if (!Enum.IsDefined(typeof(CompileMode), CompileMode)) CompileMode = CompileMode.SingleThread;
			Fonts = Fonts ?? new FontSetting();
		}

		public class FormSetting
		{
			internal const int MinWidth = 400, MinHeight = 300, MinSplit = 50;

			public int Left { get; set; }
			public int Top { get; set; }
			public int Width { get; set; }
			public int Height { get; set; }
			public int Split1 { get; set; }
			public int Split2 { get; set; }

			/// <summary>
			/// Three quarters of the screen, in its middle; the project panel a quarter of the width, the
			/// editor half of the height.
			/// </summary>
			internal static FormSetting Default()
			{
				var area = Screen.PrimaryScreen.WorkingArea;
				var form = new FormSetting { Width = Math.Max(MinWidth, area.Width * 3 / 4), Height = Math.Max(MinHeight, area.Height * 3 / 4) };
				form.CenterIn(area);
				form.SetSplit(form.Width / 4, form.Height / 2 - MinSplit);
				return form;
			}

			internal void CenterIn(Rectangle area)
			{
				Left = area.Left + (area.Width - Width) / 2;
				Top = area.Top + (area.Height - Height) / 2;
			}

			public void SetRect(int left, int top, int width, int height)
			{
				Left = left;
				Top = top;
				Width = width;
				Height = height;
			}

			public void SetSplit(int split1, int split2)
			{
				Split1 = split1;
				Split2 = split2;
			}
		}

		public class DeviceSetting
		{
			public string[] Names { get; set; }
		}

		public class FontSetting
		{
			public SettingFont General { get; set; }
			public SettingFont Editor { get; set; }
			public SettingFont Console { get; set; }
		}
	}

	public class SettingFont
	{
		public string Name { get; set; }
		public float Size { get; set; }

		public SettingFont()
		{
		}

		public SettingFont(Font font)
		{
			Name = font.Name;
			Size = font.Size;
		}

		public FontInfo ToFontInfo()
		{
			return new FontInfo(Name, Size);
		}
	}
}
