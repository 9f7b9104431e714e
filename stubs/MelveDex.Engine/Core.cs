// A plain stand-in for the MelveDex engine's logger, which the engine, the host of this plug-in, provides.
using System;

namespace MelveDex.Engine.Core
{
    public enum LoggingLevel
    {
        Trace,
        Diagnostic,
        Error
    }

    public static class Logger
    {
        public static void Log(LoggingLevel level, string message)
        {
            Console.Error.WriteLine(level + ": " + message);
        }
    }
}
