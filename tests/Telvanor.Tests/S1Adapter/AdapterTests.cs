using System;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Ports;
using S1Adapter;
using Xunit;

namespace Telvanor.Tests.S1Adapter
{
    public class AdapterTests
    {
        private static IAddres Node1()
        {
            // Only the node number is set, to 1.
            var addres = new IAddres();      // as the МШС4 Info makes its address
            addres.SetNumber(1);
            return addres;
        }

        [Fact]
        public void WhatTheSegmentsAdapterWritesToRamAndRomReadsBackFromTheDevice()
        {
            using (Line device = Line.Device())
            using (var factory = new AdapterFactory())
            {
                Assert.Contains(device.Port, factory.GetDeviceList("", Guid.Empty).Keys);
                IAdapter adapter = factory.GetAdapter("", device.Port, null);
                IAddres node = Node1();
                // The table runs 7, 14, ... 224; 32 × 7 = 224 still fits in a byte.
                byte[] table = Enumerable.Range(1, 32).Select(i => (byte)(i * 7)).ToArray();

                Assert.Equal(new byte[] { 0x96, 0x01 }, adapter.ReadRAM(node, 2, 0).Data);
                // ROM and RAM are written at the same address, 0x4B0. Each must read back its own
                // data, so the two are kept apart.
                Assert.True(adapter.WriteROM(node, table, 32, 0x4B0));
                Assert.True(adapter.WriteRAM(node, new byte[] { 1, 2, 3 }, 3, 0x4B0));
                Assert.Equal(table, adapter.ReadROM(node, 32, 0x4B0).Data);
                Assert.Equal(new byte[] { 1, 2, 3 }, adapter.ReadRAM(node, 3, 0x4B0).Data);
                Assert.NotNull(adapter.QueryDomain(node, 0));
            }
        }

        [Fact]
        public void AKeptAdapterThatWasClosedIsOpenedAgain()
        {
            using (Line device = Line.Device())
            using (var factory = new AdapterFactory())
            {
                // The factory keeps the adapter; closing it must not stop the next GetAdapter from
                // giving an open one.
                factory.GetAdapter("", device.Port, null).Close();
                IAdapter adapter = factory.GetAdapter("", device.Port, null);
                Assert.True(adapter.IsOpen());
                Assert.Equal(new byte[] { 0x96, 0x01 }, adapter.ReadRAM(Node1(), 2, 0).Data);
            }
        }

        [Fact]
        public void ADeviceGivenOnlyByItsIdIsReachedAtTheAddressTheIdHolds()
        {
            using (Line device = Line.Device())
            using (var factory = new AdapterFactory())
            {
                IAdapter adapter = factory.GetAdapter("", device.Port, null);
                byte[] announced = null;
                // The delegate receives the NID the adapter announces while reading it.
                adapter.SetDelegate((port, nid, pid) => announced = nid);
                byte[] id = adapter.GetNid(Node1()).GetNID();
                Assert.Equal(new byte[] { 0x96, 0, 0, 0, 0, 1 }, id);
                Assert.Equal(id, announced);

                // as the find-device dialog gives it: node 0 and the ID typed in
                var typed = new IAddres();
                typed.SetNID(new byte[] { 0x96, 0, 0, 5, 2, 1 });
                IAddres found = adapter.QueryDomain(typed, 0);
                // The typed ID's last three bytes, 5, 2 and 1, become the domain, segment and node
                // address.
                Assert.Equal(new[] { 5, 2, 1 }, new[] { found.ShortDomenAddres, found.SegmentAddres, found.NodeAddres }.Select(b => (int)b));
            }
        }

        // the device's side of one exchange: reads the request, writes what answer makes of it
        private static byte[] Exchange(SerialPort peer, Func<byte[]> ask, Func<byte[], byte[]> answer, out byte[] request)
        {
            // The request runs on another task, so this thread can play the device and read it.
            Task<byte[]> reply = Task.Run(ask);
            // A request is 11 bytes: 0x2A, the 8-byte command, then a 2-byte CRC.
            request = new byte[11];
            Assert.Equal(11, peer.Read(request, 0, 11));
            byte[] frame = answer(request);
            peer.Write(frame, 0, frame.Length);
            return reply.Result;
        }

        private static byte[] Reply(byte[] request, int seq, params byte[] data)
        {
            // The reply frame is built from 0x2A, 0x2A with the sequence in its top two bits,
            // request byte 1 with the sequence, request byte 3, and 0x80 | data length, then the
            // data. With seq 1 and 6 data bytes this gives 0x2A, 0x6A, 0x41, 0x09, 0x86.
            byte[] frame = new byte[] { 0x2A, (byte)(0x2A | seq << 6), (byte)(request[1] | seq << 6), request[3], (byte)(0x80 | data.Length) }
                .Concat(data).ToArray();
            // addCRC takes the frame by ref, so the returned array is the one with its CRC.
            new CCITT_16().addCRC(ref frame, frame.Length);
            return frame;
        }

