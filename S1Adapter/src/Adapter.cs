/*
 * Talks to devices on an S1 serial line through a PsAPI port, and Open must run before any query.
 * Each read, write or command builds a byte frame and hands it to SendAndRecive. The frame holds
 * the destination, a sender byte, a command byte, a payload length and the payload. SendAndRecive
 * stamps the sender byte with the own node address and a two-bit counter, makes up to 30 attempts
 * with random pauses, and reports whether any reply came. Reads return the reply bytes after a
 * four-byte header as a Message, while writes succeed only when the reply echoes the offset with
 * clear status bits. GetNid packs a device's type byte and its domain, segment and node into a
 * six-byte identifier, and At turns such an identifier back into a line address.
 */
using System;
using System.Collections.Generic;
using Core;

namespace S1Adapter {
    public class Adapter : IAdapter {
        /// <summary>
        /// Source of the random pause between failed attempts in SendAndRecive, so the wait between
        /// retries varies.
        /// </summary>
        private readonly Random random;
        /// <summary>
        /// Null until Open, and replaced by a new instance on each Open call. Dispose, Close and
        /// IsOpen check for null, but the query methods use it directly, so they need Open first.
        /// </summary>
        private PsAPI _serialCom;
        /// <summary>
        /// Port name from the last Open call, passed to findDelegate as its first argument in
        /// GetNid.
        /// </summary>
        private string _portName;
        /// <summary>
        /// Count of successful exchanges through SendAndRecive. Its two low bits go into the top of
        /// the sender byte, so consecutive replied frames carry 0, 1, 2, 3, 0 and so on there.
        /// </summary>
        private int modCount;
        // собственный адрес интерфейса на линии (байт отправителя в кадре); по умолчанию 42
        private IAddres address;
        // кому сообщить идентификатор ответившего прибора (у S1 нет сервисной кнопки: его сообщает GetNid)
        private FindDeviceDelegate findDelegate;

        public Adapter(string url)
        {
            random = new Random();
        }

        public void Dispose()
        {
            if (_serialCom != null)
                _serialCom.Close();
        }

        public List<string> EnumDevice()
        {
            return Enum();
        }
        
        /// <summary>
        /// Static so that the factory can list ports without an instance; the names come back in
        /// the order PsAPI gives them.
        /// </summary>
        public static List<string> Enum()
        {
            List<string> list = new List<string>();

            string[] PortNames = PsAPI.GetPortNames();

            foreach (string str in PortNames)
            {
                list.Add(str);
            }

            return list;
        }

        public IntPtr GetHPort()
        {
            if (_serialCom.IsOpen)
                return _serialCom.HPort;
            else 
                return IntPtr.Zero;

        }

        public bool IsOpen()
        {
            if (_serialCom == null)
                return false;
            else
                return _serialCom.IsOpen;
        }

        /// <summary>
        /// Each call builds a fresh PsAPI for the name and keeps the name for GetNid callbacks. A
        /// port that does not report open after Open raises OpenAdapterException carrying the name.
        /// </summary>
        public void Open(string name)
        {
            _portName = name;
            _serialCom = new PsAPI(name);
            _serialCom.Open();

            if (!_serialCom.IsOpen)
            {
                throw new BaseAdapter.Exceptions.OpenAdapterException(name);
            }

            return;
        }

        public void OpenWithAddress(string name, IAddres addres, byte[] key)
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            if (_serialCom != null)
                _serialCom.Close();
        }

        public int GetRevision(int revision)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uses +=, so several handlers can be attached. Adding the same handler twice makes GetNid
        /// call it twice until DeleteDelegate has removed each copy.
        /// </summary>
        public void SetDelegate(FindDeviceDelegate findDelegate)
        {
            this.findDelegate += findDelegate;
        }

        public bool Subscribe()
        {
            throw new NotImplementedException();
        }

        public void DeleteDelegate(FindDeviceDelegate findDelegate)
        {
            this.findDelegate -= findDelegate;
        }

        public bool Unsubscribe()
        {
            throw new NotImplementedException();
        }

