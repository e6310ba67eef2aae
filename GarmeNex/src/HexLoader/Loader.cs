/*
 * Writes firmware and configuration, read from Intel HEX text, into a device through the adapter,
 * then restarts it. A constructor parses the hex with PreProcessFile into tableHex, taking device
 * type, subtype and revision from a 0x80 record. When the widget has a current node, the
 * constructor also resolves the segment, system and adapter info. ThreadProc then runs on a worker
 * thread: it resets the adapter, writes the collected data maps, resets the device and checks that
 * it comes back. Progress is reported in global percent steps, and every failure ends through
 * EndProcessWithError. LoadNXE and LoadThroughRSI are per-address paths that fan out over all
 * addresses of a multi-address node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Core;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;

using Engine;
using Engine.Exceptions;
using Localization;

namespace GarmeNex.HexLoader
{
    public class Loader : BaseConfigThread
    {
        readonly IAddres addres;
        readonly IWidget widget;

        /// <summary>
        /// Character offsets inside a hex record line. Position 0 holds the ':' start code, then 2
        /// length digits, 4 address digits and 2 record-type digits, so data begins at character 9.
        /// </summary>
        private const int sizeOffset = 1;
        private const int addresOffset = 1 + 2;
        private const int typeOffset = 1 + 2 + 4;
        private const int dataOffset = 1 + 2 + 4 + 2;

        /// <summary>
        /// Set only by a 0x80 record in PreProcessFile. ThreadProc uses type and subType to choose
        /// the write strategy.
        /// </summary>
        int type;
        int subType;
        int revision;

        /// <summary>
        /// Scratch buffer for the non-empty lines of the hex text. It is cleared at the start of
        /// each parse.
        /// </summary>
        readonly List<string> rows = new List<string>();

        readonly TableHex tableHex = new TableHex();
        /// <summary>
        /// Source of the maps that LoadNXE writes. The constructors fill only tableHex.
        /// </summary>
        readonly TableHex tableNxe = new TableHex();

        readonly List<DataMap> dataMaplist = new List<DataMap>();

        [Obsolete]
        public Loader(IWidget widget, ChangeProgress changeProgress, string fileName)
            : base(null, null, widget.GetAdapter(), changeProgress, null)
        {
            this.widget = widget;

            addres = widget.GetAddres();

            PreProcessFile(tableHex, new StreamReader(fileName));
        }

        public Loader(IWidget widget, ChangeProgress changeProgress, byte[] hexData)
            : base(null, null, widget.GetAdapter(), changeProgress, null)
        {
            this.widget = widget;

            addres = widget.GetAddres();

            // Without a current node, the inherited node and info fields are left unset. LoadNXE
            // and LoadThroughRSI then fall back to the single widget address.
            if (widget.GetCurrentNode() != null)
            {
                currNode = widget.GetCurrentNode() as DeviceTreeNode;
                ksNode = dc.GetSegmentControllerNode(this, currNode.SegmentGuid);
                var segment = ksNode.Segment;
                segmentInfo = segment.Info as Core.DeviceTypes.Segment;
                systemInfo = ksNode.System.Info as Core.DeviceTypes.System;

                // The adapter node is looked up only when the segment names one, that is, when its
                // guid is not Guid.Empty.
                if (segmentInfo.GetAdapterNode() != Guid.Empty)
                {
                    adapterNode = dc.GetNode(this, segmentInfo.GetAdapterNode()) as DeviceTreeNode;
                    adapterInfo = adapterNode.GetDeviceInfo();
                }
            }
            // A null hexData leaves tableHex empty. ThreadProc then skips the second adapter reset
            // and writes no data maps.
            if (hexData != null)
                using (var stream = new MemoryStream(hexData))
                {
                    PreProcessFile(tableHex, new StreamReader(stream));
                }
        }

        // Основной метод, который вызывается в потоке
        public override void ThreadProc()
        {
            try
            {
                StartProcess(LocString.KeyToString("@+LoaderID745")); // Смена прошивки и конфигурации

                // Node address 62 gets a readiness check first. Byte 0 of a 2-byte RAM read must
                // have its low five bits equal to 0x18 and its top three bits equal to 1;
                // otherwise the process stops before anything is written.
                if (addres.NodeAddres == 62)
                {
                    var message = adapter.ReadRAM(addres, 2, 0);
                    if (message == null || message.Data == null)
                    {
                        EndProcessWithError("ПУЛ-S1 не отвечает.");
                        return;
                    }
                    else
                    {
                        var mode = (byte)(message.Data[0] & 0x1F);
                        var status = (byte)((message.Data[0] >> 5) & 0x7);
                        if (mode != 0x18 || status != 1)
                        {
                            EndProcessWithError("ПУЛ-S1 не отвечает.");
                            return;
                        }
                    }
                }

                ChangeGlobalProcess(10, LocString.KeyToString("@+LoaderID851")); // Сброс состояния адаптера
                adapter.SetCommand(addres, 12, new byte[0], 0);
                Thread.Sleep(500);

                dataMaplist.Clear();
                // The table rows are copied into dataMaplist so the write methods receive a list.
                // The list is cleared first so repeated runs do not accumulate maps.
                foreach (DataMap row in tableHex)
                {
                    dataMaplist.Add(row);
                }

                if (dataMaplist.Count > 0)
                {
                    ChangeGlobalProcess(25, LocString.KeyToString("@+LoaderID851")); // Сброс состояния адаптера
                    adapter.SetCommand(addres, 12, new byte[0], 0);
                    Thread.Sleep(500);
                }

                ChangeCurrentProcess(0, LocString.KeyToString("@+LoaderID946")); // Выполнение единичного запроса
                ChangeGlobalProcess(30, LocString.KeyToString("@+LoaderID446")); // Запись данных

                // Type 27 with subtype 0, as taken from the 0x80 record, is written with
                // WriteDataMapsLinearly. Every other combination uses WriteDataMaps. Both map
                // their progress into the 30 to 90 percent range.
                if ( type == 27 && subType == 0)
                {
                    if (!WriteDataMapsLinearly(addres, dataMaplist, 30, 90))
                    {
                        log.Error("Ошибка записи в устройство c адресом {0}", addres);
                        EndProcessWithError(LocString.KeyToString("@+LoaderID831")); // Ошибка смены прошивки и конфигурации
                        return;
                    }
                } 
                else if (!WriteDataMaps(addres, dataMaplist, 30, 90))
                {
                    log.Error("Ошибка записи в устройство c адресом {0}", addres);
                    EndProcessWithError(LocString.KeyToString("@+LoaderID831")); // Ошибка смены прошивки и конфигурации
                    return;
                }

                ChangeGlobalProcess(95, LocString.KeyToString("@+LoaderID847")); // Перезагрузка устройства
                if (!adapter.Reset(addres))
                {
                    log.Error("Ошибка отправки команды перезагрузки устройства c адресом {0}", addres);
                    EndProcessWithError(LocString.KeyToString("@+LoaderID831")); // Ошибка смены прошивки и конфигурации
                    return;
                }

                // Byte 0x38 has low bits 0x18 and top bits 1, which is the same state the
                // pre-check required. If node 62 still reports it 1.5 seconds after the reset, the
                // reset is treated as failed. A missing reply is not treated as failure here.
                if (addres.NodeAddres == 62)
                {
                    Thread.Sleep(1500);
                    var message = adapter.ReadRAM(addres, 2, 0);
                    if (message != null && message.Data != null && message.Data[0] == 0x38)
                    {
                        log.Error("Ошибка перезагрузки устройства c адресом {0}", addres);
                        EndProcessWithError(LocString.KeyToString("@+LoaderID831")); // Ошибка смены прошивки и конфигурации
                        return;
                    }
                }
                else
                {
                    if (!IsOnline(addres))
                    {
                        log.Error("Ошибка перезагрузки устройства c адресом {0}", addres);
                        EndProcessWithError(LocString.KeyToString("@+LoaderID831")); // Ошибка смены прошивки и конфигурации
                        return;
                    }
                }

                // result is set only after every step has succeeded, so any early return or
                // exception leaves it unchanged.
                result = true;
                EndProcess(LocString.KeyToString("@+LoaderID942")); // Смена прошивки и конфигурации завершена
            }
            catch (ThreadAbortException)
            {
                log.Error("Процесс смены прошивки был остановлен");
            }
            catch (StopConfigThreadException)
            {
                log.Error("Процесс смены прошивки был остановлен");
            }
            catch (Exception)
            {
                log.Error("Процесс смены прошивки завершился с эксепшеном");
                EndProcessWithError(LocString.KeyToString("@+LoaderID831")); // Ошибка смены прошивки и конфигурации
            }
        }

        /// <summary>
        /// Progress callback: a percent of -1 is ignored rather than shown. It always returns true.
        /// </summary>
        private bool MyCallbackFunc(string description, int percent)
        {
            if (percent != -1) ChangeCurrentProcess(percent, description);
            return true;
        }

        private void LoadNXE()
        {
            string nxeInterface = adapter.GetInterfaceName();
            // Without an interface name on the adapter, loading is abandoned by throwing.
            if (string.IsNullOrEmpty(nxeInterface))
            {
                log.Error("Ошибка смены прошивки. Не установлен порт подключения сетевого адаптера.");
                throw new Exception();
            }

            // A node whose info exposes several addresses is loaded once per address, in index
            // order. A failure on one address throws and stops the remaining ones.
            if (currNode != null && currNode.Info is IMultipleAddress)
            {
                IMultipleAddress multipleAddress = (IMultipleAddress)currNode.Info;

                for (int i = 0; i < multipleAddress.GetCount(); i++)
                {
                    IAddres curAddr = multipleAddress.GetAddres(i);
                    LoadNXE(curAddr);
                }
            }
            else
            {
                LoadNXE(addres);
            }
        }

        private void LoadNXE(IAddres addr)
        {
            // The writes go to an address built from the node's NID, which copies domain, segment
            // and key from the logical address so it reaches the same node.
            IAddres nidAddr = widget.GetAdapterFactory().CreateAddres(addr.GetNID());
            nidAddr.DomenID = addr.DomenID;
            nidAddr.DomenLenght = addr.DomenLenght;
            nidAddr.ShortDomenAddres = addr.ShortDomenAddres;
            nidAddr.SegmentAddres = addr.SegmentAddres;
            nidAddr.Key = addr.Key;

            ChangeCurrentProcess(2, "NodeMode - Application Offline");
            if (!adapter.SetNodeMode(nidAddr, 0x00, 0x00)) throw new Exception();
            Thread.Sleep(500);

            ChangeCurrentProcess(4, "NodeMode - no application Unconfigured");
            if (!adapter.SetNodeMode(nidAddr, 0x03, 0x03)) throw new Exception();
            Thread.Sleep(500);

            // The status replies must be at least 15 bytes. Copies are kept of the status read
            // after each mode change.
            var message = adapter.QueryStatus(nidAddr);
            if (message == null || message.Data == null || message.Data.Length < 15) throw new Exception();
            byte[] resetCause = new byte[message.Data.Length];
            Array.Copy(message.Data, resetCause, message.Data.Length);

            if (!adapter.SetNodeMode(nidAddr, 0x4, 0x00)) throw new Exception();
            message = adapter.QueryStatus(nidAddr);
            if (message == null || message.Data == null || message.Data.Length < 15) throw new Exception();
            byte[] commSpeed = new byte[message.Data.Length];
            Array.Copy(message.Data, commSpeed, message.Data.Length);

            int count = tableNxe.Cast<object>().Count();

            DataMap crcMap = null;
            int i = 0;
            // While no map has been written yet (i is still 0), a one-byte map is held back as
            // crcMap and written after all the others. An empty map is not written; it triggers a
            // Reset with mode 0x4 instead.
            foreach (DataMap map in tableNxe)
            {
                if (i == 0 && map.Data.Length == 1)
                {
                    crcMap = map;
                    continue;
                }

                if (map.Data.Length == 0)
                {
                    if (!Reset(nidAddr, 0x4))
                        throw new Exception();
                    continue;
                }

                // Maps the write index into 10 to 90 percent. For example, with 40 maps, i = 20
                // gives 20*80/40+10 = 50.
                ChangeCurrentProcess(i * 80 / count + 10, "Программируется адрес: " + map.Offset);

                if (!adapter.WriteMemory(nidAddr, 0x0, map.Offset, 0x0, map.Data, map.Data.Length))
                {
                    throw new Exception();
                }

                i++;
            }

            if (crcMap != null && !adapter.WriteMemory(nidAddr, 0x0, crcMap.Offset, 0x0, crcMap.Data, crcMap.Data.Length))
            {
                throw new Exception();
            }

            // After the held-back one-byte map, the node is reset with mode 0x2, its checksum is
            // recalculated, and it is moved through the two online modes.
            Thread.Sleep(400);

            if (!Reset(nidAddr, 0x2))
                throw new Exception();

            ChangeCurrentProcess(92, "Checksumm Recalculate");
            if (!adapter.ChecksumRecalculate(nidAddr)) throw new Exception();
            Thread.Sleep(500);

            ChangeCurrentProcess(94, "NodeMode - configured online");
            if (!adapter.SetNodeMode(nidAddr, 0x3, 0x04)) throw new Exception();
            Thread.Sleep(500);

            ChangeCurrentProcess(96, "NodeMode - application online");
            if (!adapter.SetNodeMode(nidAddr, 0x01, 0x00)) throw new Exception();
            Thread.Sleep(500);

            ChangeCurrentProcess(98, "Checksumm Recalculate");
            message = adapter.QueryStatus(nidAddr);
            if (message == null || message.Data == null || message.Data.Length < 15) throw new Exception();

            var appErrors = message.Data[11];
            // The final status must have byte 11 equal to 0x04, otherwise the load counts as
            // failed.
            if (appErrors != 0x04) throw new Exception();
        }

        private void LoadThroughRSI()
        {
            if (currNode != null && currNode.Info is IMultipleAddress)
            {
                IMultipleAddress multipleAddress = (IMultipleAddress)currNode.Info;

                for (int i = 0; i < multipleAddress.GetCount(); i++)
                {
                    IAddres curAddr = multipleAddress.GetAddres(i);
                    LoadThroughRSI(curAddr);
                }
            }
            else
            {
                LoadThroughRSI(addres);
            }
        }

        private void LoadThroughRSI(IAddres addr)
        {
        }

        /// <summary>
        /// Makes up to four attempts (resetCount 0 to 3). Each attempt clears the status, sets the
        /// mode, waits, and queries the status. An attempt succeeds when byte 11 of a reply of at
        /// least 15 bytes equals 0x03. Any failed step moves to the next attempt, and reaching
        /// resetCount 4 returns false.
        /// </summary>
        private bool Reset(IAddres nidAddres, byte mode)
        {
            int resetCount;
            for (resetCount = 0; resetCount < 5; resetCount++)
            {
                if (resetCount == 4)
                    return false;

                if (!adapter.ClearStatus(nidAddres))
                    continue;
                Thread.Sleep(500);

                if (!adapter.SetNodeMode(nidAddres, mode, 0x0))
                    continue;
                Thread.Sleep(500);

                var message = adapter.QueryStatus(nidAddres);
                if (message == null || message.Data == null || message.Data.Length < 15)
                    continue;
                var comError = message.Data[11];
                if (comError != 0x03) 
                    continue;
                break;
            }
            return true;
        }

        /// <summary>
        /// Renders each byte as two uppercase hex digits with no separator. For example, {0x0A,
        /// 0xFF} gives "0AFF".
        /// </summary>
        private static string ArrayToString(byte[] bytes)
        {
            var builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                var hexStr = Convert.ToString(b, 16);
                if (hexStr.Length == 1) hexStr = "0" + hexStr;
                builder.Append(hexStr.ToUpper());
            }
            return builder.ToString().Trim();
        }

        /// <summary>
        /// All lines are read and the reader is closed before parsing. A line too short for its
        /// fields makes Substring or Parse throw.
        /// </summary>
        private void PreProcessFile(TableHex table, TextReader reader)
        {
            rows.Clear();

            string line;
            do
            {
                line = reader.ReadLine();
                if (!string.IsNullOrEmpty(line)) rows.Add(line);
            } while (line != null);

            reader.Close();

            byte[] data = null;
            int base_addr = 0;

            // Обработка считанной строки
            foreach (var row in rows)
            {
                // Example: ":10010000..." gives size 0x10 = 16, address 0x0100 and record type
                // 0x00.
                int size = byte.Parse(row.Substring(sizeOffset, 2), NumberStyles.HexNumber);
                int addr = int.Parse(row.Substring(addresOffset, 4), NumberStyles.HexNumber);
                int recordType = byte.Parse(row.Substring(typeOffset, 2), NumberStyles.HexNumber);

                switch (recordType)
                {
                    case 0x00:
                        // OR-ing works as addition because base_addr only holds bits above 16. For
                        // example, base 0x0030 << 16 combined with 0x0100 gives 0x300100. Records
                        // whose final address is exactly 0x300000 are skipped.
                        addr = addr | base_addr;
                        if (addr != 0x300000)
                        {
                            data = new byte[size];
                            for (int i = 0; i < size; i++) data[i] = byte.Parse(row.Substring(i * 2 + dataOffset, 2), NumberStyles.HexNumber);
                            DataMapRow dmr = table.CreateRow() as DataMapRow;
                            dmr.SetMap(data);

                            table.SetRowByAddres(addr, dmr);
                        }
                        break;
                    case 0x01:
                        // An end record stops parsing, so any rows after it are ignored.
                        return;
                    case 0x04:
                        // The 4 data digits become the upper 16 address bits for the data records
                        // that follow. For example, "0030" gives 0x300000.
                        base_addr = int.Parse(row.Substring(dataOffset, 4), NumberStyles.HexNumber);
                        base_addr = base_addr << 16;
                        break;

                    case 0x80: // Коментарий смены прошивки
                        data = new byte[size];
                        for (int i = 0; i < size; i++) data[i] = byte.Parse(row.Substring(i * 2 + dataOffset, 2), NumberStyles.HexNumber);
                        // The low five bits of the first byte are the type and the top three bits
                        // are the subtype. For example, 0x3B gives type 27 and subtype 1. The
                        // second byte is the revision.
                        type = data[0] & 0x1F;
                        subType = (data[0] >> 5) & 0x7;
                        revision = data[1];
                        break;

                    // Record types 02 and 03, and any unlisted type, are skipped.
                    case 0x02: // Эти данные не обрабатываются
                    case 0x03: // Эти данные не обрабатываются
                        break;
                }
            }
        }
    }
}
