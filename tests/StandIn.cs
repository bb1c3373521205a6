/*
 * Tests run one at a time, because they all share one pcscd and one reader script whose state each
 * test changes. StandIn calls the script through bash with a verb and fails the test on a non-zero
 * exit code.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Download.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Xunit;

    // Runs stubs/reader.sh, the stand-in reader under pcscd.
    static class StandIn
    {
        /// <summary>
        /// The name under which pcscd lists the script's reader.
        /// </summary>
        public const string Reader = "Stand-in Bootloader Reader 00 00";

        public static readonly string Stubs = FindStubs();

        public static void Run(string verb)
        {
            using (Process script = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(Stubs, "reader.sh") + "\" " + verb) { UseShellExecute = false }))
            {
                script.WaitForExit();
                Assert.Equal(0, script.ExitCode);
            }
        }

        private static string FindStubs()
        {
            // Walks up from the test binary's folder to the first folder that holds
            // stubs/reader.sh, so the tests work from any depth of build output.
            for (DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                if (File.Exists(Path.Combine(folder.FullName, "stubs", "reader.sh")))
                {
                    return Path.Combine(folder.FullName, "stubs");
                }
            }
            throw new DirectoryNotFoundException("stubs/reader.sh");
        }
    }
}
