/*
 * Runs as an installer component that, after the standard install steps, checks the local machine
 * registry for two Visual Studio setup keys (versions 8.0 and 9.0) and runs that version's devenv
 * with the /setup switch for each one found. The two versions are handled one after the other, and
 * each run must finish before the next begins.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;

using Microsoft.Win32;

namespace IxmeTia
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find this class in the assembly
    /// and call its Install method.
    /// </summary>
    [RunInstaller(true)]
    public class IDDdevenvSetUp : Installer
    {
        public IDDdevenvSetUp()
        {
            InitializeComponent();
        }
        public override void Install(IDictionary stateSaver)
        {
            // The base Install runs first, so any nested installers and install events complete
            // before devenv is started.
            base.Install(stateSaver);
            SetupVS2005();
            SetupVS2008();
        }
        private static void SetupVS2005()
        {
            // OpenSubKey opens the key read-only and returns null when it does not exist, which is
            // the signal that this version is not installed.
            using (RegistryKey kb = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0\Setup\VS"))
            {
                if (kb == null) return;

                // Convert.ToString turns a missing value (null) into an empty string, so the check
                // below skips both a missing and an empty directory.
                string vsEnvironmentDirectory = Convert.ToString(kb.GetValue("EnvironmentDirectory"));
                if (!string.IsNullOrEmpty(vsEnvironmentDirectory))
                {
                    string DevenvTool = Path.Combine(vsEnvironmentDirectory, "devenv");
                    Process prc = new Process();
                    prc.StartInfo.FileName = DevenvTool;
                    prc.StartInfo.Arguments = "/setup";
                    prc.StartInfo.CreateNoWindow = true;
                    prc.StartInfo.UseShellExecute = false;
                    prc.Start();
                    // Blocking here keeps the install from returning until devenv has finished its
                    // setup pass.
                    prc.WaitForExit();
                }
            }
        }
        private static void SetupVS2008()
        {
            using (RegistryKey kb = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0\Setup\VS"))
            {
                if (kb == null) return;

                string vsEnvironmentDirectory = Convert.ToString(kb.GetValue("EnvironmentDirectory"));
                if (!string.IsNullOrEmpty(vsEnvironmentDirectory))
                {
                    string DevenvTool = Path.Combine(vsEnvironmentDirectory, "devenv");
                    Process prc = new Process();
                    prc.StartInfo.FileName = DevenvTool;
                    prc.StartInfo.Arguments = "/setup";
                    prc.StartInfo.CreateNoWindow = true;
                    prc.StartInfo.UseShellExecute = false;
                    prc.Start();
                    prc.WaitForExit();
                }
            }
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is only disposed on an explicit Dispose call, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
