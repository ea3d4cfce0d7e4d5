using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing;
using System.Text;

namespace USB_COM_Phase_2
{
    /**
    * This class allows to access the COM port and to exchange data on it.
    */
    public class CommunicationManager
    {
        #region Member Variables
        private string _baudRate = string.Empty;
        private string _parity = string.Empty;
        private string _stopBits = string.Empty;
        private string _dataBits = string.Empty;
        private string _portName = string.Empty;
        public RichTextBox _displayWindow;
        public Color[] MessageColor = { Color.Green, Color.Black };

         // Status bits. State machine needs to wait for these bits.
        public const int IDLE = 0;
        public const int SOPDR = 1;
        public const int EOPDDR = 2;
        public const int EOPDAR = 3;
        public const int PRFP = 4;

        //this is the main point of the class, a serial port to access the device
        private SerialPort comPort = new SerialPort();
        #endregion

        #region Properties
        public string PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }
        public RichTextBox DisplayWindow
        {
            get { return _displayWindow; }
            set { _displayWindow = value; }
        }
        #endregion

        #region Constructor
        public CommunicationManager(string baud, string par, string sBits, string dBits, string name)
        {
            _baudRate = baud;
            _parity = par;
            _stopBits = sBits;
            _dataBits = dBits;
            _portName = name;
            comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
        }

        public CommunicationManager()
        {
            _baudRate = string.Empty;
            _parity = string.Empty;
            _stopBits = string.Empty;
            _dataBits = string.Empty;
            _portName = "COM1";
            comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
        }
        #endregion

        public enum MessageType { Comment, Normal };

        /**
         * Writes hex data to the com port. So, data must be in hex.
         * */
        public void WriteData(string msg)
        {
            // Only a FormatException from HexToByte is caught; on it nothing is written, but
            // cmdBackup and timerIter were already set and the input buffer already discarded.
            try
            {
                GlobalVars.cmdBackup = msg;
                GlobalVars.timerIter = 0;
                // Discarding unread input before sending keeps leftover bytes from an earlier
                // reply out of the next parse.
                comPort.DiscardInBuffer();
                byte[] binaryData = HexToByte(msg);
                byte[] convertedData = ByteToModBusASCII(binaryData);
                comPort.Write(convertedData, 0, convertedData.Length);
            }
            catch (FormatException)
            {
            }
        }

        private unsafe byte[] ByteToModBusASCII(byte[] inByte)
        {
            // Frame layout: ':' start byte, two ASCII hex characters per payload byte, two for the
            // checksum, then CR LF. A 3-byte payload gives 1 + 6 + 2 + 2 = 11 bytes.
            var frame = new byte[inByte.Length * 2 + 5];
            byte tempASCIIH = 0;
            byte tempASCIIL = 0;
            int i = 0;
            int checkSum = 0;

            //SOPD character
            frame[0] = 0x3A;

            //convert payload to ASCII
            for (i = 0; i < inByte.Length; i++)
            {
                checkSum += inByte[i];
                ByteToASCII(inByte[i], &tempASCIIH, &tempASCIIL);
                frame[i * 2 + 1] = tempASCIIH;
                frame[i * 2 + 2] = tempASCIIL;
            }

            //take checksum and convert to ASCII
            checkSum = ~(checkSum - 1); // checksum
            // Only the low 8 bits of the negated sum are kept by the cast.
            ByteToASCII((byte)checkSum, &tempASCIIH, &tempASCIIL);
            frame[i * 2 + 1] = tempASCIIH;
            frame[i * 2 + 2] = tempASCIIL;
            // Moves i past the checksum pair so CR and LF land in the last two slots of the array.
            i++;

            frame[i * 2 + 1] = 0x0D; //CR
            frame[i * 2 + 2] = 0x0A; //LF

            return frame;
        }

        //hex ASCII conversion
        private unsafe int ByteToASCII(byte inB, byte* outH, byte* outL)
        {
            int xH, xL;

            // A nibble is at most 15, so only the 0-9 and A-F branches can run; 10 plus 0x37 gives
            // 'A', and letters come out upper case.
            xL = inB & 0x0F;
            xH = inB >> 4;
            if (xL < 10)
            {
                xL += 0x30;
            }
            else if (xL < 17)
            {
                xL += 0x37;
            }
            else { xL = 0x30; }

            if (xH < 10)
            {
                xH += 0x30;
            }
            else if (xH < 17)
            {
                xH += 0x37;
            }
            else { xH = 0x30; }
            *outH = (byte)xH;
            *outL = (byte)xL;


            return 0;
        }

