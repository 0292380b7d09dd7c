/*
 * Builds the main window and, in its constructor, registers each UI part and service with
 * Commander, so they exist before the Load event calls Commander.Initialize. The panels are
 * created between SuspendLayout and ResumeLayout and placed in the three areas of MainSplitPanels.
 * Closing the form hands shutdown to Commander.Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sgry.Azuki;
using ElveLio.MML;
using ElveLio.MusicData;
using ElveLio.Player;

namespace ElveLio
{
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeComponent();

            // Overrides the AutoScaleMode.Font that InitializeComponent sets.
            AutoScaleMode = AutoScaleMode.None;

            Commander.RegisterObject<MainForm>(this);
            // Registers mark ID 0, the ID that UnitDocumentAzuki uses for error marks.
            Marking.Register(new MarkingInfo(0, "error"));
            // Project builds its unit documents through this factory, so they are
            // UnitDocumentAzuki instances.
            Project.CreateDocument = () => { return new UnitDocumentAzuki(); };

            SuspendLayout();
            // The split panels must exist before the three panels, which are placed in its areas.
            MainSplitPanels panels = new MainSplitPanels(this);
            Commander.RegisterObject<MainSplitPanels>(panels);
            Commander.RegisterObject<MainMenu>(new MainMenu(this));
            Commander.RegisterObject<MainStatusBar>(new MainStatusBar(this));
            Commander.RegisterObject<PanelProject>(new PanelProject(panels.Panel1));
            Commander.RegisterObject<PanelEditor>(new PanelEditor(panels.Panel2));
            Commander.RegisterObject<PanelConsole>(new PanelConsole(panels.Panel3));
            ResumeLayout(true);

            Commander.RegisterObject<OptionForm>(new OptionForm());
            Commander.RegisterObject<Profile>(new Profile());
            Commander.RegisterObject<WinMMPlayer>(new WinMMPlayer());
            Commander.RegisterObject<SMFConverter>(new SMFConverter());
            Commander.RegisterObject<DeviceManager>(new DeviceManager());

            Text = "ウニョールMML " + Util.Version;

            Load += Event_Load;
            FormClosed += Event_FormClosed;

            // Only the general font applies to the form itself.
            Commander.OnSetFontGeneral += Event_SetFont;
        }

        private void Event_Load(object sender, EventArgs e)
        {
            Commander.Initialize();
        }

        private void Event_FormClosed(object sender, EventArgs e)
        {
            Commander.Dispose();
        }

        private void Event_SetFont(SettingFont font)
        {
            this.Font = new Font(font.Name, font.Size);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