        public bool SwitchEncript(IAddres addres, byte[] key, bool setAutMode, bool reset)
        {
            throw new NotImplementedException();
        }

        public IAddres QueryDomain(IAddres addres, int index)
        {
            // S1 has no domain table: the device answers (type, firmware) at the node address it holds
            addres = At(addres);
            // The index plays no part in the request. Any device that answers the two-byte read at
            // offset 0 counts as present and the resolved address is returned; no reply gives
            // null.
            BaseMessage reply = ReadRAM(addres, 2, 0);
            return reply != null ? addres.ToIAddres() : null;
        }

        public bool UpdateDomain(IAddres destinationAddres, IAddres newAddres)
        {
            throw new NotImplementedException();
        }

        public bool UpdateAddress(IAddres destinationAddres, bool isKsg)
        {
            throw new NotImplementedException();
        }

        public bool UpdateAddressByIndex(IAddres destinationAddres, int index, int addres)
        {
            throw new NotImplementedException();
        }

        public bool LeaveDomain(IAddres destinationAddres)
        {
            return true;
        }

        public IAddres FindDevice(IAddres addres)
        {
            // один запрос типа и прошивки (ОЗУ 0, 2 байта) без повторов: ответил - адрес занят
            byte[] InData = { (byte)addres.GetNumber(), (byte)GetAddress().NodeAddres, 9, 4, 0, 0, 0, 1 };
            byte[] OutData = _serialCom.SendQueryAndGetReply(InData);
            return OutData != null && OutData.Length >= 6 ? addres.ToIAddres() : null;
        }

        public BaseMessage QueryStatus(IAddres addres)
        {
            throw new NotImplementedException();
        }

        public bool ClearStatus(IAddres addres)
        {
            throw new NotImplementedException();
        }

        public IAddres GetAdapterNid()
        {
            // у интерфейса S1 нет Neuron ID: его собственный адрес
            return GetAddress();
        }

        public IAddres GetAddress()
        {
            // On first use, creates the default own address with node 42; SetAddress replaces it.
            if (address == null)
            {
                address = new NodeAddres();
                address.NodeAddres = 42;
            }
            return address.ToIAddres();
        }

        public void SetAddress(IAddres address)
        {
            this.address = address.ToIAddres();
        }

        public IAddres GetNid(IAddres address)
        {
            // у приборов S1 нет Neuron ID: его заменяет тип ответившего прибора (ОЗУ 0) с его адресом на линии
            address = At(address);
            BaseMessage reply = ReadRAM(address, 2, 0);
            if (reply == null)
                return null;
            IAddres nid = address.ToIAddres();
            // Byte 0 is the first data byte read at offset 0, bytes 1 and 2 are zero, and bytes 3
            // to 5 are the short domain, segment and node. For example, type byte 5 at domain 1,
            // segment 2, node 7 gives {5,0,0,1,2,7}, which At later reads back.
            nid.SetNID(new byte[] { reply.Data[0], 0, 0, address.ShortDomenAddres, address.SegmentAddres, address.NodeAddres });
            // Every attached handler gets the port name, the identifier and the PID; with no
            // handler attached the call is skipped.
            if (findDelegate != null)
                findDelegate(_portName, nid.GetNID(), nid.GetPID());
            return nid;
        }

        // адрес прибора, заданного только идентификатором (узел 0, как его дает EnterIDDialog): домен, сегмент и узел - из идентификатора
        private static IAddres At(IAddres addres)
        {
            IAddres at = addres.ToIAddres();
            byte[] nid = at.GetNID();
            // Only an address with node 0 and a six-byte identifier is rewritten, and the one-byte
            // domain is padded into a six-byte DomenID. For example, {5,0,0,1,2,7} gives domain 1,
            // segment 2, node 7. Any other address comes back as given.
            if (at.NodeAddres == 0 && nid != null && nid.Length == 6)
            {
                at.DomenID = new byte[] { nid[3], 0, 0, 0, 0, 0 };
                at.ShortDomenAddres = nid[3];
                at.SegmentAddres = nid[4];
                at.NodeAddres = nid[5];
            }
            return at;
        }

        public string GetInterfaceName()
        {
            throw new NotImplementedException();
        }