        /// <summary>
        /// Spaces are removed first, so "01 0A" and "010A" give the same two bytes. A non-hex pair
        /// throws FormatException; an odd length throws from Substring on the last lone character.
        /// </summary>
        private byte[] HexToByte(string msg)
        {
            //remove any spaces from the string
            msg = msg.Replace(" ", "");
            //create a byte array the length of the
            //divided by 2 (Hex is 2 characters in length)
            byte[] comBuffer = new byte[msg.Length / 2];
            //loop through the length of the provided string
            for (int i = 0; i < msg.Length; i+=2)
                //convert each set of 2 characters to a byte
                //and add to the array
                comBuffer[i/2] = Convert.ToByte(msg.Substring(i, 2), 16);
            //return the array created above
            return comBuffer;
        }

        /// <summary>
        /// Each byte becomes two upper-case hex digits and a space, so { 0x0A, 0xFF } gives "0A FF
        /// ".
        /// </summary>
        private String ByteToHex(byte[] comByte)
        {
            //create a new StringBuilder object
            StringBuilder builder = new StringBuilder(comByte.Length * 3);
            //loop through each byte in the array
            foreach (byte data in comByte)
            //convert the byte to a string and add to the stringbuilder
            builder.Append(Convert.ToString(data, 16).PadLeft(2, '0').PadRight(3, ' '));
            //return the converted value
            return builder.ToString().ToUpper();
        }

        /**
         * Use Invoke method on the GUI when called.
         * DisplayData is a synchronous method.
         * Like message received coming from USB port.
         */
        [STAThread]
        public void DisplayData(MessageType type, string msg)
        {
            // Invoke runs the block on the window's thread and blocks the serial event thread
            // until it finishes, because the control may only be touched from the thread that
            // created it.
            _displayWindow.Invoke(new EventHandler(delegate
            {
                // The new text goes at the end; text the user selected stays.
                _displayWindow.Select(_displayWindow.TextLength, 0);
                _displayWindow.SelectionFont = new Font(_displayWindow.SelectionFont, FontStyle.Regular);
                // The MessageType value is used as the index into MessageColor, so Comment is
                // green and Normal is black; a new enum member needs a matching color.
                _displayWindow.SelectionColor = MessageColor[(int)type];
                _displayWindow.AppendText(msg);
                _displayWindow.ScrollToCaret();
            }));
        }

        #region Close Port
        /**
         * Closes the COM port.
        */
        public bool ClosePort()
        {
            try
            {
                if (comPort.IsOpen)
                    comPort.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Setters
        public void SetParityValues(Object obj)
        {
            foreach (string str in Enum.GetNames(typeof(Parity)))
                ((ComboBox)obj).Items.Add(str);
        }

        public void SetStopBitValues(Object obj)
        {
            foreach (string str in Enum.GetNames(typeof(StopBits)))
                ((ComboBox)obj).Items.Add(str);
        }

        /**
         * Adds available serial ports to the combobox.
        */
        public void SetPortNameValues(Object obj)
        {
            // Each listed port is opened briefly and only ports that open are added, so ports held
            // by other programs are left out. This reuses comPort and leaves it closed, with its
            // PortName set to the last port tried.
            int portUnavailable = 0;
            foreach (string port in SerialPort.GetPortNames())
            {
                try
                {
                    comPort.PortName = port; // Set port options
                    comPort.Open();          // Try to open the port
                }
                catch (System.Exception)
                {
                    portUnavailable = 1; // Port is not avaiable
                }

                comPort.Close(); // Close port
                if (portUnavailable == 0)
                {
                    ((ComboBox)obj).Items.Add(port);
                }
                portUnavailable = 0; // reset port bo zero again
            }
        }
        #endregion

        #region COM Port Operations
        /**
         * Tries to open the selected port.
        */
        public bool OpenPort()
        {
            try
            {
                if (comPort.IsOpen)       // If port is open, close it.
                    comPort.Close();

                // Set the port's settings
                comPort.BaudRate = 19200;
                comPort.DataBits = 7;
                comPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), "1");
                comPort.Parity = (Parity)Enum.Parse(typeof(Parity), "Even");
                comPort.PortName = _portName;

                comPort.Open();
                return true;
            }
            catch (System.Exception err)
            {
                // Errors are shown to the user here, so callers only need to check the returned
                // bool.
                MessageBox.Show(err.Message, "Port Definition Error");
                return false;
            }
        }
        #endregion

