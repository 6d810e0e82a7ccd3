/*
 * Formats trace lines and hands them, with the simple name of T as source, to the process-wide
 * TraceManager, which passes each line to every writer registered at that moment; lines written
 * before any registration go nowhere.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Nokia.CareSuite.Diagnostics
{
    /// <summary>
    /// Writes trace lines on behalf of <typeparamref name="T"/> to the writers registered with
    /// <see cref="TraceManager"/>.
    /// </summary>
    /// <typeparam name="T">The class the lines come from; its name is the line's source.</typeparam>
    public static class Tracer<T>
    {
        public static void WriteInformation(string message)
        {
            Write(TraceEventType.Information, message);
        }

        public static void WriteInformation(string format, params object[] args)
        {
            // Formats with the invariant culture, so 1.5 in args is written as 1.5 on every
            // machine, never 1,5.
            Write(TraceEventType.Information, string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void WriteWarning(string format, params object[] args)
        {
            Write(TraceEventType.Warning, string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void WriteWarning(Exception exception)
        {
            Write(TraceEventType.Warning, exception.ToString());
        }

        public static void WriteWarning(Exception exception, string message)
        {
            // The message comes first, then the exception's full ToString text, stack trace
            // included, on the next line.
            Write(TraceEventType.Warning, message + Environment.NewLine + exception);
        }

        public static void WriteError(string message)
        {
            Write(TraceEventType.Error, message);
        }

        public static void WriteError(Exception exception)
        {
            Write(TraceEventType.Error, exception.ToString());
        }

        public static void WriteError(Exception exception, string message)
        {
            Write(TraceEventType.Error, message + Environment.NewLine + exception);
        }

        private static void Write(TraceEventType eventType, string message)
        {
            // typeof(T).Name omits the namespace; a generic T keeps its arity suffix, e.g. List`1.
            TraceManager.Instance.Write(eventType, typeof(T).Name, message);
        }
    }
}
