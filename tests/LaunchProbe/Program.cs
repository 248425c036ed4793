using System;
using System.IO;

// The installer that the update tests sign and serve: it writes the arguments it was run with
// to the file that the environment variable LAUNCH_PROBE_OUT names.
static class Program
{
    static void Main(string[] args)
    {
        File.WriteAllText(Environment.GetEnvironmentVariable("LAUNCH_PROBE_OUT"), string.Join(" ", args));
    }
}
