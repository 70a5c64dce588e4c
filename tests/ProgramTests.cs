/*
 * Runs the built mx-relay-ctl executable as a child process and checks its combined output for
 * setting, reading back, out-of-range relays and usage text. Each test passes its own temporary
 * file through MXRELAY_STATE, so runs within one test share relay state.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace mx_relay_ctl.Tests
{
    public class ProgramTests
    {
        // Each test keeps the stand-in board's relay states in a state file of its own.
        readonly string stateFile = Path.GetTempFileName();

        string Run(params string[] args)
        {
            var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "mx-relay-ctl"))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            start.Environment["MXRELAY_STATE"] = stateFile;
            using var process = Process.Start(start);
            // Stderr is drained asynchronously while stdout is read, so neither pipe can fill and
            // block the child.
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Stdout text comes first, then stderr, which the exact-match assertions rely on.
            return output + error.Result;
        }

        [Fact]
        public void SetRelayIsReadBackInALaterRun()
        {
            Assert.Equal("Relay index 2 data: 1\n", Run("-i", "2", "-m", "1"));
            // Without -m the run only reads, so this shows the value set above persisted through
            // the state file.
            Assert.Equal("Relay index 2 data: 1\n", Run("-i", "2"));
        }

        [Fact]
        public void RelayOutsideTheBoardFails()
        {
            Assert.Equal("Failed to set Relay index 9 value.\n", Run("-i", "9", "-m", "1"));
            // Reading a relay outside the board prints nothing at all.
            Assert.Equal("", Run("-i", "9"));
        }

        [Fact]
        public void UsageShowsTheExamples()
        {
            var usage = Run("--help");
            Assert.Contains("mx-relay-ctl -i 1\n", usage);
            Assert.Contains("mx-relay-ctl -i 2 -m 1\n", usage);
            Assert.Contains("Required option 'i' is missing.", Run("-m", "1"));
        }
    }
}
