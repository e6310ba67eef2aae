using System;

using System.IO;
using System.Threading;

using Ports;

namespace S1Adapter
{    
    /// <summary>
    /// Talks to a device over the serial line with two framings: frames starting 0x2A end in a
    /// CCITT_16 CRC, and frames starting 0xD9 end in an XOR check byte.
    /// </summary>
    public class PsAPI : IDisposable
    {       
        private readonly SerialPort sPort; 

        private CCITT_16 ccitt16 = new CCITT_16();
        private int lastError;

        public PsAPI(string portName)
        {
            // 57600 baud, 8 data bits, no parity, one stop bit.
            sPort = new SerialPort(portName, 57600, Parity.None, 8, StopBits.One);

            //Example timeout for a reply, which might be the reply from a reader includes this much ms
            sPort.WriteTimeout = 500;
            // ReadTimeout is a total per Read call, so each ReadFully waits at most 500 ms.
            sPort.ReadTimeout = 500;
        }

        #region Properties

        /// <summary>
        /// Returns a sting[] of all available serial port names on this computer
        /// </summary>
        /// <returns>Returns a string[] of all available serial port names</returns>
        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Returns true when the port is open. False when its closed
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return sPort.IsOpen;
            }
        }

        /// <summary>
        /// Returns the last error for this API or 0 when no error occured since last API call aside from this one which obviously 
        /// reuqired information of the last API error.
        /// </summary>
        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        public IntPtr HPort
        {
            get
            {
                return sPort.HPort;
            }
        }

        #endregion

        /// <summary>
        /// Closes the port if it is still open.
        /// </summary>
        public void Dispose()
        {
            if (sPort != null && sPort.IsOpen)
            {
                sPort.Close();
            }
        }

        #region Communication (Open, Write, Read, Close)

        /// <summary>
        /// Open this port.
        /// </summary>
        /// <returns>
        /// Returns true if no error occured.
        /// </returns>
        public bool Open()
        {
            bool found = true;

            //If we have left the port open close it now
            if (sPort.IsOpen)
                sPort.Close();

            //Open the port
            try
            {
                // Only IOException becomes false. Other exceptions from opening reach the caller.
                sPort.Open();
            }
            catch (IOException)
            {
                found = false;
            }

            return found;
        }

        /// <summary>
        /// Close this port.
        /// </summary>
        public void Close()
        {
            try
            {
                //If the serial port is still openened close it now
                if (sPort.IsOpen)
                {
                    sPort.Close();
                }
            }
            catch
            {
                return;
            }
        }

        #region Write

        /// <summary>
        /// Send a command to the port
        /// </summary>
        /// <param name="command">buffer to hold the command</param>
        /// <returns>True for sucsess</returns>
        public bool Write(byte[] command)
        {
            return Write(command, 0);
        }

        public bool Write(byte[] command, int timeout)
        {
            //Make buf 3 bytes longer than command, +1 for the start byte,  +2 for CRC
            const int BUF_LEN = 66;
            // Limit on command bytes: a 66-byte command makes a 69-byte frame.
            if (command.Length > BUF_LEN)
                return false;

            //Create new buff that is 3 byte longer than the command
            byte[] buf = new byte[command.Length + 3];

            // Frame: 0x2A, the command, then two CRC bytes computed over the start byte and the
            // command (command.Length + 1 bytes).
            buf[0] = 0x2A;
            Array.Copy(command, 0, buf, 1, command.Length);

            //Calculate CRC
            ccitt16.addCRC(ref buf, command.Length + 1);

            //Send the data
            sPort.Write(buf, 0, buf.Length);

            //Pause for a while before continuing
            if (timeout != 0)
                System.Threading.Thread.Sleep(timeout);

            return true;
        }

        public bool Write(byte[] command, out byte[] data)
        {
            data = new byte[0];
            //Make buf 4 bytes longer than command, +1 for Startbyte, +1 for MID,+1 for SID  +1 for CRC
            const int BUF_LEN = 66;
            if (command.Length > BUF_LEN)
                return false;

            //Create new buff that is 4 byte longer than the command
            byte[] buf = new byte[command.Length + 4];

            // Frame: 0xD9, command length, 0x04, the command, then the XOR of all bytes before it.
            // Command {0x10, 0x20} gives D9 02 04 10 20 EF.
            buf[0] = 0xD9;
            buf[1] = (byte)command.Length;
            buf[2] = 0x04;
            Array.Copy(command, 0, buf, 3, command.Length);
            buf[buf.Length - 1] = Calcbcc(buf, buf.Length - 1);

            //Send the data
            bool success = false;
            sPort.Write(buf, 0, buf.Length);
            byte[] recData = ReadReply();
            if (recData != null)
            {
                // As ReadReply reads it, byte 1 is the payload length and the payload starts at
                // byte 3.
                int count = recData[1]; ;
                if (count > recData.Length - 3)
                    return false;
                success = true;
                data = new byte[count];
                Array.Copy(recData, 3, data, 0, count);
            }
            return success;
        }

        #endregion

        /// <summary>
        /// Try to read data from the port.
        /// </summary>
        /// <returns>Returns a byte[] buffer with the data or null if no data is being received.</returns>
        public byte[] Read()
        {
            byte[] rxBuf = null;

            byte[] txBuf = new byte[4];
            txBuf[0] = 0xD9;
            txBuf[1] = 0x00;
            txBuf[2] = 0x05;
            // The empty request D9 00 05 has check byte D9 ^ 00 ^ 05 = DC.
            txBuf[txBuf.Length - 1] = Calcbcc(txBuf, txBuf.Length - 1);

            byte[] data = TransieveData(txBuf);
            if (data != null)
            {
                int len = data[1];
                // An empty payload returns null, the same as no reply.
                if (len != 0 && len <= data.Length - 3)
                {
                    rxBuf = new byte[len];
                    Array.Copy(data, 3, rxBuf, 0, len);
                }
            }
            return rxBuf;
        }

        #endregion

        #region NEW API FUNCTIONS

        /// <summary>
		/// Read the RAM.
		/// </summary>
		/// <param name="addres">RAM address to read [0x0000-0xFFFF]</param>
		/// <param name="size">Size to read [1-100]</param>
		/// <returns>Returns a byte[] buffer with the data or null no RAM has been read.</returns>
		public byte[] ReadRAM(int addres, int size)
        {
            byte[] rxBuf = null;

            byte[] txBuf = new byte[7];
            // The body runs once, because every path returns or breaks.
            while (true)
            {
                txBuf[0] = 0xD9;
                txBuf[1] = 0x03;
                txBuf[2] = 0x01;
                // The address goes low byte first and only its low 16 bits are sent, so 0x1234
                // becomes 34 12. size wraps above 255.
                txBuf[3] = (byte)(addres & 0xFF);
                txBuf[4] = (byte)((addres >> 8) & 0xFF);
                txBuf[5] = (byte)size;
                txBuf[txBuf.Length - 1] = Calcbcc(txBuf, txBuf.Length - 1);

                sPort.Write(txBuf, 0, txBuf.Length);

                byte[] rxData = new byte[100];
                int total = 0;

                //First read the header information
                int readed = ReadFully(rxData, total, 4);
                total += readed;
                if (total < 4)
                    return null;
                int len = rxData[1];

                // rxData holds 100 bytes, so a payload over 96 bytes gives null.
                if (len + 4 > rxData.Length)
                    return null;

                //If there is still more data to read from the packet finish reading 
                if (len > 0)
                {
                    //Calculate the remaining bytes and read them from the buffer            
                    int remain = (len + 4) - total;
                    // total is 4 here, so this reads the last len bytes of the frame.
                    readed = ReadFully(rxData, total, remain);
                    total += readed;
                    if (total < len + 4)
                        return null;
                }

                // Only a reply with no payload can match. Any other empty reply returns an empty
                // array.
                if (total == 4 && rxData[0] == 0x9D && rxData[1] == 0x00 && rxData[2] == 0x02 && rxData[3] == 0x9F)
                {
                    return null;
                }

                rxBuf = new byte[len];
                Array.Copy(rxData, 3, rxBuf, 0, len);
                break;
            }
            return rxBuf;


        }

        /// <summary>
        /// Read the NID.
        /// </summary>
        /// <returns>Returns a byte[] buffer with the data or null no RAM has been read.</returns>
        public byte[] ReadNID()
        {
            // Sends the same request as Read, but reads the reply itself and maps the same 4-byte
            // reply to null.
            byte[] rxBuf = null;

            byte[] txBuf = new byte[4];
            while (true)
            {
                txBuf[0] = 0xD9;
                txBuf[1] = 0x00;
                txBuf[2] = 0x05;
                txBuf[txBuf.Length - 1] = Calcbcc(txBuf, txBuf.Length - 1);

                sPort.Write(txBuf, 0, txBuf.Length);

                byte[] rxData = new byte[100];
                int total = 0;

                //First read the header information
                int readed = ReadFully(rxData, total, 4);
                total += readed;
                if (total < 4)
                    return null;
                int len = rxData[1];

                if (len + 4 > rxData.Length)
                    return null;

                //If there is still more data to read from the packet finish reading 
                if (len > 0)
                {
                    //Calculate the remaining bytes and read them from the buffer            
                    int remain = (len + 4) - total;
                    readed = ReadFully(rxData, total, remain);
                    total += readed;
                    if (total < len + 4)
                        return null;
                }

                if (total == 4 && rxData[0] == 0x9D && rxData[1] == 0x00 && rxData[2] == 0x02 && rxData[3] == 0x9F)
                {
                    return null;
                }

                rxBuf = new byte[len];
                Array.Copy(rxData, 3, rxBuf, 0, len);
                break;
            }
            return rxBuf;
        }

        /// <summary>
        /// Read the RS232 (at 57k6 bps).
        /// </summary>
        /// <param name="command">buffer to hold the command</param>
        /// <returns>Returns a byte[] buffer with the data read.</returns>
        public byte[] ReadFromRS(byte[] command)
        {
            byte[] data;
            if (!Write(command, out data))
                return null;
            return data;
        }

        /// <summary>
        /// Send a command to the PsAPI and return its reply 
        /// </summary> 
        /// <param name="command">buffer to hold the command</param>
        /// <returns>Returns a byte[] buffer with the reply if no error occured, null otherwise.</returns>
        public byte[] SendQueryAndGetReply(byte[] command)
        {
            byte[] rxBuf = null;
            //Clear out any old data that may be left over
            ClearBuff();
            if (!Write(command))
                return null;

            // The reply is checked against the raw command, not the framed one. A command under 3
            // bytes can make that check throw inside SendCommand, which then returns null.
            byte[] rxData = SendCommand(command);
            if (rxData != null)
            {
                // The low 7 bits of byte 4 give the payload length, and the payload starts at byte
                // 5.
                int len = rxData[4] & 0x7F;

                rxBuf = new byte[len];
                Array.Copy(rxData, 5, rxBuf, 0, len);
            }

            return rxBuf;
        }

        byte[] TransieveData(byte[] command)
        {
            sPort.Write(command, 0, command.Length);
            return ReadReply();
        }




        /// <summary>
        /// Reads a 0x2A frame: 5 header bytes, a payload whose length is the low 7 bits of byte 4,
        /// and 2 CRC bytes. Byte 4 = 0x83 gives a 10-byte frame. It makes at most 10 passes or
        /// about 2 s of them, 20 ms apart.
        /// </summary>
        byte[] SendCommand(byte[] txData)
        {
            byte[] recData = new byte[100];

            try
            {
                int total = 0;

                //First read the header information
                int readed = 0;
                int len = 0, remain;

                

                int count = 0;

                DateTime startTime = System.DateTime.Now;
                TimeSpan remainTime;

                do
                {
                    count++;

                    if (total == 0)
                    {
                        readed = sPort.Read(recData, 0, 5);
                        len = 0;
                        // A header not starting with 0x2A leaves len at 0, and the method returns
                        // null without another pass.
                        if (recData[0] == 0x2A)
                        {
                            len = (recData[4] & 0x7F) + 2;
                            total += readed;
                        }
                    }
                    // A frame larger than the 100-byte buffer gives null, so the low 7 bits of
                    // byte 4 may be at most 93.
                    if (len + 5 > recData.Length)
                        return null;
                    if (len > 0)
                    {
                        remain = (len + 5) - total;
                        readed = sPort.Read(recData, total, remain);
                        total += readed;
                    }
                    else
                        return null;
                    if (VerifyRecieve(recData, txData))
                    {
                        Array.Resize<byte>(ref recData, len + 5);
                        break;
                    }

                    // Once a whole frame has failed the check, the buffer is reset for lastError 0
                    // or 2, so the next pass reads a new header.
                    if (total >= len + 5)
                    switch (lastError)
                    {
                        case 0:
                            recData = new byte[100];
                            total = 0;
                            break;

                        case 2:
                            recData = new byte[100];
                            total = 0;
                            break;

                    }

                    System.Threading.Thread.Sleep(20);
                    remainTime = System.DateTime.Now - startTime;

                } while (remainTime.TotalSeconds < 2 && count < 10);

                // A loop that ended on count or time without a valid frame returns null.
                if (!VerifyRecieve(recData, txData))
                    recData = null;
            }

            catch
            {
                recData = null;
            }

            return recData;
        }

        #region Misc

        /// <summary>
        /// Clears the serial port buffer to get rid of invalid packets
        /// </summary>        
        public void ClearBuff()
        {
            sPort.Purge();
        }

        private int ReadFully(byte[] buffer, int offset, int count)
        {
            int got = 0;
            while (got < count)
            {
                // Each call waits up to ReadTimeout in all, so 0 means the time ran out.
                int n = sPort.Read(buffer, offset + got, count - got);
                if (n <= 0)
                    break;
                got += n;
            }
            return got;
        }

        /// <summary>
        /// Reads a 0xD9-style reply: 4 bytes, then byte 1 more, so byte 1 = 3 gives a 7-byte frame.
        /// The result is trimmed to the frame.
        /// </summary>
        private byte[] ReadReply()
        {
            byte[] rxData = new byte[100];
            int total = ReadFully(rxData, 0, 4);
            if (total < 4)
                return null;
            int len = rxData[1];
            if (len + 4 > rxData.Length)
                return null;
            if (len > 0)
                total += ReadFully(rxData, total, len);
            if (total < len + 4)
                return null;
            Array.Resize<byte>(ref rxData, total);
            return rxData;
        }

        /// <summary>
        /// XOR of the first tabLength bytes, which is 0 when tabLength is 0.
        /// </summary>
        private static byte Calcbcc(byte[] byteTab, int tabLength)
        {
            byte result = 0x00;
            int loopIndex = 0;

            while (loopIndex < tabLength)
            {
                result = (byte)(result ^ byteTab[loopIndex]);
                loopIndex++;
            }
            return result;
        }

        /// <summary>
        /// True when the last of the first tabLength bytes equals the XOR of those before it.
        /// tabLength must be at least 1.
        /// </summary>
        private static bool CheckBcc(byte[] byteTab, int tabLength)
        {
            byte result = 0x00;
            int loopIndex = 0;

            while (loopIndex < tabLength - 1)
            {
                result = (byte)(result ^ byteTab[loopIndex]);
                loopIndex++;
            }
            return (result == byteTab[tabLength - 1]);
        }

        /// <summary>
        /// Byte 1 must echo the low 6 bits of command byte 1. Byte 2 must hold the low 6 bits of
        /// command byte 0 under the top 2 bits of command byte 1. Byte 3 must equal command byte 2,
        /// and bit 7 of byte 4 must be set.
        /// </summary>
        bool VerifyRecieve(byte[] recData, byte[] txData)
        {
            if (recData[0] != 0x2A)
                return false;

            if ((recData[4] & 0x80) == 0)
                return false;


            if ((recData[1] & 0x3F) != (txData[1] & 0x3F))
                return false;

            if ((recData[2] & 0x3F) != (txData[0] & 0x3F))
                return false;

            int recIdentification = recData[2] >> 6;
            int txIdentification = txData[1] >> 6;
            if (recIdentification != txIdentification)
                return false;

            if (recData[3] != txData[2])
                return false;

            int len = recData[4] & 0x7F;

            // checkCRC gets the length of header plus payload, and the two CRC bytes follow it.
            return ccitt16.checkCRC(ref recData, len + 5);
        }

        #endregion

        #endregion

    }
}
