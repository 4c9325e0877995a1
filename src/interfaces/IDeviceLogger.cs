/*
 * Logging contract used by GPSPortHandler: five severity levels, each with an enabled flag, a
 * plain message call, two formatted variants (with and without an IFormatProvider) and an overload
 * that also takes an Exception. The handler logs port settings and raw bytes at Info and failures
 * at Error.
 */
namespace GarriDor.interfaces
{
    using System;

    public interface IDeviceLogger
    {
        /// <summary>
        /// GPSPortHandler calls Info and Error without consulting these flags.
        /// </summary>
        bool IsDebugEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }
        bool IsInfoEnabled  { get; }
        bool IsWarnEnabled  { get; }

        void Debug(object message);
        void DebugFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters);
        void DebugFormatted(string messageFormat, params object[] messageParameters);
        void Debug(object message, Exception exception);

        void Error(object message);
        void ErrorFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters);
        void ErrorFormatted(string messageFormat, params object[] messageParameters);
        /// <summary>
        /// GPSPortHandler uses this overload when its read thread fails, passing the caught
        /// exception.
        /// </summary>
        void Error(object message, Exception exception);

        void Fatal(object message);
        void FatalFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters);
        void FatalFormatted(string messageFormat, params object[] messageParameters);
        void Fatal(object message, Exception exception);

        void Info(object message);
        void InfoFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters);
        void InfoFormatted(string messageFormat, params object[] messageParameters);
        void Info(object message, Exception exception);

        void Warn(object message);
        void WarnFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters);
        void WarnFormatted(string messageFormat, params object[] messageParameters);
        void Warn(object message, Exception exception);
    }
}
