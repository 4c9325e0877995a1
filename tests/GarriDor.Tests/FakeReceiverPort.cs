/*
 * Stands in for the serial port and plays the receiver. Write records each frame and queues a
 * reply on the thread pool, Send pushes bytes into a queue that Read hands out one at a time, and
 * _lock guards the queue, the record and the wake-ups between them. Tests set Nav5, Sbas or
 * OpenFailure before use and inspect Written afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GarriDor.Commands;
using GarriDor.interfaces;

namespace GarriDor.Tests
{
    /// <summary>
    /// Serial port double that answers as a receiver does, 50 ms after a request: a CFG-NAV5 or
    /// CFG-SBAS poll gets the held payload, a set replaces it, and every CFG frame but CFG-RST gets
    /// an ACK.
    /// </summary>
    internal class FakeReceiverPort : ISerialPort
    {
        private readonly object _lock = new object();
        private readonly Queue<byte> _toHost = new Queue<byte>();
        private readonly List<byte[]> _written = new List<byte[]>();

        public byte[] Nav5 = new byte[36];
        public byte[] Sbas = new byte[8];
        public Exception OpenFailure;

        public bool DataTerminalReady { get; set; }
        public bool RequestToSendEnable { get; set; }
        public bool IsOpen { get; private set; }

        public void Open()
        {
            if (OpenFailure != null)
            {
                throw OpenFailure;
            }
            IsOpen = true;
        }

        public void Close()
        {
            lock (_lock)
            {
                IsOpen = false;
                Monitor.PulseAll(_lock);
            }
        }

        public void WriteLine(string text)
        {
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            byte[] frame = buffer.Skip(offset).Take(count).ToArray();
            lock (_lock)
            {
                _written.Add(frame);
            }
            // Byte 3 is the message id and byte 4 the low length byte. A zero-length frame is a
            // poll, answered with the held payload; any other length overwrites the held array,
            // copying exactly its length (36 or 8 bytes) from the payload.
            byte[] held = frame[3] == 0x24 ? Nav5 : frame[3] == 0x16 ? Sbas : null;
            var reply = new List<byte>();
            if (held != null && frame[4] == 0)
            {
                reply.AddRange(Frame(frame[2], frame[3], held));
            }
            else if (held != null)
            {
                Array.Copy(frame, 6, held, 0, held.Length);
            }
            // Every frame except id 0x04 gets a class 0x05, id 0x01 reply naming the request's
            // class and id, queued after any poll answer.
            if (frame[3] != 0x04)
            {
                reply.AddRange(Frame(0x05, 0x01, new byte[] { frame[2], frame[3] }));
            }
            // A receiver answers after the line has carried the request.
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(50);
                Send(reply.ToArray());
            });
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_lock)
            {
                if (_toHost.Count == 0)
                {
                    // Waits at most 20 ms; Send and Close pulse the lock to end the wait early.
                    Monitor.Wait(_lock, 20);
                }
                // As a real port does, a read blocked when the port closes ends with an exception.
                if (!IsOpen)
                {
                    throw new System.IO.IOException("The port is closed.");
                }
                if (_toHost.Count == 0)
                {
                    // Zero means nothing arrived within the wait; at most one byte is returned per
                    // call.
                    return 0;
                }
                buffer[offset] = _toHost.Dequeue();
                return 1;
            }
        }

        public void Send(byte[] bytes)
        {
            lock (_lock)
            {
                foreach (byte b in bytes)
                {
                    _toHost.Enqueue(b);
                }
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// The frames written so far with this message id, oldest first.
        /// </summary>
        public List<byte[]> Written(byte msgId)
        {
            lock (_lock)
            {
                // ToList copies under the lock, so the caller gets a snapshot while replies keep
                // arriving.
                return _written.Where(f => f[3] == msgId).ToList();
            }
        }

        public int WrittenCount
        {
            get { lock (_lock) { return _written.Count; } }
        }

        public static byte[] Frame(byte classId, byte msgId, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 8];
            frame[0] = 0xB5;
            frame[1] = 0x62;
            frame[2] = classId;
            frame[3] = msgId;
            // Length is stored little-endian over two bytes, and the checksum covers class, id,
            // length and payload, from index 2 for payload+4 bytes; an 8-byte payload gives a
            // 16-byte frame with its checksum at 14 and 15.
            frame[4] = (byte)payload.Length;
            frame[5] = (byte)(payload.Length >> 8);
            payload.CopyTo(frame, 6);
            byte ckA;
            byte ckB;
            new CfgCfgCmd().CalculateCheckSum(frame, 2, payload.Length + 4, out ckA, out ckB);
            frame[frame.Length - 2] = ckA;
            frame[frame.Length - 1] = ckB;
            return frame;
        }
    }
}
