/*
 * Uninstalls a Windows service named "MySql" from a small progress window, running the whole job
 * on the UI thread the first time the form is activated. It finds the service, stops it, deletes
 * it with sc.exe, then removes the MySqlServer folder under Program Files and its parent folder if
 * that is left empty. Each stage adds 25 to the progress bar, and Application.DoEvents lets the
 * label and bar repaint between blocking steps. The Cancel button, relabelled Close on early
 * exits, ends the application.
 */
#region Using directives

using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using System.Threading;

#endregion

namespace MySqlInstaller
{
	public class frmMain : System.Windows.Forms.Form
	{
		private const string cIniFileName = "my-medium.ini";

		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.ProgressBar pbInstall;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lbl3;

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private System.Windows.Forms.Timer tmrStart;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.butCancel = new System.Windows.Forms.Button();
			this.pbInstall = new System.Windows.Forms.ProgressBar();
			this.lbl3 = new System.Windows.Forms.Label();
			this.tmrStart = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// butCancel
			// 
            this.butCancel.Location = new System.Drawing.Point(208, 58);
			this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(80, 24);
			this.butCancel.TabIndex = 2;
			this.butCancel.Text = "Cancel";
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// pbInstall
			// 
			this.pbInstall.Location = new System.Drawing.Point(8, 32);
			this.pbInstall.Name = "pbInstall";
			this.pbInstall.Size = new System.Drawing.Size(282, 16);
			this.pbInstall.TabIndex = 5;
			// 
			// lbl3
			// 
			this.lbl3.BackColor = System.Drawing.SystemColors.Control;
			this.lbl3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.lbl3.Location = new System.Drawing.Point(8, 8);
			this.lbl3.Name = "lbl3";
			this.lbl3.Size = new System.Drawing.Size(279, 16);
			this.lbl3.TabIndex = 4;
			// 
			// tmrStart
			// 
			this.tmrStart.Enabled = true;
			this.tmrStart.Interval = 1000;
			this.tmrStart.Tick += new System.EventHandler(this.tmrStart_Tick);
			// 
			// frmMain
			// 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(298, 90);
			this.ControlBox = false;
			this.Controls.Add(this.pbInstall);
			this.Controls.Add(this.lbl3);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LorroRia: MySql Uninstall";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Activated += new System.EventHandler(this.frmMain_Activated);
			this.Enter += new System.EventHandler(this.frmMain_Enter);
			this.ResumeLayout(false);

		}
		#region Main

		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}
		#endregion Main

		private void frmMain_Load(object sender, System.EventArgs e) {
		}

		private void InstallMySql()
		{
			string sSvcName = "MySql";

			System.ServiceProcess.ServiceController MySql = null;

			foreach (System.ServiceProcess.ServiceController sc in System.ServiceProcess.ServiceController.GetServices())
			{
				// Both names are trimmed and lowered, so a service listed as " MYSQL " still
				// matches.
				if (sc.ServiceName.Trim().ToLower() == sSvcName.ToLower().Trim())
				{
					MySql = sc;
					break;
				}
			}
			// With no matching service, the bar jumps to 100 and the method returns before
			// anything is stopped or deleted.
			if(MySql == null) {
				lbl3.Text = "Un-installed failed: MySQL service not found.";
				pbInstall.Value = 100;
				butCancel.Text = "Close";
				return;
			}

			// Steps of 25, 25 and 25 bring the bar to 75 before it is set to 100, staying within
			// the bar's default 0 to 100 range.
			pbInstall.Value += 25;
			lbl3.Text = "Stopping the MySql service...";
			Application.DoEvents();

			MySql = new System.ServiceProcess.ServiceController(sSvcName);
			// Stop failures, such as the service already being stopped, are swallowed so the
			// delete step still runs.
			try {
				MySql.Stop();
				MySql.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped);
			} catch {}

			pbInstall.Value += 25;
			Application.DoEvents();
			Thread.Sleep(5000);

			lbl3.Text = "Deleting the MySql service...";
			using(Process pSC = new Process()) {
				pSC.StartInfo.FileName = "sc.exe";
				pSC.StartInfo.WorkingDirectory = Path.GetDirectoryName(pSC.StartInfo.FileName);
				pSC.StartInfo.Arguments =
					  " delete " + sSvcName;
				pSC.StartInfo.UseShellExecute = true;
				pSC.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

				// A failed start or a nonzero exit code from sc.exe throws out of this method, so
				// the file deletion below does not run.
				if(pSC.Start() == false) {
					throw new Exception("Can't delete service.");
				}

				pSC.WaitForExit();
				if(pSC.ExitCode != 0) {
					throw new Exception("Service un-install failed.");
				}
			}

			pbInstall.Value += 25;
			Application.DoEvents();

			lbl3.Text = "Deleting files...";
			string sMySqlFullPath =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
					sSvcName + @"\MySqlServer");
			try {
				Directory.Delete(sMySqlFullPath, true);

				string sParentFldr = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), sSvcName);
				// If the parent folder is empty (no dirs, no files), delete it.
				if(Directory.GetDirectories(sParentFldr).GetLength(0) +
					Directory.GetFiles(sParentFldr).GetLength(0) == 0)
				{
					Directory.Delete(sParentFldr);
				}
			} catch(Exception ex) {
				MessageBox.Show("Unable to delete the MySql folder and files (" + sMySqlFullPath + ").\r\n\r\nError: " + ex.Message);
				MessageBox.Show("MySql has been successfully uninstalled although the folder and it's files still exists.\r\n  Please manually delete: " + sMySqlFullPath);
				pbInstall.Value = 100;
				lbl3.Text = "MySql un-install partially successfull.";
				butCancel.Text = "Close";
				return;
			}

			pbInstall.Value = 100;
			Application.DoEvents();
			lbl3.Text = "MySql uninstalled successfully.";
			Application.DoEvents();
			// The one-second pause keeps the success text visible before the application exits.
			Thread.Sleep(1000);
			Application.Exit();
		}

		private void butCancel_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void tmrStart_Tick(object sender, System.EventArgs e)
		{

		}

		private void frmMain_Enter(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Activated fires again whenever the window regains focus, including during DoEvents
		/// calls, so this flag is set before the uninstall starts to make it run only once.
		/// </summary>
		private bool m_bFormAlreadyActive = false;
		private void frmMain_Activated(object sender, System.EventArgs e)
		{
			if(m_bFormAlreadyActive == false) {
				m_bFormAlreadyActive = true;

				lbl3.Text = "Un-Installing MySql server...";
				InstallMySql();
			}
		}
	}
}