        public int GetVersion()
        {
            throw new NotImplementedException();
        }

        public IRetrieveStatus GetStatistics()
        {
            // Returns a new empty object on each call, because this class keeps no counters.
            return new RetrieveStatusStruct();
        }

        public void Wink(IAddres addres)
        {
            byte[] InData = new byte[4];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[3] = 0;
            InData[2] = 13;
            byte[] OutData;
            // The frame has a zero payload length. The SendAndRecive result is discarded, so the
            // caller learns nothing about the reply.
            SendAndRecive(InData, out OutData);
        }

        public bool Reset(IAddres addres)
        {
            byte[] OutData;
            byte[] InData = new byte[4];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[2] = 8;
            InData[3] = 0;
            // True when any reply arrived within the attempts; its content is not checked.
            return SendAndRecive(InData, out OutData);
        }

        public bool WriteMemory(IAddres addres, byte mode, int offset, byte form, byte[] data, int size)
        {
            throw new NotImplementedException();
        }

        public bool WriteROM(IAddres addres, byte[] data, int size, int offset)
        {
            // Форматирование пакета
            byte[] OutData;
            // Frame layout: destination, sender (rewritten in SendAndRecive), command 10, payload
            // length 3+size, a 24-bit big-endian offset, then size data bytes. Size must not
            // exceed data.Length, or Array.Copy throws. Offset 0x012345 gives 0x01, 0x23, 0x45.
            byte[] InData = new byte[7 + size];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[2] = 10;
            InData[3] = (byte)(3 + size);
            InData[4] = (byte)((offset >> 16) & 0xFF);
            InData[5] = (byte)((offset >> 8) & 0xFF);
            InData[6] = (byte)(offset & 0xFF);
            Array.Copy(data, 0, InData, 7, size);

            // This top bit on the high offset byte is the only difference from the WriteRAM frame.
            // Offset 0x012345 goes out as 0x81, 0x23, 0x45.
            InData[4] = (byte)(InData[4] | 0x80);

            bool res = SendAndRecive(InData, out OutData);

            if (res)
            {
                // Success needs a 4-byte reply whose first three bytes echo the sent offset bytes,
                // flag included, and whose last byte has its two low bits clear.
                if (OutData.Length == 4 && (OutData[0] == InData[4]) && (OutData[1] == InData[5]) && (OutData[2] == InData[6]) && ((OutData[3] & 0x03) == 0x00))
                {
                    return true;
                }
            }

                return false;
        }

        public bool WriteRAM(IAddres addres, byte[] data, int size, int offset)
        {
            byte[] OutData;
            byte[] InData = new byte[7 + size];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[2] = 10;
            InData[3] = (byte)(3 + size);
            InData[4] = (byte)((offset >> 16) & 0xFF);
            InData[5] = (byte)((offset >> 8) & 0xFF);
            InData[6] = (byte)(offset & 0xFF);
            Array.Copy(data, 0, InData, 7, size);
            
            // Uses the same acceptance test as WriteROM. A missing reply and a mismatched echo
            // both give false.
            bool res = SendAndRecive(InData, out OutData);

            if (res)
            {
                if (OutData.Length == 4 && (OutData[0] == InData[4]) && (OutData[1] == InData[5]) && (OutData[2] == InData[6]) && ((OutData[3] & 0x03) == 0x00))
                {
                    return true;
                }
            }

            return false;
        }

        public bool WriteExtROM(IAddres addres, byte[] data, int size, int offset)
        {
            throw new NotImplementedException();
        }

        public bool WriteExtRAM(IAddres addres, byte[] data, int size, int offset)
        {
            throw new NotImplementedException();
        }