        #region Events
        /**
        * Uart service routine. Parses data and sets program flags.
        */
        private void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on a thread-pool thread. Bytes are added to GlobalVars.inBuffer over several
            // events until a whole frame can be found, so this state is shared across calls.
            int bytes = comPort.BytesToRead;
            byte[] sub_buffer = new byte[bytes];
            byte[] to_process = new byte[bytes];
            byte[] message = new byte[100];

            int index;
            int i = 0;

            if (bytes > 0)
            {

                comPort.Read(sub_buffer, 0, bytes);
                GlobalVars.inLen += bytes;

                // if theres a 0 , to only  1 char available, ignore
                if (Convert.ToString(sub_buffer[0], 16) == "0" && bytes == 1)
                {
                    GlobalVars.inLen--;
                }
                else
                {
                    for (int j = 0; j < bytes; j++)
                    {
                        to_process[j] = sub_buffer[j];
                        if (j == bytes - 1)
                        {
                            ArrayEx.Append<byte>(ref GlobalVars.inBuffer, to_process);
                        }
                    }
                }

                // finding SOPD
                if (GlobalVars.packageSM == IDLE)
                {
                    // index search
                    for (index = 0; index < GlobalVars.inBuffer.Length; index++)
                    {
                        if (GlobalVars.inBuffer[index] == 0x3A)  // fly charcter ":"
                        {
                            break;
                        }
                    }
                    if (index < GlobalVars.inBuffer.Length)  // fly character found
                    {
                        GlobalVars.packageSM = SOPDR;
                        GlobalVars.sopdIndex = index;
                    }

                    index = 0;
                }

                // finding EOPDD
                if (GlobalVars.packageSM == SOPDR)
                {
                    // index search
                    for (index = GlobalVars.sopdIndex; index < GlobalVars.inBuffer.Length; index++)
                    {
                        if (GlobalVars.inBuffer[index] == 0x0D)  // fly character CR
                        {
                            break;
                        }
                    }
                    if (index < GlobalVars.inBuffer.Length) // fly character found
                    {
                        GlobalVars.packageSM = EOPDDR;
                        GlobalVars.eopddIndex = index;
                    }

                    index = 0;
                }


                // finding EOPDA
                if (GlobalVars.packageSM == EOPDDR)
                {
                    // index search
                    for (index = GlobalVars.eopddIndex; index < GlobalVars.inBuffer.Length; index++)
                    {
                        if (GlobalVars.inBuffer[index] == 0x0A)  // fly character LF
                        {
                            break;
                        }
                    }
                    if (index < GlobalVars.inBuffer.Length) // fly character found
                    {
                        GlobalVars.eopdaIndex = index;


                        // copy message without start and end flys
                        message = new byte[GlobalVars.eopdaIndex - GlobalVars.sopdIndex + 1];
                        i = 0;
                        for (index = GlobalVars.sopdIndex; index < GlobalVars.eopdaIndex + 1; index++)
                        {
                            message[i] = GlobalVars.inBuffer[index];
                            i++;
                        }

                        // resize inbuffer
                        Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                        // resize message
                        Array.Resize<byte>(ref message, i);

                        // transfer message as inbuffer
                        ArrayEx.Append<byte>(ref GlobalVars.inBuffer, message);

                        // message searching done
                        GlobalVars.packageSM = IDLE;

                    }

                }
                // check if last two chars are CR and LF
                if (GlobalVars.inBuffer.Length > 5)
                {
                    if (GlobalVars.inBuffer[(GlobalVars.inBuffer.Length) - 2] == 0x0D
                        && GlobalVars.inBuffer[(GlobalVars.inBuffer.Length) - 1] == 0x0A)
                    {
                        // Resetting inLen here means only bytes with no complete frame add to that
                        // counter.
                        GlobalVars.inLen = 0; // reset timeout counter

                        if (processPacket() == 0)
                        {
                            // commandCode and commandReady are set only after processPacket
                            // accepts the frame, so readers of payload see a checked reply.
                            GlobalVars.commandCode = GlobalVars.payload[0];
                            GlobalVars.commandReady = 1;

                        }
                        else // clear buffer
                        {
                            for (i = 0; i < GlobalVars.payload.Length; i++)
                            {
                                GlobalVars.payload[i] = 0;
                            }
                            for (i = 0; i < GlobalVars.payloadWithHeader.Length; i++)
                            {
                                GlobalVars.payloadWithHeader[i] = 0;
                            }
                            for (i = 0; i < sub_buffer.Length; i++)
                            {
                                sub_buffer[i] = 0;
                            }
                            Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                            GlobalVars.commandReady = 0;
                            GlobalVars.payloadLen = 0;
                        }
                    }
                }

            }
        }

        // decodes the received packet and verifies its checksum
        private int processPacket()
        {
            int tmpH, tmpL;
            int i;
            int INBufferIndex;
            int checksum = 0;
            int payloadLength;
            // clear buffer
            for (i = 0; i < GlobalVars.payload.Length; i++)
            {
                GlobalVars.payload[i] = 0;
            }
            for (i = 0; i < GlobalVars.payloadWithHeader.Length; i++)
            {
                GlobalVars.payloadWithHeader[i] = 0;
            }
            // get message content
            for (INBufferIndex = 1; INBufferIndex < GlobalVars.inBuffer.Length - 2; INBufferIndex = INBufferIndex + 2)
            {
                if ((INBufferIndex >> 1) >= GlobalVars.payloadWithHeader.Length)
                {
                    Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                    return -1;
                }
                tmpH = GlobalVars.inBuffer[INBufferIndex];
                tmpL = GlobalVars.inBuffer[INBufferIndex + 1];
                // Characters '0' to '9' have high nibble 0x3 and map to 0-9; upper-case 'A' to 'F'
                // (below 0x47) map to 10-15. Other characters pass through unchanged and give a
                // wrong byte, which the checksum is then likely to reject.
                if ((tmpH & 0xF0) == 0x30)
                {
                    tmpH -= 0x30;
                }
                else if (tmpH < 0x47)
                {
                    tmpH -= 0x37;
                }
                if ((tmpL & 0xF0) == 0x30)
                {
                    tmpL -= 0x30;
                }
                else if (tmpL < 0x47)
                {
                    tmpL -= 0x37;
                }

                // store message in byte with header
                GlobalVars.payloadWithHeader[INBufferIndex >> 1] = (byte)((tmpH << 4) + tmpL);
            }

            // Loop exit leaves INBufferIndex at 2n+1 after n pairs, so the shift gives n decoded
            // bytes, checksum included.
            payloadLength = INBufferIndex >> 1;
            if (payloadLength < 0x04)
            {
                Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                return -1;
            }
            // calculate payload length
            GlobalVars.payloadLen = (payloadLength) - 0x04;
            if (GlobalVars.payloadLen > GlobalVars.payload.Length)
            {
                Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                return -1;
            }

            // calculate CRC
            int crTmp = GlobalVars.payloadWithHeader[(payloadLength) - 0x01];
            // Turns the received two's complement checksum back into the expected low byte of the
            // sum. A received 0xFD gives 0x03, which must match the sum of all bytes before it.
            crTmp = 0xFF & ~(crTmp - 0x01);

            for (i = 0; i < payloadLength - 0x01; i++)
            {
                checksum = checksum + GlobalVars.payloadWithHeader[i];
            }
            checksum = 0xFF & checksum;

            if (checksum == crTmp)
            {
                // Only frames whose first byte is 0x08 are taken as replies. Others with a good
                // checksum return -1 without clearing inBuffer here; the caller clears it.
                if (GlobalVars.payloadWithHeader[0] == 0x08)  // check for reply
                {

                    // Copies the data after the three header bytes and before the checksum,
                    // starting at payload[0].
                    for (INBufferIndex = 0x03; INBufferIndex < (payloadLength) - 0x01; INBufferIndex++)
                    {
                        GlobalVars.payload[INBufferIndex - 3] = GlobalVars.payloadWithHeader[INBufferIndex];
                    }

                    // clear buffer
                    Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                    return 0;
                }
                return -1;

            }
            else // clear buffer
            {
                Array.Resize<byte>(ref GlobalVars.inBuffer, 0);
                return -1;
            }
        }
        #endregion
    }
}
