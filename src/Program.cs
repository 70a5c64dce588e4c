/*
 * Reads or sets one relay's state through native functions in mxrelay.dll, driven by command-line
 * options. Parsed options pick the path: with -m the relay is written and then read back, without
 * it the relay is only read. Both native calls signal failure with a negative return; a failed
 * write prints a message, while a failed read prints nothing.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Runtime.InteropServices; 
using CommandLine; 
using CommandLine.Text; 

namespace mx_relay_ctl 
{ 
    class Program 
    { 
        class Options 
        { 
            /// <summary>
            /// Being unsigned, negative indexes are rejected by the parser; the value is later cast
            /// to int for the native calls.
            /// </summary>
            [Option('i', Required = true, HelpText = "-i <#Relay index> (Start from 0)")] 
            public uint RelayIndex { get; set; } 

            /// <summary>
            /// Null, meaning -m was omitted, selects the read-only path; any integer given is
            /// passed to the native call unchanged, not limited to 0 or 1.
            /// </summary>
            [Option('m', Default = null, HelpText = "-m <status>\n \t\t0 --> turn off\n\t\t1 --> turn on\n")] 
            public int? Mode { get; set; } 

            [Usage(ApplicationAlias = "mx-relay-ctl")] 
            public static IEnumerable<Example> Examples 
            { 
                get 
                { 
                    yield return new Example("Get value from relay index 1", new Options { RelayIndex = 1 }); 
                    yield return new Example("Turn on relay index 2", new Options { RelayIndex = 2, Mode = 1 }); 
                } 
            } 
        } 

        [DllImport("mxrelay.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetRelayData(int port);

        [DllImport("mxrelay.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetRelayData(int port,int mode);

        public struct Action_Struct
        {
            public int index;
            public int mode;
        }

        static void Main(string[] args) 
        { 
            // The lambda runs only when parsing succeeds; otherwise the library prints help or
            // errors and the relay is never touched.
            Parser.Default.ParseArguments<Options>(args).WithParsed(opts => 
            { 
                if (opts.Mode.HasValue) 
                { 
                    SetModeAction(opts);
                } 
                else 
                { 
                    GetModeAction(opts);
                } 
            }); 
        } 

        static void SetModeAction(Options opts)
        {
            Action_Struct action;
            action.index = (int)opts.RelayIndex;
            if (SetRelayData(action.index,opts.Mode.Value) < 0)
            {
                Console.WriteLine("Failed to set Relay index {0} value.",action.index);
                return;
            }
            // Reading back after a successful write prints the state the device reports rather
            // than the requested mode.
            action.mode = GetRelayData(action.index);
            if (action.mode >= 0)
            {
                Console.WriteLine("Relay index {0} data: {1}", action.index, action.mode);
            }
        }

        static void GetModeAction(Options opts)
        {
            Action_Struct action;
            action.index = (int)opts.RelayIndex;
            action.mode = GetRelayData(action.index);
            // A negative value marks a failed read, which is silently skipped.
            if (action.mode>=0)
            {
                Console.WriteLine(String.Format("Relay index {0} data: {1}", action.index, action.mode));
            }
        }
    } 
} 
