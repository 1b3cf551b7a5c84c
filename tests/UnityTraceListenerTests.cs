/*
 * Checks how the listener routes Trace output to the UnityEngine Debug calls, each of which prints
 * one prefixed line. Run captures that output around a block of traces, and each test compares the
 * whole text against the level suffix, message type, filtering and format rules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BridaFen.UnityTraceLogger.Tests
{
    public class UnityTraceListenerTests
    {
        // Registers the listener as a game does, runs the traces and returns what the UnityEngine stand-in printed.
        static string Run(UnityTraceListener listener, Action trace)
        {
            // Console and Trace.Listeners are process-wide, so the finally block restores both;
            // otherwise the listener would stay registered and later tests would print twice.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            Trace.Listeners.Add(listener);
            try
            {
                trace();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                Console.SetOut(console);
            }
            // Normalizing line endings lets expected strings use \n on every platform.
            return output.ToString().Replace("\r\n", "\n");
        }

        [Fact]
        public void CategoryLevelPicksTheLog()
        {
            var printed = Run(new UnityTraceListener(), () =>
            {
                Trace.WriteLine("a", "Net:D");
                Trace.WriteLine("b", "Net:Info");
                Trace.WriteLine("c", "Net:WARN");
                Trace.WriteLine("d", "Net:err");
                Trace.WriteLine("e", "Net:verbose");
            });
            // Suffixes in any case, as a letter or a word, pick the log type and are cut from the
            // bracketed name; "verbose" is unrecognized, so it stays in the name and goes to Log.
            Assert.Equal("Log: [Net] a\nLog: [Net] b\nWarning: [Net] c\nError: [Net] d\nLog: [Net:verbose] e\n", printed);
        }

        [Fact]
        public void MessageTypePicksTheLog()
        {
            var printed = Run(new UnityTraceListener(), () =>
            {
                Trace.WriteLine("Dom Information : 1 : a");
                Trace.WriteLine("Dom Warning : 2 : b");
                Trace.WriteLine("Dom Error : 3 : c");
                Trace.WriteLine("plain");
            });
            // The type word before the first " : " picks the log and only the trailing text is
            // printed; a plain line goes to Log unchanged.
            Assert.Equal("Log: a\nWarning: b\nError: c\nLog: plain\n", printed);
        }

        [Fact]
        public void LogLevelAndBlacklistDrop()
        {
            var listener = new UnityTraceListener
            {
                logLevel = LogLevelType.Warning | LogLevelType.Error,
                blacklist = new HashSet<string> { "Ui" },
            };
            var printed = Run(listener, () =>
            {
                Trace.WriteLine("a", "Net:d");
                Trace.WriteLine("b", "Net:i");
                Trace.WriteLine("Dom Information : 1 : c");
                Trace.WriteLine("d", "Ui:e");
                Trace.WriteLine("e", "Net:e");
            });
            // Debug and Info traces, the Information message and the blacklisted Ui error are all
            // dropped.
            Assert.Equal("Error: [Net] e\n", printed);

            // None drops every trace, even uncategorized ones.
            listener.logLevel = LogLevelType.None;
            Assert.Equal("", Run(listener, () =>
            {
                Trace.WriteLine("a", "Net");
                Trace.WriteLine("plain");
            }));
        }

        [Fact]
        public void LogFormatShapesTheLine()
        {
            // {0} receives the category without its suffix and {1} the message.
            var printed = Run(new UnityTraceListener { logFormat = "{1} ({0})" }, () => Trace.WriteLine("low", "Net:w"));
            Assert.Equal("Warning: low (Net)\n", printed);
        }
    }
}
