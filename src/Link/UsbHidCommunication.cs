/*
 * Talks to one USB HID device with a framed request/reply protocol. Callers queue frames through
 * SendCommand into sendBuffer; the send task merges superseded frames, moves one at a time into
 * InfoWriteBuffer, writes it as a 65-byte report and waits on responseEvent. The receive task
 * reads reports, and ProcessPacket reassembles frames, matches them against the frame in flight,
 * signals responseEvent and hands payloads to DataHandleEventHandler. Connect must run first: it
 * opens the stream, queues a handshake and starts both tasks; StopParsing, reached through
 * Disconnect or Close, stops them and empties the queues. Timers queue periodic level polls and
 * heart packets while online.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using HidSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BlankApp.Link
{
    public class UsbHidCommunication : ICommunication
    {
        public CommunicationType Type => CommunicationType.Usb;

        /// <summary>
        /// Set true by ProcessPacket only when a two-byte acknowledgement is matched, and false by
        /// StopParsing; timer callbacks queue nothing while it is false, and it selects the retry
        /// rule in SendDataFrames.
        /// </summary>
        public bool IsOnline { get; set; } = false;

        /// <summary>
        /// Raised when no device is found or it cannot be opened, on the third consecutive
        /// unanswered write, and when the send loop throws.
        /// </summary>
        public event EventHandler<TimeOutEventArgs> TimeOutEventHandler;
        /// <summary>
        /// Raised on the receive task with a verified frame's bytes from the command byte to just
        /// before the checksum.
        /// </summary>
        public event EventHandler<DataHandleEventArgs> DataHandleEventHandler;
        /// <summary>
        /// Raised on the send task when the matching frame is moved into InfoWriteBuffer, before
        /// that frame is written.
        /// </summary>
        public event EventHandler FinishDownLoadPCDataToDeviceEvent;


        /// <summary>
        /// Set by Connect; stays null when no device was opened.
        /// </summary>
        private HidStream hidStream;
        private System.Threading.Timer LevelTimer, HeartTimer;
        private const byte StartFlag = 0xF5;
        private const byte Identity = 0xC0;
        /// <summary>
        /// Every frame starts with these two bytes; ProcessPacket searches for them to find where a
        /// frame begins.
        /// </summary>
        private byte[] StartByte = new byte[] { StartFlag, Identity };
        /// <summary>
        /// Bytes read but not yet consumed; filled and trimmed by ProcessPacket on the receive task
        /// and cleared by StopParsing.
        /// </summary>
        private List<byte> receiveBuffer = new List<byte>();
        private Task ReceiveTask, SendTask;
        /// <summary>
        /// Set by ProcessPacket when the frame in flight is answered; static, so all instances
        /// share this one event.
        /// </summary>
        private static ManualResetEvent responseEvent = new ManualResetEvent(false);
        /// <summary>
        /// Pending frames queued by SendCommand; the send loop may merge several into one.
        /// </summary>
        private ConcurrentQueue<byte[]> sendBuffer; // 缓存多个字节帧
        /// <summary>
        /// Holds the frame in flight: only SendDataFrames adds to it, and only while it is empty,
        /// so it holds at most one frame, which stays until answered or cleared.
        /// </summary>
        private ConcurrentQueue<byte[]> InfoWriteBuffer; // 缓存发送信息

        private volatile bool shouldStopSending = false; // 用于控制线程停止的标志
        /// <summary>
        /// Consecutive timeouts of the frame in flight; reset on a reply and in StopParsing.
        /// </summary>
        private volatile int infoW = 0;


        public UsbHidCommunication()
        {
            InfoWriteBuffer = new ConcurrentQueue<byte[]>();
            sendBuffer = new ConcurrentQueue<byte[]>();
            // Both timers start disarmed; StartTimer arms them and StopTimer disarms them again.
            LevelTimer = new System.Threading.Timer(LevelTimerCallback, null, Timeout.Infinite, Timeout.Infinite); // 在构造函数中初始化定时器
            HeartTimer = new System.Threading.Timer(HeartTimerCallback, null, Timeout.Infinite, Timeout.Infinite); // 在构造函数中初始化定时器
        }

        /// <summary>
        /// Send task body. With no frame in flight it takes the next pending frame, merges it with
        /// later frames that supersede it and makes it the in-flight frame; with one in flight it
        /// writes it and waits for ProcessPacket to signal a reply, retrying on timeout. Runs until
        /// shouldStopSending is set or an error disconnects.
        /// </summary>
        private void SendDataFrames()
        {
            while (!shouldStopSending)
            {
                try
                {
                    if (InfoWriteBuffer.IsEmpty == false)
                    {
                        // Peeked, not dequeued: the frame stays in flight until ProcessPacket
                        // removes it, so after a timeout the same frame is written again on the
                        // next pass.
                        if (InfoWriteBuffer.TryPeek(out var data))
                        {
                            // Byte 0 of the report is report ID 0 and the frame follows from index
                            // 1, so a frame longer than 64 bytes throws here and ends the loop
                            // through the catch below.
                            byte[] reportBuffer = new byte[65];
                            reportBuffer[0] = 0;
                            for (int i = 0; i < data.Length; i++)
                            {
                                reportBuffer[i + 1] = data[i];
                            }
                            // A reply that came in just after the last wait timed out has set the
                            // event already; cleared so it does not count for this write.
                            responseEvent.Reset();
                            hidStream.Write(reportBuffer);
                            // Waits up to 1500 ms for ProcessPacket to set the event after it
                            // matched a reply to this frame.
                            if (responseEvent.WaitOne(1500))
                            {
                                infoW = 0;
                                InfoWriteBuffer.TryDequeue(out data);
                                responseEvent.Reset();
                            }
                            else
                            {
                                #region SP代码
                                // Offline the check runs before the increment, online after it;
                                // both end on the third consecutive timeout. Offline trace:
                                // timeouts 1 and 2 leave infoW at 1 and 2, timeout 3 sees 2 and
                                // disconnects, so about 4.5 s without any reply.
                                if (!IsOnline)
                                {
                                    if (infoW >= 2)
                                    {
                                        TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs { Type = CommunicationType.Usb, IsOnline = IsOnline });
                                        Disconnect();
                                        break;
                                    }
                                }
                                infoW++;
                                if (infoW >= 3)
                                {
                                    TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs { Type = CommunicationType.Usb, IsOnline = IsOnline });
                                    Disconnect();
                                    break;
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        // Merging: all other pending frames are drained; one matching the first
                        // frame's key replaces the frame to send, so the last match wins, and the
                        // rest go back. Example: pending A(0xB7, module 5, register 2), B(other),
                        // C(0xB7, module 5, register 2) sends only C, drops A and leaves B
                        // pending.
                        if (sendBuffer.TryDequeue(out var data))
                        {
                            ConcurrentQueue<byte[]> concurrentQueue = new ConcurrentQueue<byte[]>();
                            byte[] packetToSend = data;
                            while (sendBuffer.TryDequeue(out var buffer))
                            {
                                // Keys: command 0xB7 with equal module and register and module
                                // below 26; or command 0xB0 on module 30 with equal register 16
                                // (byte 6 also equal and 48), 0 or 32. Each key needs the first
                                // frame to be at least 8 bytes long.
                                if (data.Length >= 8 && data[3] == 0xB7 && buffer[3] == 0xB7 && data[4] == buffer[4] && data[5] == buffer[5] && data[4] < 26)
                                {
                                    packetToSend = buffer;
                                }
                                else if (data.Length >= 8 && data[3] == 0xB0 && buffer[3] == 0xB0 && data[4] == buffer[4] && data[5] == buffer[5] && data[6] == buffer[6] && data[4] == 30 && data[5] == 16 && data[6] == 48)
                                {
                                    packetToSend = buffer;
                                }
                                else if (data.Length >= 8 && data[3] == 0xB0 && buffer[3] == 0xB0 && data[4] == buffer[4] && data[5] == buffer[5] && data[4] == 30 && data[5] == 0)
                                {
                                    packetToSend = buffer;
                                }
                                else if (data.Length >= 8 && data[3] == 0xB0 && buffer[3] == 0xB0 && data[4] == buffer[4] && data[5] == buffer[5] && data[4] == 30 && data[5] == 32)
                                {
                                    packetToSend = buffer;
                                }
                                else
                                {
                                    concurrentQueue.Enqueue(buffer);
                                }
                            }
                            // Puts the unmerged frames back at the tail of sendBuffer in their
                            // original order.
                            while (concurrentQueue.TryDequeue(out var buffer))
                            {
                                sendBuffer.Enqueue(buffer);
                            }

                            // For a 0xB7 frame on module 30, register 15, byte 6 is stored as
                            // download progress unless it is 0x54, the first value SendHeartPacket
                            // writes.
                            if (packetToSend.Length >= 8 && packetToSend[3] == 0xB7 && packetToSend[4] == 30 && packetToSend[5] == 15 && packetToSend[6] != 0x54)
                            {
                                GlobalParameter.Instance.PcDownLoadProgres = packetToSend[6];
                            }
                            // Byte 6 equal to 24 with byte 7 equal to 0 raises the finish event
                            // here, when the frame is queued and before it is written or answered.
                            if (packetToSend.Length >= 8 && packetToSend[3] == 0xB7 && packetToSend[4] == 30 && packetToSend[5] == 15 && packetToSend[6] == 24 && packetToSend[7] == 0)
                            {
                                FinishDownLoadPCDataToDeviceEvent?.Invoke(this, new EventArgs());
                            }
                            // Becomes the in-flight frame; the next pass writes it.
                            InfoWriteBuffer.Enqueue(packetToSend);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the loop, write errors included, reports a timeout with the
                    // current online state, disconnects and ends the task.
                    TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs { Type = CommunicationType.Usb, IsOnline = IsOnline });
                    Disconnect();
                    App.logger.Error($"USB发送线程异常退出{ex}");
                    break;
                }
            }
        }
        /// <summary>
        /// The level poll starts at once and repeats every 50 ms; the heart packet first goes after
        /// 60 s, then every 60 s. Both callbacks only queue frames, and only while online and in
        /// neither load mode.
        /// </summary>
        public void StartTimer()
        {
            if (LevelTimer != null)
            {
                LevelTimer.Change(0, 50);
            }
            if (HeartTimer != null)
            {
                HeartTimer.Change(1000 * 60, 1000 * 60);
            }
        }

        /// <summary>
        /// -1 equals Timeout.Infinite, so both timers stop; calling it again changes nothing
        /// further.
        /// </summary>
        public void StopTimer()
        {
            if (LevelTimer != null)
            {
                LevelTimer.Change(-1, -1);
            }
            if (HeartTimer != null)
            {
                HeartTimer.Change(-1, -1);
            }
        }

        private void LevelTimerCallback(object state)
        {
            if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadHideMode)
                return;

            // Queues a read of LoadDeviceDataToPC with values 0x30 and 0, which BuildPacket
            // encodes as four payload bytes.
            if (IsOnline)
                SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 0x30, 0 }, ReadWriteEnums.ReadCtl);
        }

        private void HeartTimerCallback(object state)
        {
            if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadHideMode)
                return;

            if (IsOnline)
                SendHeartPacket();
        }
        /// <summary>
        /// Builds the 50-value handshake payload: index 0 is 0x54 and 1 is 0, 2–25 random, 26–33
        /// derived from those, 34 onward the machine model characters topped up with random values
        /// to 41, and 42 onward the encoded fixed text. ProcessPacket checks the reply against this
        /// frame while it is in flight.
        /// </summary>
        private void SendHeartPacket()
        {

            ushort[] packet = new ushort[50];
            Random random = new Random();
            packet[0] = 0x54;
            packet[1] = 0;

            ushort[] machinemodelArray = GlobalParameter.Instance.MachineModel.Select(c => (ushort)c).ToArray();

            for (int i = 2; i <= 25; i++)
            {
                // Next(0, 255) excludes its upper bound, so values run 0 to 254.
                packet[i] = (ushort)random.Next(0, 255);
            }

            // A model of up to eight characters fits 34–41; each character is cast to ushort, and
            // BuildPacket later keeps its low byte.
            for (int i = 34; i < 34 + machinemodelArray.Length; i++)
            {
                packet[i] = machinemodelArray[i - 34];
            }

            for (int i = 34 + machinemodelArray.Length; i < 42; i++)
            {
                packet[i] = (ushort)random.Next(0, 255);
            }

            // Indexes 26–33 hold byte sums of three random values eight apart, e.g. index 26 =
            // (p[2] + p[10] + p[18]) % 256; with 10, 200 and 100 that is 310 % 256 = 54.
            for (int i = 2; i < 10; i++)
            {
                packet[i + 24] = (byte)((packet[i] + packet[i + 8] + packet[i + 16]) % 256);
            }

            // The GB2312 bytes of this fixed text fill index 42 onward; ProcessPacket compares the
            // reply against indexes 42–49 of the sent frame.
            string hexString = "示例公司";
            byte[] hexBytes = System.Text.Encoding.GetEncoding("gb2312").GetBytes(hexString);
            for (int i = 0; i < hexBytes.Length; i++)
            {
                packet[i + 42] = hexBytes[i];
            }

            // With 50 values BuildPacket uses one byte per value, giving a 57-byte frame whose
            // byte 6 is 0x54, the marker ProcessPacket looks for.
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, packet, ReadWriteEnums.WriteCtl);

        }

        /// <summary>
        /// Shared teardown for Disconnect and Close: marks the link offline, closes the stream,
        /// ends the loops, logs any unanswered frame and empties all three buffers before stopping
        /// the timers.
        /// </summary>
        public void StopParsing()
        {
            infoW = 0;
            IsOnline = false;
            // No stream when Connect found no device or could not open it.
            hidStream?.Close();
            // The send, receive and ProcessPacket loops test this flag on each pass.
            shouldStopSending = true;

            // The frame still in flight had no reply; it is logged as hex before the queues are
            // cleared.
            if (InfoWriteBuffer.IsEmpty == false)
            {
                InfoWriteBuffer.TryPeek(out var lastBuffer);
                string logString = BitConverter.ToString(lastBuffer).Replace("-", " ");
                App.logger.Error("USB LastBuffer == " + logString);
            }
            InfoWriteBuffer.Clear();
            sendBuffer.Clear();
            receiveBuffer.Clear();
            StopTimer();
        }

        /// <summary>
        /// Appends one report's 64 bytes to receiveBuffer, then loops consuming frames: each pass
        /// decides which reply the in-flight frame expects, takes a two-byte acknowledgement or one
        /// complete F5 C0 frame from the buffer, and either releases the send loop or drops what it
        /// cannot use. It stops when the buffer yields nothing more, nothing is in flight, or
        /// shouldStopSending is set.
        /// </summary>
        private void ProcessPacket(byte[] packet)
        {
            receiveBuffer.AddRange(packet);
            if (receiveBuffer.Count < 2)
                return;
            do
            {
                // With no frame in flight nothing can be matched, so everything received is
                // discarded.
                if (InfoWriteBuffer.IsEmpty == false)
                {
                    InfoWriteBuffer.TryPeek(out var data);
                    byte[] responseHeader;
                    // Expected reply per in-flight frame: module 30, register 48, byte 6 = 17
                    // expects EE CC; the heart frame (module 30, register 15, byte 6 = 84) expects
                    // B0 54 plus its byte 7; other 0xB7 frames expect EE BB; module 30, register
                    // 16 expects B0 plus bytes 6 and 7.
                    if (data[4] == 30 && data[5] == 48 && data[6] == 17)
                    {
                        responseHeader = new byte[] { 0xEE, 0xCC };
                    }
                    else
                    {
                        if (data[4] == 30 && data[5] == 15 && data[6] == 84)
                        {
                            responseHeader = new byte[] { 0xB0, data[6], data[7] };
                        }
                        else if (data[3] == 0xB7)
                        {
                            responseHeader = new byte[] { 0xEE, 0xBB };
                        }
                        else if (data[4] == 30 && data[5] == 16)
                        {
                            responseHeader = new byte[] { 0xB0, data[6], data[7] };
                        }
                        else
                        {
                            // Otherwise the reply must repeat the frame's command, module and
                            // register bytes.
                            responseHeader = data.Skip(3).Take(3).ToArray();
                        }
                    }

                    int responseIndex = receiveBuffer.IndexOfSequence(responseHeader);
                    int startIndex = receiveBuffer.IndexOfSequence(StartByte);
                    // If neither the expected header nor a frame start is anywhere in the buffer,
                    // all of it is discarded.
                    if (responseIndex != -1 || startIndex != -1)
                    {
                        // Two-byte headers are bare acknowledgements, not framed; this is the only
                        // path that sets IsOnline.
                        if (responseHeader.Length == 2 && -1 != responseIndex)
                        {
                            if (IsOnline == false)
                            {
                                IsOnline = true;
                            }
                            InfoWriteBuffer.TryDequeue(out data);
                            responseEvent.Set();
                            // Removes only the acknowledgement; continue re-examines the remaining
                            // bytes against the next in-flight frame, if any.
                            receiveBuffer.RemoveRange(responseIndex, 2);
                            continue;
                        }
                        else if (-1 != startIndex && receiveBuffer.Count > (startIndex + 2))
                        {
                            if (receiveBuffer.Count == 2)
                            {
                                break;
                            }
                            // Byte 2 counts the bytes that follow it, checksum included, so the
                            // total is that plus 3: length byte 4 gives a 7-byte frame, matching
                            // BuildPacket.
                            int Length = receiveBuffer[startIndex + 2] + 3;
                            // Frame not complete yet; the bytes stay and the next report is
                            // appended to them.
                            if (receiveBuffer.Count < startIndex + Length)
                            {
                                break;
                            }
                            List<byte> packets = receiveBuffer.Skip(startIndex).Take(Length).ToList();
                            // The frame leaves the buffer before any check, so a rejected frame is
                            // gone for good.
                            receiveBuffer.RemoveRange(startIndex, Length);
                            responseIndex = packets.IndexOfSequence(responseHeader);
                            // A complete frame that lacks the expected header is dropped and the
                            // loop goes on.
                            if (-1 == responseIndex)
                            {
                                continue;
                            }
                            // Checksum: the low byte of the sum of bytes 3 through the
                            // second-to-last, plus 0xF5, must equal the last byte. Example: F5 C0
                            // 04 B7 05 02 needs 0xB7 + 5 + 2 + 0xF5 = 435, low byte 0xB3.
                            if ((byte)(packets.Skip(3).Take(packets.Count - 4).Sum(b => (int)b) + 0xF5) == packets[Length - 1])
                            {
                                // Byte 4 equal to 0x54 marks a handshake reply; it is examined
                                // only while the heart frame is in flight and dropped otherwise.
                                if (packets[4] == 0x54)
                                {
                                    if (data[4] == 30 && data[5] == 15 && data[6] == 84)
                                    {
                                        // Reply content from byte 6 on, searched for the four
                                        // expected sequences.
                                        List<byte> responsePacket = packets.Skip(6).Take(packets.Count - 4).ToList();
                                        // After skipping the 8 bytes before the payload, index k
                                        // here is value k + 2 of the heart packet: 0–7, 8–15 and
                                        // 16–23 are its random values at 2–25, and 40–47 its text
                                        // bytes at 42–49.
                                        byte[] Recheckpacket = data.Skip(8).ToArray();
                                        byte[] model = GlobalParameter.Instance.MachineModel.Select(c => (byte)c).ToArray();
                                        byte[] hexModel1 = new byte[8];
                                        byte[] hexModel2 = new byte[8];
                                        byte[] hexModel3 = new byte[8];
                                        for (int i = 0; i < 8; i++)
                                        {
                                            int value = Recheckpacket[i + 16];
                                            byte result = 0;

                                            // Each selector byte picks one of eight operations by
                                            // its 32-value band; e.g. selector 0x25 falls in
                                            // 0x20–0x3F, so 0x0F XOR 0xF0 gives 0xFF. The (byte)
                                            // casts keep the low 8 bits of sums, products and left
                                            // shifts.
                                            if (value >= 0x00 && value <= 0x1F)
                                                result = (byte)(Recheckpacket[i] + Recheckpacket[i + 8]);
                                            else if (value >= 0X20 && value <= 0X3F)
                                                result = (byte)(Recheckpacket[i] ^ Recheckpacket[i + 8]);
                                            else if (value >= 0X40 && value <= 0X5F)
                                                result = (byte)(Recheckpacket[i] * Recheckpacket[i + 8]);
                                            else if (value >= 0X60 && value <= 0X7F)
                                                result = (byte)~Recheckpacket[i];
                                            else if (value >= 0X80 && value <= 0X9F)
                                                result = (byte)(Recheckpacket[i] | Recheckpacket[i + 8]);
                                            else if (value >= 0XA0 && value <= 0XBF)
                                                result = (byte)(Recheckpacket[i] & Recheckpacket[i + 8]);
                                            else if (value >= 0XC0 && value <= 0XDF)
                                                result = (byte)(Recheckpacket[i] >> 1);
                                            else if (value >= 0XE0 && value <= 0XFF)
                                                result = (byte)(Recheckpacket[i] << 1);

                                            hexModel1[i] = result;
                                            // hexModel2 sums reply bytes eight apart the way
                                            // SendHeartPacket derived indexes 26–33; hexModel3 is
                                            // the sent text bytes.
                                            hexModel2[i] = (byte)((responsePacket[i] + responsePacket[i + 8] + responsePacket[i + 16]) % 256);
                                            hexModel3[i] = Recheckpacket[i + 40];
                                        }
                                        // All four sequences, the machine model included, must
                                        // appear somewhere in the reply content; otherwise the
                                        // heart frame stays in flight and the send loop times out.
                                        if (-1 != responsePacket.IndexOfSequence(hexModel1) && -1 != responsePacket.IndexOfSequence(hexModel2) && -1 != responsePacket.IndexOfSequence(hexModel3) && -1 != responsePacket.IndexOfSequence(model))
                                        {
                                            // The handshake never sets IsOnline itself. While
                                            // offline, releasing the send loop is delayed by 100
                                            // ms, on this thread, so no other report is parsed
                                            // meanwhile.
                                            if (IsOnline == false)
                                            {
                                                Thread.Sleep(100);
                                            }
                                            InfoWriteBuffer.TryDequeue(out data);
                                            responseEvent.Set();
                                        }
                                        else
                                        {
                                            App.logger.Error("USB序列号校验出错");
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }

                                // Any other verified reply answers the in-flight frame: it is
                                // removed, the send loop is released and the payload is published.
                                InfoWriteBuffer.TryDequeue(out data);
                                responseEvent.Set();

                                // The payload runs from the command byte to just before the
                                // checksum; start bytes and length byte are dropped.
                                byte[] dataPacket = packets.Skip(3).Take(packets.Count - 4).ToArray();
                                DataHandleEventHandler?.Invoke(this, new DataHandleEventArgs { Packet = dataPacket });
                            }
                            else
                            {
                                // The frame is already removed and the in-flight frame stays, so
                                // the send loop times out and writes it again.
                                App.logger.Error($"Checksum mismatch Module == {packets[4]} RegisterAddress == {packets[5]}");
                            }
                        }
                        else
                        {
                            // A header found with no frame start means the bytes are discarded; a
                            // frame start still too short to read its length keeps the buffer for
                            // the next report.
                            if (-1 == startIndex && -1 != responseIndex)
                            {
                                receiveBuffer.Clear();
                            }
                            break;
                        }
                    }
                    else
                    {
                        receiveBuffer.Clear();
                        break;
                    }
                }
                else
                {
                    receiveBuffer.Clear();
                    break;
                }
            } while (!shouldStopSending);
        }

        /// <summary>
        /// Opens the first local HID device with vendor 0x1984 and product 0x419. On failure it
        /// only raises TimeOutEventHandler and starts nothing; on success it queues the handshake
        /// and starts the send and receive tasks.
        /// </summary>
        public void Connect()
        {
            var device = DeviceList.Local.GetHidDevices().Where(t => t.ProductID == 0x419 && t.VendorID == 0x1984).FirstOrDefault();
            if (device == null)
            {
                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs { Type = CommunicationType.Usb });
                return;
            }
            bool success = device.TryOpen(out hidStream);
            if (!success)
            {
                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs { Type = CommunicationType.Usb });
                return;
            }
            // Reads block until a report arrives; the receive loop has no timeout to wake it.
            hidStream.ReadTimeout = Timeout.Infinite;
            // Cleared so loops ended by an earlier StopParsing can run again.
            shouldStopSending = false;
            // Queued before the send task starts, so these are the first frames written, subject
            // to merging.
            TryToConnect();
            SendTask = Task.Run(SendDataFrames);
            ReceiveTask = Task.Run(ReceiveFrames);
        }



        /// <summary>
        /// Queues the heart packet, a DeviceStatus write of 0x11 and a LoadDeviceDataToPC read of
        /// 0x00, 0; the send loop writes them one at a time, each waiting for its reply.
        /// </summary>
        private void TryToConnect()
        {
            SendHeartPacket();
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceStatus, new ushort[] { 0x11 }, ReadWriteEnums.WriteCtl);
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 0x00, 0 }, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// Receive task body: blocks on each HID read and passes every non-empty report to
        /// ProcessPacket on this task.
        /// </summary>
        private void ReceiveFrames()
        {
            while (!shouldStopSending)
            {
                try
                {
                    byte[] readBuffer = new byte[65];
                    if (hidStream.Read(readBuffer) > 0)
                    {
                        byte[] temp = new byte[64];
                        // Byte 0 of the read report is the report ID; the 64 bytes after it are
                        // the data.
                        Buffer.BlockCopy(readBuffer, 1, temp, 0, 64);
                        ProcessPacket(temp);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // Only InvalidOperationException is caught; it ends this loop without calling
                    // Disconnect.
                    App.logger.Error(ex.Message, "USB接收线程异常退出 ");
                    break;
                }
            }
        }

        public void Disconnect()
        {
            StopParsing();
        }

        /// <summary>
        /// Only queues the frame. module, registerAddress and ReadWriteCommand are unboxed to byte,
        /// so each must be a boxed byte or an enum based on byte, or the cast throws; a null
        /// ReadWriteCommand queues nothing.
        /// </summary>
        public void SendCommand(object module, object registerAddress, ushort[] data = null, object ReadWriteCommand = null)
        {
            if (ReadWriteCommand == null) return;
            byte[] packet = BuildPacket((byte)module, (byte)registerAddress, data, (byte)ReadWriteCommand);
            sendBuffer.Enqueue(packet);
        }
        /// <summary>
        /// Frame layout: F5, C0, length (4 plus payload bytes), command, module, register, payload,
        /// checksum; the total is length + 3. Without data the frame is 7 bytes with length 4.
        /// </summary>
        private byte[] BuildPacket(byte module, byte registerAddress, ushort[] data, byte ReadWriteCommand = 0xB7)
        {
            byte[] packet;
            if (data == null)
            {
                packet = new byte[7];// 分配数据空间
                packet[2] = 0x04;// 帧长度
            }
            else if ((module == 0x1E && registerAddress == 16) ||
                (module == 0x1E && registerAddress == 5) ||
                (module == 0x1E && registerAddress == 15) ||
                (module == 0x1E && registerAddress == 1) ||
                data.Length >= 20 || (module == 0x1E && registerAddress == 33)
                )
            {
                // Module 0x1E registers 16, 5, 15, 1 and 33, and any payload of 20 or more values,
                // send one byte per value, keeping only its low 8 bits.
                packet = new byte[7 + data.Length];// 分配数据空间
                packet[2] = (byte)(0x04 + data.Length);// 帧长度

                for (int i = 0; i < data.Length; i++)
                {
                    packet[6 + i] = (byte)(data[i]);
                }
            }
            else
            {
                // Other payloads send two bytes per value, low byte first: values 0x30 and 0
                // become 30 00 00 00, length 8, 11 bytes in all.
                packet = new byte[7 + 2 * data.Length];// 分配数据空间
                packet[2] = (byte)(0x04 + 2 * data.Length);// 帧长度

                for (int i = 0; i < data.Length; i++)
                {
                    packet[6 + 2 * i] = (byte)(data[i]);
                    packet[7 + 2 * i] = (byte)(data[i] >> 8);
                }
            }
            packet[0] = 0xF5;// 数据包头固定0XF5
            packet[1] = 0xC0;// 身份识别
            packet[3] = ReadWriteCommand;
            packet[4] = module;//模块号码
            packet[5] = registerAddress;//寄存器地址
            // Checksum as ProcessPacket verifies it: the low byte of the sum of bytes 3 through
            // the second-to-last, plus 0xF5.
            byte sum = (byte)((packet.Skip(3).Take(packet.Length - 4).Sum(b => (int)b)) + 0XF5);
            packet[packet.Length - 1] = (byte)(sum & 0xFF); // 校验和计算  
            return packet;
        }

        /// <summary>
        /// Same teardown as Disconnect.
        /// </summary>
        public void Close()
        {
            StopParsing();
        }
    }
}
