/*
 * Entry point: reads command-line parameters against the table below, sets up logging, runs the
 * init or reservation action and returns Program.status as the process exit code.
 */
using System;
using System.Collections.Generic;
using Library;

namespace goki
{
    class Program
    {
        /// <summary>
        /// Exit code: stays 0 unless an action or the default branch below sets it to 1.
        /// </summary>
        public static int status = 0;
        public static G g;
        /// <summary>
        /// Each row holds a name, m or o, a default value and help text. Only path and url have a
        /// non-empty default.
        /// </summary>
        static String[,] parameters = new String[,] {
               {"action","m","","init/reservation" },
               {"accesstoken","m","","access-token for site from goki dashboard"},
               {"path","o",G.getExecutablePath(),"application path" },
               {"siteid","o","","site id for init" },
               {"filename","o","","file containing reservation information" },
               {"url","o","https://api.stg.goki.travel","check-in service address" },
               };
        static int Main(string[] args)
        {
            Dictionary<string, string> p = G.getParameters(args, parameters);
            // g must be assigned before either action runs, since both log through Program.g.
            g = new G("goki", "goki.log", p["path"]);
            g.write_header("", p);
            switch (p["action"])
            {
                case "init":
                    // Wait blocks until the async action finishes, so status is final when Main
                    // returns it.
                    Init.Run(p["accesstoken"], p["siteid"], p["url"]).Wait();
                    break;
                case "reservation":
                    Reservation.Run(p["accesstoken"], p["filename"], p["url"]).Wait();
                    break;
                default:
                    g.WriteLog("invalid action: " + p["action"]);
                    status = 1;
                    break;

            }


            return status;
        }


    }
}
