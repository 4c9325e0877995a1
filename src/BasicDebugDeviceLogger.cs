/*
 * Implements IDeviceLogger without producing any output. Every level reports itself as enabled.
 * The plain message overloads have empty bodies. Each Formatted overload only passes its
 * parameters to MessageParametersToString, and the result is dropped. Any of these loggers can be
 * called freely at any level with no visible effect.
 */
using System;
using System.Text;
using GarriDor.interfaces;
namespace GarriDor
{
/// <summary>
/// A basic implementation of <see cref="IDeviceLogger"/> to be used for debugging
/// only (methods are empty and no logging is performed).
/// </summary>
public class BasicDebugDeviceLogger : IDeviceLogger
{
	/// <summary>
	/// Like the other four Is...Enabled properties, this returns true unconditionally, so callers
	/// that check a level first still go on to call a method that does nothing.
	/// </summary>
	public bool IsDebugEnabled {
		get {
			return true;
		}
	}

	public bool IsErrorEnabled {
		get {
			return true;
		}
	}

	public bool IsFatalEnabled {
		get {
			return true;
		}
	}

	public bool IsInfoEnabled {
		get {
			return true;
		}
	}

	public bool IsWarnEnabled {
		get {
			return true;
		}
	}

	/// <summary>
	/// Empty body: the message is ignored, as are the message and exception passed to the
	/// two-argument overloads of every level.
	/// </summary>
	public void Debug(object message)
	{
	}

	public void Debug(object message, Exception exception)
	{
	}

	/// <summary>
	/// Neither formatProvider nor messageFormat is read; only the parameter array is visited.
	/// </summary>
	public void DebugFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void DebugFormatted(string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	/// <summary>
	/// The built string is discarded by every caller. A null element adds an empty entry.
	/// </summary>
	string MessageParametersToString(params object[] messageParameters)
	{
		// Each parameter is appended after a leading comma, so parameters 5 and "a" produce
		// ",5,a", and an empty array produces an empty string.
		var builder=new StringBuilder();
		foreach (var message in messageParameters)
		{
			builder.Append("," + message);
		}
		return builder.ToString();
	}

	public void Error(object message)
	{
	}

	public void Error(object message, Exception exception)
	{
	}

	public void ErrorFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void ErrorFormatted(string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void Fatal(object message)
	{
	}

	public void Fatal(object message, Exception exception)
	{
	}

	public void FatalFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void FatalFormatted(string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void Info(object message)
	{
	}

	public void Info(object message, Exception exception)
	{
	}

	public void InfoFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void InfoFormatted(string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void Warn(object message)
	{
	}

	public void Warn(object message, Exception exception)
	{
	}

	public void WarnFormatted(IFormatProvider formatProvider, string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}

	public void WarnFormatted(string messageFormat, params object[] messageParameters)
	{
		MessageParametersToString(messageParameters);
	}
}
}
