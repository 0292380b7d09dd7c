/*
 * Saves a Setting to a temporary file and loads it back. It checks that Fix turns a sparse or
 * out-of-range file into usable values, and that MainSplitPanels keeps a set splitter distance
 * when MainStatusBar first gets text.
 */
using System.IO;
using Xunit;

namespace ElveLio.Tests
{
	public class SettingTests
	{
		[Fact]
		public void SettingsAreWrittenAndReadBack()
		{
			var setting = new Setting { CompileMode = CompileMode.MultiThread };
			setting.Form.SetRect(10, 20, 500, 400);
			setting.Form.SetSplit(150, 120);
			setting.Device.Names = new[] { "", "device", "", "" };
			setting.Fonts.Editor = new SettingFont { Name = "Mono", Size = 12 };
			var path = Path.GetTempFileName();
			setting.Save(path);

			var back = Setting.Load(path);
			// Fix runs on the loaded values, so in-range ones must pass through it unchanged.
			back.Fix();
			File.Delete(path);

			Assert.Equal((10, 20, 500, 400, 150, 120), (back.Form.Left, back.Form.Top, back.Form.Width, back.Form.Height, back.Form.Split1, back.Form.Split2));
			Assert.Equal(new[] { "", "device", "", "" }, back.Device.Names);
			Assert.Equal(CompileMode.MultiThread, back.CompileMode);
			Assert.Equal(("Mono", 12f), (back.Fonts.Editor.Name, back.Fonts.Editor.Size));
			// No console font was set, and Fix leaves it null.
			Assert.Null(back.Fonts.Console);
		}

		[Fact]
		public void FixMakesMissingAndOutOfRangeValuesUsable()
		{
			var path = Path.GetTempFileName();
			// Width 10 and Split1 5 are below the ranges checked below, and Names has one entry
			// where four are expected.
			File.WriteAllText(path, "<Setting><Form><Width>10</Width><Split1>5</Split1></Form><Device><Names><string>one</string></Names></Device></Setting>");
			var setting = Setting.Load(path);
			setting.Fix();
			File.Delete(path);

			var screen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			Assert.InRange(setting.Form.Width, 400, screen.Width);
			Assert.InRange(setting.Form.Height, 300, screen.Height);
			Assert.True(screen.Contains(setting.Form.Left, setting.Form.Top));
			// The limits follow the fixed size: Split1 is at most half the width, and Split2 at
			// most the height less 200.
			Assert.InRange(setting.Form.Split1, 50, setting.Form.Width / 2);
			Assert.InRange(setting.Form.Split2, 50, setting.Form.Height - 200);
			Assert.Equal(new[] { "one", "", "", "" }, setting.Device.Names);
			Assert.NotNull(setting.Fonts);
		}

		[Fact]
		public void RestoredSplitterStaysWhenTheStatusBarGetsItsFirstText()
		{
			using (var form = new System.Windows.Forms.Form { Width = 800, Height = 600 })
			{
				var panels = new MainSplitPanels(form);
				var status = new MainStatusBar(form);
				form.Show();
				panels.Distance2 = 200;
				status.SetText("pass1>0.1ms");
				// DoEvents lets the pending layout run after the status text is set.
				System.Windows.Forms.Application.DoEvents();
				Assert.Equal(200, panels.Distance2);
			}
		}
	}
}
