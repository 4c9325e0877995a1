using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;
using GarriDor.interfaces;

namespace GarriDor
{
/// <summary>
/// Represents a table of commands (and associated results) that can be repeatedly
/// tested to determine whether each particular command (and possibly result) has completed.
/// </summary>
	public class DeviceCommandTable
	{
		readonly object _locker;

		readonly Dictionary<int, List<KeyValuePair<DeviceCommandResult, DeviceCommandCallback>>> _results;

/// <summary>
/// Initializes a new instance of the <see cref="DeviceCommandTable"/> class.
/// </summary>
		public DeviceCommandTable()
		{
			_results = new Dictionary<int, List<KeyValuePair<DeviceCommandResult, DeviceCommandCallback>>>();
			_locker = new object();
		}

/// <summary>
/// Assigns a completed state to all results associated with the specified command. If any of the results
/// represent running commands they will be completed successfully.
/// </summary>
/// <param name="command">The command to complete.</param>
/// <param name="synchronous">Specifies whether the method should return as soon as the command is
/// completed (<b>false</b>) or wait for the corresponding callback handler to exit (<b>true</b>).</param>
/// <returns>true if the command is found and completed; otherwise false.</returns>
		public bool CompleteCommand(int command, bool synchronous)
		{
			return CompleteCommand(command, null, synchronous);
		}

/// <summary>
/// Assigns a completed state to all results associated with the specified command. If any of the results
/// represent running commands, they will be completed ignoring the specified exception.
/// </summary>
/// <param name="command">The command to complete.</param>
/// <param name="exception">The exception that prevented the command from completing successfully. If
/// null the command is completed successfully.</param>
/// <param name="synchronous">Specifies whether the method should return as soon as the command is
/// completed (<b>false</b>) or wait for the corresponding callback handler to exit (<b>true</b>).</param>
/// <returns>true if the command is found and completed; otherwise false.</returns>
		public bool CompleteCommand(int command, Exception exception, bool synchronous)
		{
			// Callbacks run while the lock is held, so a callback that waits on another thread
			// using this table can deadlock.
			lock (_locker)
			{
				if (_results.ContainsKey(command))
				{
					try
					{
						List<KeyValuePair<DeviceCommandResult, DeviceCommandCallback>> values = _results[command];

						foreach (var pair in values)
						{
							DeviceCommandResult result = pair.Key;
							DeviceCommandCallback callback = pair.Value;

							if (exception != null)
							{
								result.Complete(exception, synchronous);
							}
							else
							{
								result.Complete(synchronous);
							}

							if (callback != null)
							{
								callback(result);
							}
						}

						return true;
					}
					finally
					{
						// The entry is removed even if a Complete call or a callback throws, so a
						// command is never completed twice.
						_results.Remove(command);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets the results associated with the specified command.
		/// </summary>
		/// <param name="command">The command to get the results for.</param>
		/// <returns>A collection of results.</returns>
		public Collection<DeviceCommandResult> GetResultsForCommand (int command)
		{
			lock (_locker)
			{
				if (_results.ContainsKey (command))
				{
					List<KeyValuePair<DeviceCommandResult, DeviceCommandCallback>> values = _results[command];
					// Returns a copy, so the caller can iterate without holding the lock. An
					// unknown id gives an empty collection.
					var results = new Collection<DeviceCommandResult>();
					foreach (var pair in values)
					{
						results.Add(pair.Key);
					}
					return results;
				}
				return new Collection<DeviceCommandResult>();
			}
		}

		/// <summary>
		/// Gets all results.
		/// </summary>
		/// <returns>A collection of results.</returns>
		public Collection<DeviceCommandResult> GetAllResults ()
		{
			lock (_locker)
			{
				var results = new Collection<DeviceCommandResult>();
				foreach (var pair in _results.SelectMany (pairs => pairs.Value))
				{

					results.Add (pair.Key);
				}
				return results;
			}
		}

		 /// <summary>
		 /// Registers a command result.
		 /// </summary>
		 /// <param name="command">The command to associated the result with.</param>
		 /// <param name="result">The result to register.</param>
		 /// <param name="callback">An optional callback method for the result.</param>
		 /// <returns>true if this is the first time the command is registered; false otherwise. If false
		 /// returned a reset call should be issued.</returns>
		 /// <exception cref="ArgumentNullException">Thrown if result is null.</exception>
		public bool RegisterCommandResult (int command, DeviceCommandResult result, DeviceCommandCallback callback)
		{
			if (result == null)
			{
				throw new ArgumentNullException ("result");
			}

			lock (_locker)
			{
				// True only when this id had no pending entry yet. A duplicate registration
				// appends to the list and returns false.
				bool firstRegistration = false;
				if (!_results.ContainsKey (command))
				{
					_results.Add (command, new List<KeyValuePair<DeviceCommandResult, DeviceCommandCallback>>());
					firstRegistration = true;
				}

				_results[command].Add (new KeyValuePair<DeviceCommandResult, DeviceCommandCallback> (result, callback));

				return firstRegistration;
			}
		}

		/// <summary>
		/// Resets <i>all</i> commands in the table.
		/// </summary>
		public void Reset ()
		{
			lock (_locker)
			{
				// GetAllResults takes _locker again. This is allowed because C# lock is re-entrant
				// on the same thread.
				foreach (var result in GetAllResults())
				{
					// Callbacks are not invoked here, unlike CompleteCommand.
					result.Complete(null, false);
				}
				_results.Clear ();
			}
		}
	}
}
