// Does a game's part: registers the listener in Trace.Listeners, then traces each line of standard input.
// Arguments: [logLevel, e.g. Warning,Error] [logFormat] [blacklisted names...]
// Input lines: "category<TAB>message", or a message alone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaFen.UnityTraceLogger;

var listener = new UnityTraceListener();
if (args.Length > 0)
    listener.logLevel = Enum.Parse<LogLevelType>(args[0], true);
if (args.Length > 1)
    listener.logFormat = args[1];
if (args.Length > 2)
    listener.blacklist = new HashSet<string>(args.Skip(2));
Trace.Listeners.Add(listener);

string line;
while ((line = Console.ReadLine()) != null)
{
    // A count of 2 keeps later tabs in the message.
    var parts = line.Split('\t', 2);
    if (parts.Length == 2)
        Trace.WriteLine(parts[1], parts[0]);
    else
        Trace.WriteLine(line);
}
