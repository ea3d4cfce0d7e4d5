// Stand-in for System.IO.Ports.SerialPort of System.dll, compiled into EasySet instead of the real
// one when it is built off Windows (src/EasySet.csproj, CS0436 suppressed). Mono's SerialPort
// never raises DataReceived and cannot open a pty, so there it would reach no controller.
//
// This port has no wire: it has one name, "COM13", and behind it sits the stand-in controller of
// Controller.cs. Bytes written go to the controller; its reply, if any, is put into the input
// buffer a few milliseconds later and DataReceived is raised on a thread-pool thread, as the real
// port does. The line settings are kept but change nothing.
//
// Configuration: none here. The controller's memory file is set by the environment variable
// EASYSET_CONTROLLER_FILE (see Controller.cs); it is loaded each time the port is opened.
//
// Only the members CommunicationManager uses are here. SerialDataReceivedEventHandler and
// SerialDataReceivedEventArgs are defined too, because the real event arguments have no public
// constructor. Parity and StopBits are System.dll's.

using System.Collections.Generic;
using System.Threading;
using USB_COM_Phase_2.Stubs;

namespace System.IO.Ports
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPort
    {
        // Milliseconds between a request frame and the controller's reply in the input buffer.
        private const int ReplyDelay = 5;

        // Bytes from the controller not yet read; locked, since replies arrive on pool threads.
        private readonly List<byte> inBuffer = new List<byte>();
        // Bytes written since the last LF: the request frame being sent.
        private readonly List<byte> outLine = new List<byte>();
        private Controller controller;
        private bool isOpen;

        public SerialPort()
        {
            // The real port's defaults.
            PortName = "COM1";
            BaudRate = 9600;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
        }

        public event SerialDataReceivedEventHandler DataReceived;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public int BytesToRead
        {
            get
            {
                lock (inBuffer)
                {
                    return inBuffer.Count;
                }
            }
        }

        public static string[] GetPortNames()
        {
            return new string[] { Controller.PortName };
        }

        public void Open()
        {
            controller = Controller.Load();
            outLine.Clear();
            lock (inBuffer)
            {
                inBuffer.Clear();
                isOpen = true;
            }
        }

        public void Close()
        {
            lock (inBuffer)
            {
                isOpen = false;
                inBuffer.Clear();
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            // A frame ends with LF; each whole frame goes to the controller.
            for (int i = offset; i < offset + count; i++)
            {
                outLine.Add(buffer[i]);
                if (buffer[i] == 0x0A)
                {
                    byte[] reply = controller.Receive(outLine.ToArray());
                    outLine.Clear();
                    if (reply != null)
                    {
                        ThreadPool.QueueUserWorkItem(delegate { Deliver(reply); });
                    }
                }
            }
        }

        // Returns what is there, at most count bytes (the program reads what BytesToRead told).
        public int Read(byte[] buffer, int offset, int count)
        {
            lock (inBuffer)
            {
                int n = Math.Min(count, inBuffer.Count);
                inBuffer.CopyTo(0, buffer, offset, n);
                inBuffer.RemoveRange(0, n);
                return n;
            }
        }

        public void DiscardInBuffer()
        {
            lock (inBuffer)
            {
                inBuffer.Clear();
            }
        }

        // Runs on a pool thread: the reply reaches the input buffer, then DataReceived is raised.
        private void Deliver(byte[] reply)
        {
            Thread.Sleep(ReplyDelay);
            lock (inBuffer)
            {
                if (!isOpen)
                {
                    return;
                }
                inBuffer.AddRange(reply);
            }
            SerialDataReceivedEventHandler handler = DataReceived;
            if (handler != null)
            {
                handler(this, new SerialDataReceivedEventArgs());
            }
        }
    }
}