        [Fact]
        public void AReadRamRequestIsFramedWithItsSequenceAndCrc()
        {
            using (Line line = Line.Pair())
            {
                var adapter = new Adapter("");
                var peer = new SerialPort(line.Peer, 57600, Parity.None, 8, StopBits.One) { ReadTimeout = 3000 };
                adapter.Open(line.Port);
                peer.Open();
                byte[] request;

                // The device answers with six bytes; ReadRAM returns only the last two, without
                // the four leading ones.
                Assert.Equal(new byte[] { 0x96, 0x01 },
                    Exchange(peer, () => adapter.ReadRAM(Node1(), 2, 0).Data, r => Reply(r, 0, 0, 0, 0, 1, 0x96, 0x01), out request));
                // The sequence sits in the top two bits of byte 2: 0x2A for seq 0, and 0x2A | 1<<6
                // = 0x6A for seq 1 below, which changes the CRC too.
                Assert.Equal(new byte[] { 0x2A, 0x01, 0x2A, 0x09, 0x04, 0x00, 0x00, 0x00, 0x01, 0x5B, 0xB8 }, request);

                Exchange(peer, () => adapter.ReadRAM(Node1(), 2, 0).Data, r => Reply(r, 1, 0, 0, 0, 1, 0x96, 0x01), out request);
                Assert.Equal(new byte[] { 0x2A, 0x01, 0x6A, 0x09, 0x04, 0x00, 0x00, 0x00, 0x01, 0x86, 0x54 }, request);
                adapter.Close();
                peer.Close();
            }
        }

        [Fact]
        public void AReplyWithABadCrcOrAnotherSequenceIsRefusedAndAnEchoIsSkipped()
        {
            using (Line line = Line.Pair())
            {
                var psApi = new PsAPI(line.Port);
                var peer = new SerialPort(line.Peer, 57600, Parity.None, 8, StopBits.One) { ReadTimeout = 3000 };
                psApi.Open();
                peer.Open();
                byte[] command = { 0x01, 0x6A, 0x09, 0x04, 0x00, 0x00, 0x00, 0x01 };   // ReadRAM(2, 0) at node 1, seq 1
                Func<byte[]> ask = () => psApi.SendQueryAndGetReply(command);
                byte[] request;

                // Flipping the low bit of the last CRC byte must make the reply refused.
                Func<byte[], byte[]> badCrc = r => { byte[] f = Reply(r, 1, 0, 0, 0, 1, 0x96, 0x01); f[f.Length - 1] ^= 0x01; return f; };
                Assert.Null(Exchange(peer, ask, badCrc, out request));
                // The request carries seq 1, so a reply with seq 2 is refused.
                Assert.Null(Exchange(peer, ask, r => Reply(r, 2, 0, 0, 0, 1, 0x96, 0x01), out request));
                Assert.Equal(new byte[] { 0, 0, 0, 1, 0x96, 0x01 },
                    Exchange(peer, ask, r => r.Concat(Reply(r, 1, 0, 0, 0, 1, 0x96, 0x01)).ToArray(), out request));
                psApi.Close();
                peer.Close();
            }
        }

        [Fact]
        public void AReplyThatArrivesInTwoPartsIsReadWhole()
        {
            using (Line line = Line.Pair())
            {
                var psApi = new PsAPI(line.Port);
                var peer = new SerialPort(line.Peer, 57600, Parity.None, 8, StopBits.One) { ReadTimeout = 3000 };
                psApi.Open();
                peer.Open();
                byte[] command = { 0x01, 0x6A, 0x09, 0x04, 0x00, 0x00, 0x00, 0x01 };   // ReadRAM(2, 0) at node 1, seq 1
                byte[] request;

                // the device pauses past the port's read timeout (500 ms) after the first 8 bytes of its reply
                Func<byte[], byte[]> slow = r =>
                {
                    byte[] f = Reply(r, 1, 0, 0, 0, 1, 0x96, 0x01);
                    // The first 8 bytes are written here, and Exchange writes the rest after the
                    // pause.
                    peer.Write(f, 0, 8);
                    System.Threading.Thread.Sleep(700);
                    return f.Skip(8).ToArray();
                };
                Assert.Equal(new byte[] { 0, 0, 0, 1, 0x96, 0x01 }, Exchange(peer, () => psApi.SendQueryAndGetReply(command), slow, out request));
                psApi.Close();
                peer.Close();
            }
        }
    }
}
