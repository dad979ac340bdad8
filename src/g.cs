using System;
using System.Collections.Generic;
using System.IO;

namespace Library
{
    /// <summary>
    /// Command line and log helpers. The log is the file logFile in the folder path.
    /// </summary>
    public class G
    {
        string name;
        string logPath;

        public G(string name, string logFile, string path)
        {
            this.name = name;
            logPath = Path.Combine(path, logFile);
        }

        /// <summary>
        /// The folder that holds the running program.
        /// </summary>
        public static string getExecutablePath()
        {
            return AppContext.BaseDirectory;
        }

        /// <summary>
        /// Reads name=value arguments against the table (name, m or o, default, help). The result
        /// holds every name of the table. On an unknown or malformed argument, or a missing m
        /// parameter, prints the usage and ends the program with exit code 1.
        /// </summary>
        public static Dictionary<string, string> getParameters(string[] args, String[,] parameters)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                int i = arg.IndexOf('=');
                string key = i > 0 ? arg.Substring(0, i) : "";
                if (!isParameter(key, parameters))
                {
                    usage("invalid argument: " + arg, parameters);
                }
                p[key] = arg.Substring(i + 1);
            }
            for (int r = 0; r < parameters.GetLength(0); r++)
            {
                if (p.ContainsKey(parameters[r, 0]))
                {
                    continue;
                }
                if (parameters[r, 1] == "m")
                {
                    usage("missing parameter: " + parameters[r, 0], parameters);
                }
                p[parameters[r, 0]] = parameters[r, 2];
            }
            return p;
        }

        static bool isParameter(string key, String[,] parameters)
        {
            for (int r = 0; r < parameters.GetLength(0); r++)
            {
                if (parameters[r, 0] == key)
                {
                    return true;
                }
            }
            return false;
        }

        static void usage(string text, String[,] parameters)
        {
            Console.WriteLine(text);
            Console.WriteLine("usage: name=value ...");
            for (int r = 0; r < parameters.GetLength(0); r++)
            {
                Console.WriteLine("  " + parameters[r, 0] + (parameters[r, 1] == "m" ? " (mandatory)" : " (optional)")
                    + (parameters[r, 2] == "" ? "" : " default " + parameters[r, 2]) + ": " + parameters[r, 3]);
            }
            Environment.Exit(1);
        }

        public void write_header(string text, Dictionary<string, string> p)
        {
            WriteLog(name + " " + text);
            foreach (KeyValuePair<string, string> kv in p)
            {
                File.AppendAllText(logPath, kv.Key + "=" + kv.Value + Environment.NewLine);
            }
        }

        public void WriteLog(string text)
        {
            File.AppendAllText(logPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
        }
    }
}
