/*
 * Routes System.Diagnostics trace output into the Unity console, picking Debug.Log, LogWarning or
 * LogError by severity. Plain messages are parsed for the "<domain> <Information|Warning|Error> :
 * <id> : <text>" shape, and categorized ones take their level from an optional ":level" suffix on
 * the category. The public fields are read on every call: a flags mask decides which severities
 * pass, an optional blacklist drops names, and logFormat joins the name and the message. Both
 * WriteLine overloads forward to the matching Write.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace BridaFen.UnityTraceLogger
{
    /// <summary>
    /// Values are single bits so they combine; for example, Warning | Error gives 12 and lets only
    /// those two severities through.
    /// </summary>
    [System.Flags]
    public enum LogLevelType
    {
        None    = 0,
        Debug   = (1 << 0),
        Info    = (1 << 1),
        Warning = (1 << 2),
        Error   = (1 << 3),
        All     = (Debug | Info | Warning | Error),
    }

    public class UnityTraceListener : System.Diagnostics.TraceListener
    {
        // <category> = <name>[":" <logLevel>]
        // e.g, LogicServer:info
        static readonly Regex _categoryRegex = new Regex(@"^(.*?)(?::(d|debug|i|info|information|w|warn|warning|e|err|error))?$", RegexOptions.IgnoreCase);

        // <message> = <appDomain> " " <eventType (named Information, Warning or Error)> " : " <eventId> " : " <message>, e.g., DefaultDomain.frontend Information : 0 : Information message
        static readonly Regex _messageRegex = new Regex(@"^(.+) (Information|Warning|Error) : (\d+) : (.+)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>
        /// None makes every entry point return at once, before any parsing.
        /// </summary>
        public LogLevelType logLevel = LogLevelType.All;
        /// <summary>
        /// Slot {0} gets the category name, or the whole category string when no level is
        /// recognized, and slot {1} gets the message.
        /// </summary>
        public string logFormat = "[{0}] {1}";
        /// <summary>
        /// When null, nothing is filtered; otherwise entries are compared with the name part before
        /// the colon.
        /// </summary>
        public HashSet<string> blacklist = null;

        public override string Name => "UnityTraceListener";

        public override void Write(string message)
        {
            if (logLevel == LogLevelType.None)
                return;

            var match = _messageRegex.Match(message);
            // Text that does not fit the shape goes to Debug.Log unchanged, whatever the mask
            // says.
            if (!match.Success || match.Groups.Count < 5)
            {
                Debug.Log(message);
            }
            else
            {
                // The regex matches case-insensitively but this switch does not, so "information"
                // in lowercase reaches the default branch and logs the raw text.
                switch(match.Groups[2].Value)
                {
                case "Information":
                    // Only group 4, the message text, is logged, so the domain and id are dropped.
                    // A masked-out message returns without any fallback output.
                    if ((logLevel & LogLevelType.Info) != 0)
                        Debug.Log(match.Groups[4].Value);
                    return;
                case "Warning":
                    if ((logLevel & LogLevelType.Warning) != 0)
                        Debug.LogWarning(match.Groups[4].Value);
                    return;
                case "Error":
                    if ((logLevel & LogLevelType.Error) != 0)
                        Debug.LogError(match.Groups[4].Value);
                    return;
                default:
                    Debug.Log(message);
                    break;
                }
            }
        }

        public override void WriteLine(string message)
        {
            if (logLevel == LogLevelType.None)
                return;

            Write(message);
        }

        public override void Write(string message, string category)
        {
            if (logLevel == LogLevelType.None)
                return ;

            // For "LogicServer:info", group 1 is "LogicServer" and group 2 is "info". For
            // "Net:verbose" the suffix does not match, so group 1 is the whole string and group 2
            // is empty.
            var match = _categoryRegex.Match(category);
            if (!match.Success || match.Groups.Count < 3)
            {
                Debug.Log(string.Format(logFormat, category, message));
            }
            else
            {
                // == blacklist
                if (blacklist != null && blacklist.Contains(match.Groups[1].Value))
                    return;

                // == prefix
                var key = match.Groups[2].Value.ToLowerInvariant();
                // Lowercasing lets "INFO" match. An empty or unknown key falls out of the switch
                // into the default log below.
                switch (key)
                {
                case "d":
                case "debug":
                    if ((logLevel & LogLevelType.Debug) != 0)
                        Debug.Log(string.Format(logFormat, match.Groups[1].Value, message));
                    return;
                case "i":
                case "info":
                case "information":
                    if ((logLevel & LogLevelType.Info) != 0)
                        Debug.Log(string.Format(logFormat, match.Groups[1].Value, message));
                    return;
                case "w":
                case "warn":
                case "warning":
                    if ((logLevel & LogLevelType.Warning) != 0)
                        Debug.LogWarning(string.Format(logFormat, match.Groups[1].Value, message));
                    return;
                case "e":
                case "err":
                case "error":
                    if ((logLevel & LogLevelType.Error) != 0)
                        Debug.LogError(string.Format(logFormat, match.Groups[1].Value, message));
                    return;
                }

                // if key is invalid or unknown, output as default log.
                Debug.Log(string.Format(logFormat, category, message));
            }
        }

        public override void WriteLine(string message, string category)
        {
            if (logLevel == LogLevelType.None)
                return ;

            Write(message, category);
        }
    }
}
