// Stand-in for the board's tools AtsSetup.exe and HdmiOut.exe: copied under those names, it only
// appends its own file name and its arguments as a line to the log named by ATS_TOOL_LOG
// (default tools.log), so a run shows what was started. The log is opened with O_APPEND:
// Mono's FileMode.Append seeks to the end once, so two tools started together overwrote a line.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Mono.Unix;
using Mono.Unix.Native;

class Tool
{
    static void Main(string[] args)
    {
        string log = Environment.GetEnvironmentVariable("ATS_TOOL_LOG") ?? "tools.log";
        byte[] line = Encoding.UTF8.GetBytes(Path.GetFileName(Assembly.GetEntryAssembly().Location) + " "
            + string.Join(" ", args) + "\n");
        using (UnixStream stream = new UnixStream(Syscall.open(log,
            OpenFlags.O_WRONLY | OpenFlags.O_CREAT | OpenFlags.O_APPEND, FilePermissions.DEFFILEMODE)))
            stream.Write(line, 0, line.Length);
    }
}
