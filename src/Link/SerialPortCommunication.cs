/*
 * Drives a framed request/reply protocol over a serial port, with one request outstanding at a
 * time. SendCommand turns a module, register and data into a frame through BuildPacket and queues
 * it in sendBuffer. A background loop started by Connect merges frames that target the same
 * setting, moves one frame into InfoWriteBuffer, writes it, and waits up to 1500 ms on
 * responseEvent. The port's DataReceived handler gathers bytes in receiveBuffer, and ProcessPacket
 * matches them against the pending frame; on a match it dequeues that frame, sets responseEvent,
 * and passes ordinary payloads to DataHandleEventHandler. Timers armed by StartTimer add a poll
 * every 50 ms and a handshake every 60 s, and three timeouts in a row or any send exception raise
 * TimeOutEventHandler and call Disconnect.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BlankApp.Link
{
    public class SerialPortCommunication : ICommunication
    {
        private SerialPort serialPort;
        /// <summary>
        /// Fires LevelTimerCallback; it is created disarmed and runs every 50 ms only between
        /// StartTimer and StopTimer.
        /// </summary>
        private Timer LevelTimer;
        /// <summary>
        /// Fires HeartTimerCallback; StartTimer arms it to fire first after 60 s and then every 60
        /// s.
        /// </summary>
        private Timer HeartTimer;
        private const byte StartFlag = 0xF5;
        private const byte Identity = 0xC0;
        private string portName;
        private Task SendTask;
        /// <summary>
        /// The two-byte header that starts every frame; ProcessPacket searches receiveBuffer for it
        /// to find the start of a framed reply.
        /// </summary>
        private byte[] StartByte = new byte[] { 0xF5, 0xC0 };
        /// <summary>
        /// Holds received bytes that are not yet consumed; a reply split across several
        /// DataReceived calls waits here until its length byte shows it is complete.
        /// </summary>
        private List<byte> receiveBuffer = new List<byte>();
        /// <summary>
        /// Set by ProcessPacket when the pending frame is answered and waited on by SendDataFrames;
        /// it is static, so every instance of the class shares it.
        /// </summary>
        private static ManualResetEvent responseEvent = new ManualResetEvent(false);
        /// <summary>
        /// Holds frames from SendCommand that are waiting to be sent; SendDataFrames may merge and
        /// reorder them before sending.
        /// </summary>
        private ConcurrentQueue<byte[]> sendBuffer;
        /// <summary>
        /// Holds the frame that was written and is not yet answered; SendDataFrames fills it only
        /// when it is empty, so it has at most one entry, and ProcessPacket dequeues it on a
        /// matching reply.
        /// </summary>
        private ConcurrentQueue<byte[]> InfoWriteBuffer;
        /// <summary>
        /// Set by StopParsing and cleared by Connect; it ends both the send loop and the receive
        /// parse loop.
        /// </summary>
        private volatile bool shouldStopSending;
        /// <summary>
        /// Counts consecutive 1500 ms reply timeouts for the pending frame; it is reset to zero on
        /// each reply.
        /// </summary>
        private volatile int infoW;
        /// <summary>
        /// Set true when a two-byte acknowledgement is matched and set false by StopParsing; while
        /// it is false, both timers send nothing.
        /// </summary>
        public bool IsOnline { get; set; }
        public CommunicationType Type => CommunicationType.SerialPort;
        public event EventHandler<TimeOutEventArgs> TimeOutEventHandler;
        public event EventHandler<DataHandleEventArgs> DataHandleEventHandler;
        public event EventHandler FinishDownLoadPCDataToDeviceEvent;
        public SerialPortCommunication()
        {

        }
        /// <summary>
        /// Leaves the port unopened and both timers disarmed; Connect opens the port and StartTimer
        /// starts polling.
        /// </summary>
        public SerialPortCommunication(string portName)
        {
            this.portName = portName;
            InfoWriteBuffer = new ConcurrentQueue<byte[]>();
            sendBuffer = new ConcurrentQueue<byte[]>();
            LevelTimer = new Timer(LevelTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            HeartTimer = new Timer(HeartTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// 每60秒
        /// </summary>
        /// <param name="state"></param>
        private void HeartTimerCallback(object state)
        {
            #region
            // Skips the handshake while either load mode is active or the link is offline.
            if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadHideMode || !IsOnline)
            {
                return;
            }
            SendHeartPacket();//发送心跳
            #endregion
        }
        /// <summary>
        /// Builds a 50-value handshake payload. Indices 0 and 1 hold 0x54 and 0x00, followed by 24
        /// random values, eight check values, the machine model padded with random values up to
        /// index 41, and the GB2312 bytes of a fixed string from index 42. ProcessPacket verifies
        /// the reply to it.
        /// </summary>
        private void SendHeartPacket()
        {
            ushort[] ushortArray = new ushort[50];
            ushortArray[0] = 0x54;
            ushortArray[1] = 0x00;
            Random rand = new();
            // rand.Next(0, 255) excludes 255, so each value is 0 to 254; ProcessPacket later uses
            // these values as operands and operation codes when it checks the reply.
            for (int i = 2; i <= 25; i++)
            {
                ushortArray[i] = (ushort)rand.Next(0, 255);
            }
            ushort[] modelIntArray = GlobalParameter.Instance.MachineModel.Select(c => (ushort)c).ToArray();
            // The model fills indices 34 onward; to stay ahead of the string written at index 42,
            // it must have at most eight characters.
            for (int i = 34; i < 34 + modelIntArray.Length; i++)
            {
                ushortArray[i] = modelIntArray[i - 34];
            }

            // Pads the rest of indices 34–41 with random values when the model is shorter than
            // eight characters.
            for (int i = 34 + modelIntArray.Length; i < 42; i++)
            {
                ushortArray[i] = (ushort)rand.Next(0, 255);
            }


            // Each of indices 26–33 is the sum of the values 24, 16 and 8 positions back, modulo
            // 256. For example, index 26 = (v2 + v10 + v18) % 256, so 100, 200 and 50 give 350 %
            // 256 = 94.
            for (int i = 26; i < 34; i++)
            {
                ushortArray[i] = (byte)((ushortArray[i - 24] + ushortArray[i - 16] + ushortArray[i - 8]) % 256);
            }

            string initial = "示例公司";
            // The encoded bytes fill indices 42 onward, and entries past them stay zero.
            byte[] gbkBytes = Encoding.GetEncoding("gb2312").GetBytes(initial);
            for (int i = 0; i < gbkBytes.Length; i++)
            {
                ushortArray[i + 42] = gbkBytes[i];
            }
            // Fifty values is at least 20, so BuildPacket writes one byte per value and the frame
            // is 57 bytes with length byte 54. The data's 0x54 lands at frame index 6, which
            // ProcessPacket uses to recognise this request.
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, ushortArray, ReadWriteEnums.WriteCtl);
        }
        private void LevelTimerCallback(object state)
        {
            #region
            // Uses the same gating as the handshake, so no polls are queued while loading or
            // offline.
            if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadHideMode || !IsOnline)
            {
                return;
            }
            // Queues a read with data 0x30, 0x00 on every 50 ms tick; the tick does not wait for
            // earlier reads to be answered.
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 0x30, 0x00 }, ReadWriteEnums.ReadCtl);
            #endregion
        }

        /// <summary>
        /// 读取设备
        /// </summary>
        public void StartTimer()
        {
            if (LevelTimer != null)
            {
                // A due time of 0 fires the first poll at once, then every 50 ms.
                LevelTimer.Change(0, 50);
            }
            if (HeartTimer != null)
            {
                // The first handshake comes 60 s after starting, then every 60 s; Connect already
                // queues one at connect time.
                HeartTimer.Change(60000, 60000);
            }
        }

        /// <summary>
        /// 停止轮询
        /// </summary>
        public void StopTimer()
        {
            if (LevelTimer != null)
            {
                // -1 equals Timeout.Infinite and disarms the timer without disposing it, so
                // StartTimer can restart it.
                LevelTimer.Change(-1, -1);
            }
            if (HeartTimer != null)
            {
                HeartTimer.Change(-1, -1);
            }
        }
        /// <summary>
        /// Runs on the task started by Connect as the only writer to the port. It works
        /// stop-and-wait: it sends the pending frame and waits for ProcessPacket to answer it
        /// before taking the next frame from sendBuffer.
        /// </summary>
        private void SendDataFrames()
        {
            while (!shouldStopSending)
            {
                try
                {
                    byte[] packet;
                    // A pending frame always takes priority; a new frame is taken from sendBuffer
                    // only after ProcessPacket has dequeued this one.
                    if (!InfoWriteBuffer.IsEmpty)
                    {
                        if (InfoWriteBuffer.TryPeek(out packet))
                        {
                            // A reply that came in just after the last wait timed out has set the
                            // event already; cleared so it does not count for this write.
                            responseEvent.Reset();
                            serialPort.Write(packet, 0, packet.Length);
                            // On a reply, the counter resets and the loop goes round to pick up
                            // the next frame.
                            if (responseEvent.WaitOne(1500))
                            {
                                infoW = 0;
                                responseEvent.Reset();
                                continue;
                            }
                            else
                            {
                                // In either state, the link is dropped on the third consecutive
                                // timeout. When offline, the counter reaches 2 after two timeouts
                                // and the third trips this test; when online, the counter is
                                // incremented to 3 below.
                                if (!IsOnline && infoW >= 2)
                                {
                                    TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type = CommunicationType.SerialPort, IsOnline = IsOnline });
                                    Disconnect();
                                    break;
                                }
                                else
                                {
                                    // TryPeek leaves the frame queued, so the next pass writes the
                                    // same frame again.
                                    infoW++;
                                    if (infoW >= 3)
                                    {
                                        TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type = CommunicationType.SerialPort, IsOnline = IsOnline });
                                        Disconnect();
                                        break;
                                    }
                                }
                            }
                        }
                        // After a timeout below the limit, loops back to resend the same frame.
                        continue;
                    }
                    // Takes the oldest queued frame, then drains sendBuffer so that later frames
                    // aimed at the same setting can replace it.
                    if (sendBuffer.TryDequeue(out packet))
                    {
                        byte[] packetToSend = packet;
                        // Frames that do not merge are set aside here and put back into sendBuffer
                        // in their original order.
                        var otherBytesList = new ConcurrentQueue<byte[]>();
                        #region
                        //批量处理器件通道所有内容，只保留最后一次
                        while (sendBuffer.TryDequeue(out byte[] byteArray))
                        {
                            // Each rule compares a later frame with the first one dequeued; on a
                            // match the later frame replaces packetToSend, so only the newest of a
                            // run is sent. For example, a queue A1, X, A2, where A1 and A2 are
                            // both 0xB7 frames to module 5 register 2, sends A2 and requeues X.
                            // The 0xB7 rule needs matching module and register and a module below
                            // 26. The 0xB0 rules cover only module 0x1E with register 0x10 and
                            // data byte 0x30, with register 0x00, or with register 0x20.
                            if (packet.Length >= 8 && packet[3] == 0xB7 && byteArray[3] == 0xB7 && packet[4] == byteArray[4] && packet[5] == byteArray[5] && packet[4] < 26)//处理器件通道
                            {
                                packetToSend = byteArray;
                            }
                            else if (packet.Length >= 8 && packet[3] == 0xB0 && byteArray[3] == 0xB0 && packet[4] == byteArray[4] && packet[5] == byteArray[5] && packet[6] == byteArray[6] && packet[4] == 0x1E
                                && packet[5] == 0x10 && packet[6] == 0x30)//升降压
                            {
                                packetToSend = byteArray;
                            }
                            else if (packet.Length >= 8 && packet[3] == 0xB0 && byteArray[3] == 0xB0 && packet[4] == byteArray[4] && packet[5] == byteArray[5] && packet[4] == 0x1E
                                && packet[5] == 0x00)//淡入淡出
                            {
                                packetToSend = byteArray;
                            }
                            else if (packet.Length >= 8 && packet[3] == 0xB0 && byteArray[3] == 0xB0 && packet[4] == byteArray[4] && packet[5] == byteArray[5] && packet[4] == 0x1E
                                && packet[5] == 0x20)//电源时序
                            {
                                packetToSend = byteArray;
                            }
                            else
                            {
                                otherBytesList.Enqueue(byteArray);
                            }
                        }

                        //批量处理其他内容，依次加入发送队列
                        while (otherBytesList.TryDequeue(out byte[] byteArray))
                        {
                            // Frames that were merged away are dropped; the rest return to
                            // sendBuffer and are taken one at a time on later passes.
                            sendBuffer.Enqueue(byteArray);
                        }
                        #endregion
                        // Frames with byte 3 = 0xB7 to module 0x1E register 0x0F report progress
                        // through data byte 6, except 0x54, the handshake's first data value.
                        if (packetToSend.Length >= 8 && packetToSend[3] == 0xB7 && packetToSend[4] == 0x1E && packetToSend[5] == 0x0F && packetToSend[6] != 0x54)
                        {
                            GlobalParameter.Instance.PcDownLoadProgres = packetToSend[6];
                        }
                        // The finish event is raised when this frame moves to the pending queue,
                        // before it is written or answered.
                        if (packetToSend.Length >= 8 && packetToSend[3] == 0xB7 && packetToSend[4] == 0x1E && packetToSend[5] == 0x0F && packetToSend[6] == 0x18 && packetToSend[7] == 0x00)//字符串结束
                        {
                            FinishDownLoadPCDataToDeviceEvent?.Invoke(this, new EventArgs());
                        }

                        // Becomes the single pending frame, which the next pass writes.
                        InfoWriteBuffer.Enqueue(packetToSend);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the loop after a timeout notification and Disconnect;
                    // this includes a write exceeding the 150 ms WriteTimeout.
                    TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type = CommunicationType.SerialPort, IsOnline = IsOnline });
                    Disconnect();
                    App.logger.Error("串口发送线程异常退出" + ex.Message + " " + ex.StackTrace);
                    break;
                }
            }
        }
        private void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the SerialPort event thread and reads only the bytes already buffered, so a
            // reply may arrive over several calls and is reassembled in receiveBuffer.
            byte[] receivedData = new byte[serialPort.BytesToRead];
            serialPort.Read(receivedData, 0, receivedData.Length);
            ProcessPacket(receivedData);
        }

        public void StopParsing()
        {
            infoW = 0;
            IsOnline = false;
            // Ends the send loop and any running parse loop at their next check.
            shouldStopSending = true;
            // Logs the unanswered frame as hex before the queues are cleared.
            if (!InfoWriteBuffer.IsEmpty)
            {
                InfoWriteBuffer.TryPeek(out byte[] packet);
                string HexString = BitConverter.ToString(packet).Replace("-", " ");
                App.logger.Error("SerialLastBuffer == " + HexString);
            }
            // Clearing all buffers drops queued commands and partial replies, so nothing from
            // before a reconnect is sent again.
            InfoWriteBuffer.Clear();
            sendBuffer.Clear();
            receiveBuffer.Clear();
        }
        /// <summary>
        /// Matches incoming bytes against the one pending frame in InfoWriteBuffer. It first works
        /// out the reply key to look for, then either consumes a raw two-byte acknowledgement or
        /// cuts a complete F5 C0 frame out of receiveBuffer. It checks that the frame contains the
        /// key and that its checksum holds, and only then dequeues the pending frame and sets
        /// responseEvent. Incomplete frames stay buffered for the next call, and bytes that match
        /// nothing are logged and discarded.
        /// </summary>
        private void ProcessPacket(byte[] packet)
        {
            receiveBuffer.AddRange(packet);
            // Fewer than two bytes can hold neither a header nor a two-byte acknowledgement, so
            // the method waits for more.
            if (receiveBuffer.Count < 2)
            {
                return;
            }
            while (!shouldStopSending)
            {
                // With nothing pending, no reply is expected, so all received bytes are discarded.
                if (InfoWriteBuffer.IsEmpty)
                {
                    receiveBuffer.Clear();//无效数据
                    break;
                }
                InfoWriteBuffer.TryPeek(out byte[] CurrentPacket);
                byte[] currentArray;
                // The key depends on the pending frame. Bytes 4–6 equal to 0x1E, 0x30, 0x11 expect
                // the raw pair 238, 204, and the handshake (0x1E, 0x0F, 0x54) expects 176 followed
                // by data bytes 6 and 7. Other frames with byte 3 = 0xB7 expect 238, 187, and
                // remaining module 0x1E register 0x10 frames expect 176 with data bytes 6 and 7.
                // Anything else expects its own bytes 3–5 echoed back.
                if (CurrentPacket[4] == 0x1E && CurrentPacket[5] == 0x30 && CurrentPacket[6] == 0x11)
                {
                    currentArray = new byte[] { 238, 204 };
                }
                else if (CurrentPacket[4] == 0x1E && CurrentPacket[5] == 0x0F && CurrentPacket[6] == 0x54)
                {
                    currentArray = new byte[] { 176, CurrentPacket[6],CurrentPacket[7] };
                }
                else if (CurrentPacket[3] == 183)
                {
                    currentArray = new byte[] { 238, 187 };
                }
                else if (CurrentPacket[4] == 0x1E && CurrentPacket[5] == 0x10)
                {
                    currentArray = new byte[] { 176, CurrentPacket[6], CurrentPacket[7] };
                }
                else
                {
                    // For example, a pending frame F5 C0 08 B0 05 02 … expects the sequence B0 05
                    // 02 inside the reply frame.
                    currentArray = CurrentPacket.Skip(3).Take(3).ToArray();
                }
                int currentPacketIndexOf = receiveBuffer.IndexOfSequence(currentArray);
                int startByteIndexOf = receiveBuffer.IndexOfSequence(StartByte);
                // If neither the key nor a header is present, the bytes cannot belong to this
                // reply, and the final else discards them.
                if (currentPacketIndexOf != -1 || startByteIndexOf != -1)
                {
                    // A two-byte acknowledgement is matched anywhere in the buffer, ahead of any
                    // framed data; this is the only path that marks the link online.
                    if (currentArray.Length == 2 && -1 != currentPacketIndexOf)
                    {
                        //电源设备应答帧，目前没3字节指令
                        if (!IsOnline)
                        {
                            IsOnline = true;
                        }
                        // Dequeuing the pending frame and then setting the event lets
                        // SendDataFrames move on. Only the two acknowledgement bytes are removed,
                        // so any other buffered bytes are parsed on the next pass.
                        InfoWriteBuffer.TryDequeue(out byte[] outPacket);
                        responseEvent.Set();
                        receiveBuffer.RemoveRange(currentPacketIndexOf, 2);
                        continue;
                    }
                    else if (-1 != startByteIndexOf && receiveBuffer.Count >= startByteIndexOf + 2)
                    {
                        // Only the header has arrived, and the length byte is still missing.
                        if (receiveBuffer.Count == startByteIndexOf + 2)
                        {
                            break; //0xf5,0xc0
                        }
                        // The length byte counts the bytes after it, so a frame is length + 3
                        // bytes; for example, length 8 gives an 11-byte frame.
                        byte length = receiveBuffer[startByteIndexOf + 2];//起始，起始，长度
                        int totalPacketLength = length + 3;//起始，起始，长度
                        // The frame is incomplete, so it stays buffered until more bytes arrive.
                        if (receiveBuffer.Count < startByteIndexOf + totalPacketLength)
                        {
                            break;
                        }
                        // The frame is removed from the buffer even if it later fails the key or
                        // checksum test, so a bad frame is dropped rather than parsed again.
                        var packetData = receiveBuffer.Skip(startByteIndexOf).Take(totalPacketLength).ToList();
                        receiveBuffer.RemoveRange(startByteIndexOf, totalPacketLength);
                        // A complete frame without the expected key is discarded, and the pending
                        // frame stays queued.
                        currentPacketIndexOf = packetData.IndexOfSequence(currentArray);
                        if (-1 == currentPacketIndexOf)//单片机响应帧中前3个与上位机发送帧相同
                        {
                            //无效或者预料之外包
                            continue;
                        }
                        // Uses the same checksum as BuildPacket: the sum of bytes from index 3 up
                        // to the byte before the last, plus 0xF5, kept to the low 8 bits. For
                        // example, 0xB0 + 0x1E + 0x10 = 222, plus 245 gives 467, whose low byte is
                        // 211 (0xD3).
                        byte checkSum = (byte)(packetData.Skip(3).Take(packetData.Count - 4).Sum(b => b) + 0xF5);
                        if (checkSum == packetData[totalPacketLength - 1])// 最后一位是校验码
                        {
                            //短回应包
                            if (packetData[4] == 0x54 && CurrentPacket[4] == 0x1E && CurrentPacket[5] == 0x0F && CurrentPacket[6] == 0x54)
                            {
                                //开始下载制程数据的回应
                                List<byte> gbkList = packetData.Skip(6).Take(packetData.Count - 4).ToList();
                                // This is the sent handshake frame from index 8 on, so entry k is
                                // handshake value k + 2. Entries 0–23 are the random values, 24–31
                                // their check values, 32–39 the model, and 40 onward the string
                                // bytes.
                                byte[] downLoadPcDataACK = CurrentPacket.Skip(8).ToArray();      //下位机下下来的数据
                                // reads holds the model as bytes. It and the three 8-byte arrays
                                // built below must each appear as a contiguous run in gbkList,
                                // which is the reply from index 6 onward.
                                byte[] reads = GlobalParameter.Instance.MachineModel.Select(c => (byte)(c)).ToArray();
                                byte[] resultsMCUtmp = new byte[8];
                                byte[] checkPCtmp = new byte[8];
                                byte[] readTmpS = new byte[8];
                                for (int i = 0; i < 8; i++)
                                {
                                    // For each i, value i+16 selects the operation applied to
                                    // operands i and i+8, and the eight ranges cover every byte
                                    // value. For example, type 40 XORs 0x12 and 0x34 to give 0x26,
                                    // and type 70 multiplies 20 by 20 to give 400, kept as 144.
                                    byte type = downLoadPcDataACK[i + 16];
                                    byte result = 0;
                                    //0-31是和运算
                                    //32-63是异或运算
                                    //64-95是乘积运算
                                    //96-127是取反运算
                                    //128-159是或运算
                                    //160-191是并运算
                                    //192-223是向右移位运算
                                    //224-255是向左移位运算
                                    if (type >= 0 && type <= 31)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] + downLoadPcDataACK[i + 8]);
                                    }
                                    else if (type >= 32 && type <= 63)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] ^ downLoadPcDataACK[i + 8]);
                                    }
                                    else if (type >= 64 && type <= 95)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] * downLoadPcDataACK[i + 8]);
                                    }
                                    else if (type >= 96 && type <= 127)
                                    {
                                        // Negation and the two shifts use only the first operand.
                                        result = (byte)(~downLoadPcDataACK[i]);
                                    }
                                    else if (type >= 128 && type <= 159)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] | downLoadPcDataACK[i + 8]);
                                    }
                                    else if (type >= 160 && type <= 191)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] & downLoadPcDataACK[i + 8]);
                                    }
                                    else if (type >= 192 && type <= 223)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] >> 1);
                                    }
                                    else if (type >= 224 && type <= 255)
                                    {
                                        result = (byte)(downLoadPcDataACK[i] << 1);
                                    }
                                    resultsMCUtmp[i] = result;
                                    // Built from the reply itself as the sum of reply bytes i, i+8
                                    // and i+16 modulo 256, so gbkList needs at least 24 bytes.
                                    checkPCtmp[i] = (byte)((gbkList[i] + gbkList[i + 8] + gbkList[i + 16]) % 256);
                                    // Takes the first eight string bytes of the sent handshake,
                                    // which are expected back in the reply.
                                    readTmpS[i] = downLoadPcDataACK[i + 40];
                                }
                                // All four runs must be found somewhere in the reply. On any miss
                                // the pending frame stays queued, so SendDataFrames times out and
                                // resends it.
                                if (-1 != gbkList.IndexOfSequence(resultsMCUtmp) && -1 != gbkList.IndexOfSequence(checkPCtmp) && -1 != gbkList.IndexOfSequence(readTmpS) && -1 != gbkList.IndexOfSequence(reads))
                                {
                                    //下载成功
                                    if (!IsOnline)
                                    {
                                        // The dequeue and Set below happen about 100 ms later.
                                        // The wait holds this DataReceived handler, so no other
                                        // bytes are parsed meanwhile.
                                        Thread.Sleep(100);//解决串口接口首包固定是长包，导致对应错误串口连接状态不正常
                                    }
                                    // Acknowledges the handshake without raising
                                    // DataHandleEventHandler.
                                    InfoWriteBuffer.TryDequeue(out byte[] outPacket1);
                                    responseEvent.Set();
                                }
                                else
                                {
                                    //下载后,读取的数据缺失
                                    App.logger.Error("串口序列号校验出错");
                                }
                            }
                            else if (packetData[4] == 0x54)
                            {
                                // A reply with 0x54 at index 4 is discarded while something other
                                // than the handshake is pending, and the pending frame is left
                                // waiting.
                                continue;
                            }
                            else
                            {
                                //一般响应帧
                                InfoWriteBuffer.TryDequeue(out byte[] outPacket1);
                                // For an ordinary reply, the sender is released first. Subscribers
                                // then get the frame without its header, length byte and checksum,
                                // that is, from byte 3 up to the byte before the last.
                                responseEvent.Set();
                                byte[] dataPacket = packetData.Skip(3).Take(packetData.Count - 4).ToArray();
                                DataHandleEventHandler?.Invoke(this, new DataHandleEventArgs() { Packet = dataPacket });
                            }
                        }
                        else
                        {
                            // The pending frame stays queued, so a corrupted reply leads to a
                            // timeout and a resend.
                            App.logger.Error($"Checksum mismatch Module == {packetData[4]} RegisterAddress == {packetData[5]}");
                            continue;
                        }
                    }
                    else if (-1 == startByteIndexOf && currentPacketIndexOf != -1)
                    {
                        // There is no header in the buffer but a three-byte key is present, so the
                        // bytes are unframed and cannot be parsed; they are logged and dropped.
                        if (0 != receiveBuffer.Count)
                        {
                            string HexString = BitConverter.ToString(receiveBuffer.ToArray()).Replace("-", " ");
                            App.logger.Error($"无效数据 receiveBuffer == {HexString}");
                        }//执行到这里说明有一个指令执行异常：发送出去的关键字和应答帧返回的对不上
                        receiveBuffer.Clear();//无效数据
                        break;
                    }
                }
                else
                {
                    if (0 != receiveBuffer.Count)
                    {
                        string HexString = BitConverter.ToString(receiveBuffer.ToArray()).Replace("-", " ");
                        App.logger.Error("串口 无效数据 == " + HexString);
                    }
                    receiveBuffer.Clear();//无效数据
                    break;
                }
            }
        }
        /// <summary>
        /// Opens the port at 115200 baud, 8 data bits, no parity and one stop bit. It queues the
        /// connect sequence and only then starts the send loop.
        /// </summary>
        public void Connect()
        {
            try
            {
                // With an empty name, no new port is created and the field keeps its previous
                // value; if that value is null, the dereference throws and the catch below reports
                // it.
                if (!string.IsNullOrEmpty(portName))
                {
                    serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                }
                serialPort.DataReceived += SerialPortDataReceived;
                // Writes that block longer than 150 ms throw, which ends SendDataFrames through
                // its catch.
                serialPort.WriteTimeout = 150;
                serialPort.Open();
                // Cleared before frames are queued, so a reconnection can parse and send again
                // after StopParsing set it.
                shouldStopSending = false;
                TryToConnect();
            }
            catch (Exception ex)
            {
                // On failure no send task is started, and the event carries no online state.
                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type = CommunicationType.SerialPort });
                App.logger.Error(ex,"串口打开失败!");
                return;
            }

            // Started only after a successful open; it runs until the stop flag is set or the loop
            // breaks.
            SendTask = Task.Run(SendDataFrames);
        }
        private void TryToConnect()
        {
            // Queues the handshake, a device status write with value 0x11, and a read with 0x00,
            // 0x00; they are sent one at a time, each waiting for its reply.
            SendHeartPacket();
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceStatus, new ushort[] { 0x11 }, ReadWriteEnums.WriteCtl);//测试使能
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, new ushort[] { 0x00, 0x00 }, ReadWriteEnums.ReadCtl);
        }
        public void Disconnect()
        {
            #region 改
            // Closing first stops further reads. StopParsing then ends both loops and empties the
            // queues, and StopTimer stops new polls. The send thread also calls this method on
            // timeout or error.
            serialPort.Close();
            StopParsing();
            StopTimer();
            #endregion
        }

        /// <summary>
        /// A null ReadWriteCommand drops the request with no error. The module, registerAddress and
        /// ReadWriteCommand arguments are unboxed as byte, so they must be boxed bytes or
        /// byte-backed enums; anything else throws InvalidCastException.
        /// </summary>
        public void SendCommand(object module, object registerAddress, ushort[] data = null, object ReadWriteCommand = null)
        {
            if (ReadWriteCommand == null)
            {
                return;
            }
            // Only the frame is queued here; writing happens on the send thread, so callers never
            // block on the port.
            byte[] packet = BuildPacket((byte)module, (byte)registerAddress, data, (byte)ReadWriteCommand);

            // 将数据包添加到发送缓冲区队列
            sendBuffer.Enqueue(packet);
        }

        /// <summary>
        /// Lays out a frame as F5 C0, length, command, module, register, data and checksum. The
        /// length byte counts everything after it, which is 4 plus the payload bytes.
        /// </summary>
        private byte[] BuildPacket(byte module, byte registerAddress, ushort[] data, byte ReadWriteCommand = 0xB7)
        {
            byte[] packet;

            // With no data, the frame is 7 bytes with length 4.
            if (data == null)
            {
                packet = new byte[7];
                packet[2] = 4;
            }
            else if (data.Length >= 20 || (module == 0x1E && registerAddress == 0x10) || (module == 0x1E && registerAddress == 0x05) ||
            (module == 0x1E && registerAddress == 0x0F) || (module == 0x1E && registerAddress == 0x01) || (module == 0x1E && registerAddress == 0x21))
            {
                // Byte mode applies to 20 or more values or to the listed module 0x1E registers:
                // each value contributes only its low byte, so three values give a 10-byte frame
                // with length 7.
                packet = new byte[7 + data.Length];
                packet[2] = (byte)(4 + data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    packet[6 + i] = (byte)data[i];
                }
            }
            else
            {
                // Otherwise each value takes two bytes, low byte first; for example, { 0x30, 0x00
                // } becomes 30 00 00 00, an 11-byte frame with length 8.
                packet = new byte[7 + 2 * data.Length];
                packet[2] = (byte)(4 + 2 * data.Length);

                for (int i = 0; i < data.Length; i++)
                {
                    packet[6 + 2 * i] = (byte)data[i];
                    packet[7 + 2 * i] = (byte)(data[i] >> 8);
                }
            }

            packet[0] = 0xF5;
            packet[1] = 0xC0;
            packet[3] = ReadWriteCommand;
            packet[4] = module;
            packet[5] = registerAddress;
            // Sums the bytes from index 3 up to the byte before the checksum slot, adds 0xF5 and
            // keeps the low byte; ProcessPacket checks replies the same way.
            byte checksum = (byte)(packet.Skip(3).Take(packet.Length - 4).Sum(b => b) + 0xF5);
            packet[packet.Length - 1] = (byte)(checksum & 0xff);
            return packet;
        }

        /// <summary>
        /// Performs the same teardown as Disconnect: it closes the port, stops parsing and sending,
        /// and disarms the timers.
        /// </summary>
        public void Close()
        {
            serialPort.Close();
            StopParsing();
            StopTimer();
        }
    }
}
