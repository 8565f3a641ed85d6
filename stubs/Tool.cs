// Stand-in for the board's tools AtsSetup.exe and HdmiOut.exe: copied under those names, it only
// appends its own file name and its arguments as a line to the log named by ATS_TOOL_LOG
// (default tools.log), so a run shows what was started.
using System;
using System.IO;
using System.Reflection;

class Tool
{
    static void Main(string[] args)
    {
        string log = Environment.GetEnvironmentVariable("ATS_TOOL_LOG") ?? "tools.log";
        File.AppendAllText(log, Path.GetFileName(Assembly.GetEntryAssembly().Location) + " "
            + string.Join(" ", args) + "\n");
    }
}
