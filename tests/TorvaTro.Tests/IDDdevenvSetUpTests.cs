using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using IxmeTia;
using Microsoft.Win32;
using Xunit;

namespace TorvaTro.Tests
{
    public class IDDdevenvSetUpTests
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "torvatro-" + Guid.NewGuid());

        static IDDdevenvSetUpTests()
        {
            // Mono reads MONO_REGISTRY_PATH once, at the process's first registry use.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        }

        // A Visual Studio of this version: a folder with a devenv that records its arguments when it ends.
        static string Devenv(string version)
        {
            string dir = Path.Combine(Root, version);
            Directory.CreateDirectory(dir);
            string devenv = Path.Combine(dir, "devenv");
            // The one-second sleep means the log exists only if Install waits for devenv to exit.
            // "$0.log" puts it beside the script as devenv.log.
            File.WriteAllText(devenv, "#!/bin/sh\nsleep 1\necho \"$@\" >> \"$0.log\"\n");
            // Wait, so the execute bit is set before Install runs the script.
            Process.Start("chmod", "+x " + devenv).WaitForExit();
            return dir;
        }

        // Sets the version's EnvironmentDirectory; null removes its key.
        static void Key(string version, string directory)
        {
            string key = @"SOFTWARE\Microsoft\VisualStudio\" + version + @"\Setup\VS";
            // The registry path is shared by every test in this run, so clear what an earlier test
            // left. Passing false skips the throw when the key is absent.
            Registry.LocalMachine.DeleteSubKeyTree(key, false);
            if (directory != null)
            {
                using (RegistryKey kb = Registry.LocalMachine.CreateSubKey(key))
                {
                    kb.SetValue("EnvironmentDirectory", directory);
                }
            }
        }

        [Fact]
        public void InstallRunsDevenvSetupForEachVersion()
        {
            Key("8.0", Devenv("8.0"));
            Key("9.0", Devenv("9.0"));
            new IDDdevenvSetUp().Install(new Hashtable());
            // Echo appends a newline, so exactly one line means one /setup run.
            Assert.Equal("/setup\n", File.ReadAllText(Path.Combine(Root, "8.0", "devenv.log")));
            Assert.Equal("/setup\n", File.ReadAllText(Path.Combine(Root, "9.0", "devenv.log")));
        }

        [Fact]
        public void InstallSkipsMissingKeyAndEmptyDirectory()
        {
            Key("8.0", null);
            Key("9.0", "");
            // There is no devenv on PATH: a run of "devenv" would throw.
            new IDDdevenvSetUp().Install(new Hashtable());
        }
    }
}
