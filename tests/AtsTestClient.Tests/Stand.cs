/*
 * Gives each test a fresh temp folder, tracks the processes it starts and can write a board file,
 * undoing all three on Dispose: processes are killed and awaited, ATS_BOARD gets back its earlier
 * value and the folder is deleted. Until and RunToEnd poll with a deadline instead of waiting on
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The checks share UDP port 4999, the GPIO driver and the jig's ports.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AtsTestClient.Tests
{
    /// <summary>
    /// Starts the stand-ins of stubs/ (ATS_STUBS, set by stubs/with-stubs.sh) for one test in a
    /// folder of its own, and ends them on Dispose.
    /// </summary>
    sealed class Stand : IDisposable
    {
        public static readonly string Stubs = Environment.GetEnvironmentVariable("ATS_STUBS");
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "ats-" + Guid.NewGuid().ToString("N"));
        readonly List<Process> processes = new List<Process>();
        /// <summary>
        /// Captured at construction so Dispose can restore it after Board has changed it.
        /// </summary>
        readonly string board = Environment.GetEnvironmentVariable("ATS_BOARD");

        public Stand()
        {
            Directory.CreateDirectory(Dir);
        }

        public Process Start(string file, string args, bool readOutput = false)
        {
            Process process = Process.Start(new ProcessStartInfo(file, args)
            {
                UseShellExecute = false,
                WorkingDirectory = Dir,
                RedirectStandardOutput = readOutput
            });
            processes.Add(process);
            return process;
        }

        public string Serial(string name, string mode = "")
        {
            string link = Path.Combine(Dir, name);
            Start("bash", string.Format("{0}/jig.sh serial {1} {2}", Stubs, link, mode));
            // Returns once the jig has made the link or after 5 seconds; the path is returned
            // either way.
            Until(() => File.Exists(link), 5);
            return link;
        }

        public void Board(string text)
        {
            string path = Path.Combine(Dir, "board.txt");
            File.WriteAllText(path, text);
            Environment.SetEnvironmentVariable("ATS_BOARD", path);
        }

        public static void Until(Func<bool> done, int seconds)
        {
            // The condition is tested before each sleep, so a true condition returns at once; past
            // the deadline it returns silently, leaving the caller's asserts to fail.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Thread.Sleep(10);
        }

        public static void RunToEnd(CheckItemPublic item)
        {
            // Ticks the item about every 10 ms for up to 10 seconds until it reaches Success or
            // Fail.
            Until(() =>
            {
                item.OnTimer();
                return item.eTestOrder == EnumTestOrder.Success || item.eTestOrder == EnumTestOrder.Fail;
            }, 10);
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                if (!process.HasExited)
                    process.Kill();
                // Waiting after Kill lets the process release its ports before the next test.
                process.WaitForExit();
            }
            Environment.SetEnvironmentVariable("ATS_BOARD", board);
            Directory.Delete(Dir, true);
        }
    }
}
