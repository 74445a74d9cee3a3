/*
 * Reads -port and -rate integers from the process arguments once, on first use, and returns them
 * or a default supplied by the caller.
 */
using System;

namespace Battle_Royale
{
    public class CommandLine : BaseObj
    {
        public override int PreSpawn { get { return 4; } }

        private bool init;
        private int port = -1;
        private int rate = -1;

        private void Init()
        {
            if (init) return;

            string[] args = Environment.GetCommandLineArgs();

            // Index 0 is the program path, so the scan starts at 1; if a flag is repeated, its
            // last parsable value wins.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "-port")
                {
                    if (i + 1 < args.Length)
                    {
                        var s = args[i + 1];
                        int v;

                        // A value that fails to parse leaves the field at -1.
                        if (Int32.TryParse(s, out v))
                            port = v;
                    }
                }
                else if (args[i] == "-rate")
                {
                    if (i + 1 < args.Length)
                    {
                        var s = args[i + 1];
                        int v;

                        if (Int32.TryParse(s, out v))
                            rate = v;
                    }
                }
            }

            init = true;
        }

        public int GetPort(int def)
        {
            Init();

            // A negative value means unset: with "-port 7777", GetPort(80) returns 7777; without
            // the flag it returns 80, and "-port -5" also returns 80.
            return port < 0 ? def : port;
        }

        public int GetRate(int def)
        {
            Init();

            return rate < 0 ? def : rate;
        }
    }
}
