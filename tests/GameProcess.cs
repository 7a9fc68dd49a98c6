using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Game.Tests
{
    /// <summary>The game run as the start runs it: a Host process fed commands on standard input.</summary>
    public sealed class GameProcess : IDisposable
    {
        public string DataDir { get; }
        readonly bool m_OwnsData;
        Process m_Process;
        readonly StringBuilder m_Output = new StringBuilder();

        /// <summary>Where the game starts; its Assets are the first found from here up (by default the project's).</summary>
        public string WorkingDirectory { get; set; } = AppContext.BaseDirectory;

        public GameProcess(string dataDir = null)
        {
            m_OwnsData = dataDir == null;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "kf-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
        }

        /// <summary>The start as built in its own folder (tests/bin/&lt;config&gt;/&lt;tfm&gt; → host/bin/&lt;config&gt;/&lt;tfm&gt;),
        /// so that it runs with its own dependencies.</summary>
        static string HostPath
        {
            get
            {
                DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                string root = tfm.Parent.Parent.Parent.Parent.FullName;
                return Path.Combine(root, "host", "bin", tfm.Parent.Name, tfm.Name, "Host.dll");
            }
        }

        /// <summary>Starts the game; commands follow with Send, and End closes its input.</summary>
        public void Start(IDictionary<string, string> environment = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                UseShellExecute = false, WorkingDirectory = WorkingDirectory,
                StandardOutputEncoding = Encoding.UTF8,
            };
            psi.ArgumentList.Add(HostPath);
            psi.ArgumentList.Add("--data");
            psi.ArgumentList.Add(DataDir);
            if (environment != null) foreach (var kv in environment) psi.Environment[kv.Key] = kv.Value;
            lock (m_Output) m_Output.Clear();
            m_Process = new Process { StartInfo = psi };
            m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
            m_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
            m_Process.Start();
            m_Process.BeginOutputReadLine();
            m_Process.BeginErrorReadLine();
        }

        public void Send(string commands)
        {
            m_Process.StandardInput.Write(commands.Replace("\r", ""));
            m_Process.StandardInput.Flush();
        }

        /// <summary>Waits until the output holds a match of the pattern, and returns it.</summary>
        public Match WaitFor(string pattern, int timeoutSeconds = 30)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < timeoutSeconds)
            {
                Match m;
                lock (m_Output) m = Regex.Match(m_Output.ToString(), pattern);
                if (m.Success) return m;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no output matching " + pattern + ":\n" + Output);
        }

        /// <summary>Sends the commands and a "show", and returns that screen once it is printed whole (the next
        /// command's echo ends it).</summary>
        public string Show(string commands, int timeoutSeconds = 60)
        {
            int from = Output.Length;
            Send(commands + "show\nwait 0\n");
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < timeoutSeconds)
            {
                string output = Output.Substring(from);
                int show = output.LastIndexOf("> show\n"), end = show < 0 ? -1 : output.IndexOf("> wait 0\n", show);
                if (end > 0) return Screens(output.Substring(show, end - show))[0];
                Thread.Sleep(100);
            }
            throw new TimeoutException("no screen after " + commands + ":\n" + Output);
        }

        /// <summary>The screen every few seconds until it holds the text, or the last one once the seconds given have passed.</summary>
        public string ShowUntil(string expect, int seconds, double every = 1) => ShowUntil(s => s.Contains(expect), seconds, every);

        /// <summary>The screen every few seconds until done holds for it, or the last one once the seconds given have passed.</summary>
        public string ShowUntil(Func<string, bool> done, int seconds, double every = 1)
        {
            string screen;
            Stopwatch clock = Stopwatch.StartNew();
            do screen = Show("wait " + every.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n", 150);
            while (clock.Elapsed.TotalSeconds < seconds && !done(screen));
            return screen;
        }

        /// <summary>Sends the commands, then returns the screen once it holds the text (at most the seconds given).</summary>
        public string Until(string commands, string expect, int seconds = 60) { Send(commands); return ShowUntil(expect, seconds); }

        /// <summary>Sends the commands, then returns the screen once done holds for it (at most the seconds given).</summary>
        public string Until(string commands, Func<string, bool> done, int seconds = 60) { Send(commands); return ShowUntil(done, seconds); }

        public string Output { get { lock (m_Output) return m_Output.ToString(); } }

        /// <summary>Closes the game's input, waits for it to end and returns everything printed.</summary>
        public string End(int timeoutSeconds = 120)
        {
            m_Process.StandardInput.Close();
            if (!m_Process.WaitForExit(timeoutSeconds * 1000)) { m_Process.Kill(true); throw new TimeoutException("the game did not end:\n" + Output); }
            m_Process.WaitForExit();
            m_Process.Dispose();
            m_Process = null;
            return Output;
        }

        /// <summary>The screens that "show" printed, in order.</summary>
        public static List<string> Screens(string output)
        {
            List<string> screens = new List<string>();
            StringBuilder cur = null;
            foreach (string line in output.Split('\n'))
            {
                if (line.StartsWith("> ")) { if (cur != null) screens.Add(cur.ToString()); cur = line.StartsWith("> show") ? new StringBuilder() : null; continue; }
                cur?.AppendLine(line.TrimEnd('\r'));
            }
            if (cur != null) screens.Add(cur.ToString());
            return screens;
        }

        public void Dispose()
        {
            if (m_Process != null) { try { m_Process.Kill(true); } catch (InvalidOperationException) { } m_Process.Dispose(); }
            if (m_OwnsData) try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