        public BaseMessage ReadRAM(IAddres addres, int size, int offset)
        {
            byte[] OutData;
            // The payload length is fixed at 4: three offset bytes and size-1. For example, size 2
            // at offset 0 sends 0, 0, 0, 1.
            byte[] InData = new byte[8];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[2] = 9;
            InData[3] = 4;
            InData[4] = (byte)((offset >> 16) & 0xFF);
            InData[5] = (byte)((offset >> 8) & 0xFF);
            InData[6] = (byte)(offset & 0xFF);
            InData[7] = (byte)(size-1);
           
            bool res = SendAndRecive(InData, out OutData);

            if (res)
            {
                // The data start after the four header bytes. A reply shorter than 4+size bytes
                // makes Array.Copy throw rather than return null.
                byte[] MSG = new byte[size];
                Array.Copy(OutData, 4, MSG, 0, size);
                return new Message(MSG);
            }
            return null;
            
        }

        public BaseMessage ReadROM(IAddres addres, int size, int offset)
        {
            byte[] OutData;
            byte[] InData = new byte[8];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[2] = 9;
            InData[3] = 4;
            InData[4] = (byte)((offset >> 16) & 0xFF);
            InData[5] = (byte)((offset >> 8) & 0xFF);
            InData[6] = (byte)(offset & 0xFF);
            InData[7] = (byte)(size - 1);

            // The same top-bit flag as in WriteROM marks a ROM access; otherwise the frame equals
            // ReadRAM's.
            InData[4] = (byte)(InData[4] | 0x80);

            bool res = SendAndRecive(InData, out OutData);

            if (res)
            {
                byte[] MSG = new byte[size];
                Array.Copy(OutData, 4, MSG, 0, size);
                return new Message(MSG);
            }
            return null;
        }

        public BaseMessage ReadExtRAM(IAddres addres, int size, int offset)
        {
            throw new NotImplementedException();
        }

        public BaseMessage ReadExtROM(IAddres addres, int size, int offset)
        {
            throw new NotImplementedException();
        }

        public BaseMessage ReadFfROM(IAddres addres, int size, int offset)
        {
            throw new NotImplementedException();
        }

        public BaseMessage SetCommand(IAddres addres, int command, byte[] indata, int size)
        {


            byte[] OutData;
            // The caller picks the command byte and the payload. Size goes into the single length
            // byte, so it must fit in 0 to 255 and must not exceed indata.Length.
            byte[] InData = new byte[4 + size];
            InData[0] = (byte)addres.GetNumber();
            InData[1] = 42;
            InData[2] = (byte)command;
            InData[3] = (byte)size;
            Array.Copy(indata, 0, InData, 4, size);

            bool res = SendAndRecive(InData, out OutData);

            if (res)
            {

                // Unlike ReadRAM, this returns the whole reply, header included.
                return new Message(OutData);
            }
            return null;
        }

        public bool MemSet(IAddres addres, int offset, short size, byte mask)
        {
            throw new NotImplementedException();
        }

        public BaseMessage QueryConfigData(IAddres addres)
        {
            throw new NotImplementedException();
        }

        public bool SetNodeMode(IAddres addres, byte mode, byte state)
        {
            throw new NotImplementedException();
        }

        public bool ChecksumRecalculate(IAddres addres)
        {
            throw new NotImplementedException();
        }

        private bool SendAndRecive(byte[] InData, out byte[] OutData)
        {
            // Only the low six bits of the own node address are used, and the top two come from
            // modCount. With node 42 and modCount 5, the sender byte is (1<<6)|42 = 106.
            byte val = (byte)(GetAddress().NodeAddres & 0x3F);

            OutData = new byte[0];
            
            for (int i = 0; i < 30; i++)
            {
                // Written on every attempt, so the 42 that callers place in byte 1 is always
                // replaced.
                InData[1] = (byte)(((modCount & 3) << 6) | val);
                OutData = _serialCom.SendQueryAndGetReply(InData);
                if (OutData != null)
                {
                    Console.WriteLine("Com Attempts:{0}", i);
                    // The counter advances only after a reply, so every retry of one frame carries
                    // the same two counter bits.
                    modCount++;
                    return true;
                }
                // Random.Next excludes its upper bound, so each pause lasts 150 to 299 ms. Thirty
                // failed attempts cost thirty pauses, about 4.5 to 9 seconds plus query time.
                System.Threading.Thread.Sleep(random.Next(150, 300));
            }
            Console.WriteLine("Com Attempts: Break");
            return false;
        }

    }
}
