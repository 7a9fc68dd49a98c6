using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Game.Tests
{
    /// <summary>The game run as the start runs it: a Host process fed commands on standard input.</summary>
    public sealed class GameProcess : IDisposable
    {
        public string DataDir { get; }
        readonly bool m_OwnsData;

        public GameProcess(string dataDir = null)
        {
            m_OwnsData = dataDir == null;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "kf-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
        }

        /// <summary>Runs the script (one command a line) to its end and returns everything printed.</summary>
        public string Run(string script, IDictionary<string, string> environment = null, int timeoutSeconds = 120)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory,
                StandardOutputEncoding = Encoding.UTF8,
            };
            psi.ArgumentList.Add(typeof(Host.Program).Assembly.Location);
            psi.ArgumentList.Add("--data");
            psi.ArgumentList.Add(DataDir);
            if (environment != null) foreach (var kv in environment) psi.Environment[kv.Key] = kv.Value;
            StringBuilder output = new StringBuilder();
            using Process p = new Process { StartInfo = psi };
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            p.Start();
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            p.StandardInput.Write(script.Replace("\r", ""));
            p.StandardInput.Close();
            if (!p.WaitForExit(timeoutSeconds * 1000)) { p.Kill(true); throw new TimeoutException("the game did not end:\n" + output); }
            p.WaitForExit();
            lock (output) return output.ToString();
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
            if (m_OwnsData) try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
