// Stand-in for the host's Dynamicweb.Logging namespace: warnings go to standard error.
using System;

namespace Dynamicweb.Logging
{
    public class LogManager
    {
        public static LogManager System { get; } = new LogManager();

        public Logger GetLogger(string category, string name)
        {
            return new Logger(category, name);
        }
    }

    public class Logger
    {
        private readonly string category;
        private readonly string name;

        internal Logger(string category, string name)
        {
            this.category = category;
            this.name = name;
        }

        public void Warn(string message)
        {
            Console.Error.WriteLine("WARN [" + category + "/" + name + "] " + message);
        }
    }
}
