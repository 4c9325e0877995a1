/*
 * Tracks whether a device command has finished, and whether it succeeded or failed with an
 * exception, for threads that poll IsComplete or block on CommandWaitHandle. The wait handle is
 * created only when first requested. Either Complete overload records the outcome and sets that
 * handle if it exists. Every state change runs under one lock, so completion and handle creation
 * cannot interleave. UbloxCommandResult adds a reference to the command being tracked.
 */
using System;
using System.Threading;

using GarriDor.interfaces;
using GarriDor.Commands;

namespace GarriDor
{
    public class DeviceCommandResult : IDeviceCommandResult, IDisposable
    {
        private readonly object _locker = new object();
        private bool _isComplete;
        private ManualResetEvent _waitHandle;

        private bool _disposed = false;

        public WaitHandle CommandWaitHandle
        {
            get
            {
                WaitHandle result;

                lock (Locker)
                {
                    if (_disposed)
                        throw new ObjectDisposedException("The device command result has been disposed.");

                    // A handle created after completion starts signaled from IsComplete, because
                    // SignalWaitHandle had no handle to set at that time; without this, a late
                    // waiter would block forever.
                    result = _waitHandle = (_waitHandle == null) ? new ManualResetEvent(IsComplete)
                                                                 : _waitHandle;
                }

                return result;
            }
        }

        protected object Locker
        {
            get
            {
                return this._locker;
            }
        }

        /// <summary>
        /// Method: Disposed
        /// Description:get is disposed
        /// </summary>
        public bool Disposed
        {
            get
            {
                return _disposed;
            }
        }

        public bool CompletedSuccessfully
        {
            get; 
            private set;
        }

        public bool CompletedSynchronously
        {
            get; 
            private set;
        }

        public Exception Exception
        {
            get; 
            private set;
        }

        public bool IsComplete
        {
            get
            {
                bool result;

                lock (Locker)
                {
                    result = _isComplete;
                }

                return result;
            }

            private set
            {
                lock (Locker)
                {
                    _isComplete = value;
                }
            }

        }

        public void Dispose()
        {
            lock (Locker)
            {
                // Dispose only sets the disposed flag, after which CommandWaitHandle throws and
                // SignalWaitHandle stops setting the handle.
                Dispose(true); 
            }
        }

        public virtual void Complete(bool completedSynchronously)
        {
            lock (Locker)
            {
                // The IsComplete setter takes Locker again; Monitor locks are reentrant, so this
                // nested lock on the same thread does not deadlock.
                IsComplete = true;
                CompletedSuccessfully = true;
                CompletedSynchronously = completedSynchronously;

                SignalWaitHandle();
            }            
        }

        public void Complete(Exception exception, bool completedSynchronously)
        {
            lock (Locker)
            {
                IsComplete = true;
                CompletedSuccessfully = false;
                CompletedSynchronously = completedSynchronously;

                // CompletedSuccessfully is false here; callers read Exception for the cause, which
                // may be whatever was passed, null included.
                Exception = exception;

                SignalWaitHandle();
            }            
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (Locker)
            {
                // A repeated Dispose call finds _disposed already true and changes nothing.
                if (disposing && !_disposed)
                {
                    _disposed = true;
                }
            }
        }

        private void SignalWaitHandle()
        {
            lock (Locker)
            {
                if (!_disposed &&
                    _waitHandle != null)
                {
                    _waitHandle.Set();
                }
            }
        }
    }

    public class UbloxCommandResult : DeviceCommandResult
    {
        /// <summary>
        /// Public field set once by the constructor; nothing here checks it for null.
        /// </summary>
        public UbloxCommand Command;

        public UbloxCommandResult(UbloxCommand command) : base()
        {
            Command = command;
        }
    }
}
