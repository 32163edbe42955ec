/*
 * Runs a runtime named by an environment variable on a helper, passing this program's only
 * argument, and copies the child's output to its own as UTF-8. It returns the child's exit code,
 * or 1 for a wrong argument count, or 2 when either variable is missing or empty.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal static class SshAskpass {
  /// <summary>
  /// Backslashes are doubled only before a quote or the closing quote; for example a\"b becomes
  /// "a\\\"b".
  /// </summary>
  private static string Quote(string value) {
    StringBuilder token = new StringBuilder("\"");
    int slashes = 0;
    foreach (char current in value) {
      if (current == '\\') {
        slashes++;
        continue;
      }
      token.Append('\\', current == '"' ? slashes * 2 + 1 : slashes);
      token.Append(current);
      slashes = 0;
    }
    token.Append('\\', slashes * 2);
    return token.Append('"').ToString();
  }

  private static int Main(string[] args) {
    if (args.Length != 1) return 1;
    string runtime = Environment.GetEnvironmentVariable("HYPOARK_SSH_RUNTIME");
    string helper = Environment.GetEnvironmentVariable("HYPOARK_SSH_HELPER");
    if (String.IsNullOrEmpty(runtime) || String.IsNullOrEmpty(helper)) return 2;

    ProcessStartInfo info = new ProcessStartInfo(runtime, "-- " + Quote(helper) + " " + Quote(args[0]));
    info.UseShellExecute = false;
    info.CreateNoWindow = true;
    info.RedirectStandardOutput = true;
    info.StandardOutputEncoding = Encoding.UTF8;
    // The child does not inherit these two variables.
    info.EnvironmentVariables.Remove("NODE_OPTIONS");
    info.EnvironmentVariables.Remove("NODE_REPL_EXTERNAL_MODULE");
    using (Process process = Process.Start(info)) {
      string text = process.StandardOutput.ReadToEnd();
      process.WaitForExit();
      // Writing raw bytes skips the console encoding, so no byte order mark is added.
      byte[] bytes = new UTF8Encoding(false).GetBytes(text);
      using (Stream stream = Console.OpenStandardOutput()) {
        stream.Write(bytes, 0, bytes.Length);
        stream.Flush();
      }
      return process.ExitCode;
    }
  }
}
