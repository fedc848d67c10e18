/*
 * Console entry point that takes three positional arguments plus an optional /RAS switch, passes
 * them to CrystalFilter.DoImport, and reports the outcome only through the process exit code.
 */
using System;
using ReportDesignerApp.Util;

namespace CrystalReportImporter
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine(@"WELSANO, Version 2.0.20203.457");
            Console.WriteLine("Crystal Report Importer for VS2008");
            var ras = false;
            var args2 = new string[3];
            var cnt = 0;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "/RAS")
                    ras = true;
                else
                {
                    // Arguments beyond the third are counted but not stored, so cnt exceeds 3 and
                    // the run is rejected below.
                    if (cnt < args2.Length)
                        args2[cnt] = args[i];
                    cnt++;
                }
            }
            if (cnt != 3)
            {
                Environment.ExitCode = 1;
                return;
            }
            try
            {
                CrystalFilter.DoImport(args2[0], args2[1], args2[2], ras);
            }
            catch (TypeInitializationException)
            {
                // Type initialization failures exit with 4, other exceptions with 2.
                Environment.ExitCode = 4;
                return;
            }
            catch (Exception)
            {
                Environment.ExitCode = 2;
                return;
            }
        }
    }
}
