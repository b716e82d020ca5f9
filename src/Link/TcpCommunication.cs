/*
 * Runs a request/reply link to a device over a TouchSocket TCP client. Callers and two timers turn
 * commands into checksummed frames through SendCommand and BuildPacket and queue them in
 * sendBuffer. A background loop in SendDataFrames drops superseded duplicates, moves one frame at
 * a time into InfoWriteBuffer, sends it and waits on responseEvent, trying up to three times. The
 * receive callback feeds ProcessPacket, which matches incoming bytes against the frame still
 * pending in InfoWriteBuffer, dequeues it and sets the event once the reply is recognized, and
 * passes reply payloads to DataHandleEventHandler. Connect must run first; Disconnect, through
 * StopParsing, ends both loops, clears every buffer and stops the timers.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Annotations;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace BlankApp.Link
{
    /// <summary>
    /// ICommunication over TCP. Outgoing traffic is stop-and-wait: a frame leaves only after the
    /// previous one has been answered or has given up.
    /// </summary>
    public class TcpCommunication : ICommunication
    {
        /// <summary>
        /// Configured in Connect and closed in Disconnect; its Received event is the only path into
        /// ProcessPacket.
        /// </summary>
        public TouchSocket.Sockets.TcpClient clientSocket;
        /// <summary>
        /// Created stopped in the constructor; StartTimer makes it poll every 50 ms.
        /// </summary>
        private System.Threading.Timer LevelTimer;
        /// <summary>
        /// Created stopped; StartTimer fires it first after 60 s, then every 60 s.
        /// </summary>
        private System.Threading.Timer HeartTimer;
        /// <summary>
        /// The two-byte start marker that opens every frame; ProcessPacket searches for it to find
        /// frame boundaries.
        /// </summary>
        private byte[] StartByte = new byte[] { 0xF5, 0xC0 };
        private const byte StartFlag = 0xF5;
        private const byte Identity = 0xC0;
        /// <summary>
        /// Bytes received but not yet parsed. Chunks are appended in ProcessPacket and removed as
        /// frames or acks are consumed; a partial frame stays here until more bytes arrive.
        /// </summary>
        private System.Collections.Generic.List<byte> receiveBuffer = new System.Collections.Generic.List<byte>();
        private System.Threading.Tasks.Task SendTask;
        /// <summary>
        /// Frames waiting to go out. SendCommand enqueues them from any thread, and the sender loop
        /// drains them.
        /// </summary>
        private ConcurrentQueue<byte[]> sendBuffer;

        /// <summary>
        /// Only the sender loop enqueues here, and only while it is empty, so it holds at most one
        /// frame. ProcessPacket peeks at it to know which reply to expect and dequeues it once
        /// answered.
        /// </summary>
        private ConcurrentQueue<byte[]> InfoWriteBuffer;//发送的每条信息都要确认回复才会发送下一条，待发送的数据先进队列
        /// <summary>
        /// Set by StopParsing; ends both the sender loop and the parse loop after their current
        /// pass. Connect clears it before starting the sender.
        /// </summary>
        private volatile bool shouldStopSending;
        /// <summary>
        /// Number of consecutive sends of the pending frame that got no reply within 1500 ms; reset
        /// to 0 on any reply.
        /// </summary>
        private volatile int infoW;
        /// <summary>
        /// Set by ProcessPacket when the pending frame is answered and awaited by the sender loop.
        /// It is static, so every instance shares it.
        /// </summary>
        private static ManualResetEvent responseEvent = new ManualResetEvent(false);
        public CommunicationType Type
        {
            get { return CommunicationType.Tcp; }
        }
        /// <summary>
        /// Becomes true when a two-byte acknowledgement is matched in ProcessPacket and false in
        /// StopParsing; the timers and the sender's timeout rule read it.
        /// </summary>
        public bool IsOnline {get;set;}

        public TcpCommunication()
        {
            clientSocket = new TouchSocket.Sockets.TcpClient();
            InfoWriteBuffer = new ConcurrentQueue<byte[]>();
            sendBuffer = new ConcurrentQueue<byte[]>();
            LevelTimer = new System.Threading.Timer(LevelTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            HeartTimer = new Timer(HeartTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }
        /// <summary>
        /// Runs on a thread-pool thread. Skipped during the load modes or while offline, so
        /// heartbeats only go to a connected device.
        /// </summary>
        private void HeartTimerCallback(object state)
        {
            if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadHideMode || !IsOnline)
                return;
            SendHeartPacket();
        }
        /// <summary>
        /// Builds a 50-value payload: bytes 0 and 1 are 0x54, 0x00; Level[2..25] are three random
        /// groups of eight; Level[26..33] hold the byte-wise sums of those groups; the machine
        /// model characters start at Level[34], with random filler up to Level[41]; the gb2312
        /// bytes of a fixed string start at Level[42]. ProcessPacket later checks the device's
        /// reply against values derived from these same positions.
        /// </summary>
        private void SendHeartPacket()
        {

            ushort[] Level = new ushort[50];
            Level[0] = 0x54;
            Level[1] = 0x00;
            ushort[] s =  GlobalParameter.Instance.MachineModel.Select(c => (ushort)c).ToArray();
            // Fills Level[2] to Level[25] with random values 0 to 254.
            for (int i = 1; i <= 24; i++)
            {
                Level[i + 1] = (ushort)System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 255);
            }
            // Copies the model characters into Level[34] onward; the next loop pads up to index 41
            // only when the model is shorter than 8 characters.
            for (int i = 33; i < 33 + s.Length; i++)
            {
                Level[i + 1] = s[i - 33];
            }
            for (int i = 33 + s.Length; i < 41; i++)
            {
                Level[i + 1] = (ushort)System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 255);
            }
            // Example: if Level[2], Level[10] and Level[18] are 200, 100 and 10, Level[26] = 310 %
            // 256 = 54.
            for (int i = 1; i < 9; i++)
            {
                Level[i + 25] = (byte)((Level[i + 1] + Level[i + 9] + Level[i + 17]) % 256);
            }
            string d = "样例企业";
            byte[] byteArray = System.Text.Encoding.GetEncoding("gb2312").GetBytes(d);
            for (int i = 0; i < byteArray.Length; i++)
            {
                Level[i + 42] = byteArray[i];
            }
            // Fifty values is at least 0x14, so BuildPacket packs one byte per value and the frame
            // is 57 bytes long.
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, Level, ReadWriteEnums.WriteCtl);
        }
        /// <summary>
        /// Polls the device every 50 ms with a read request, unless a load is in progress or the
        /// link is offline.
        /// </summary>
        private void LevelTimerCallback(object state)
        {
            if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadHideMode || GlobalParameter.Instance.IsLoadPC 
                || GlobalParameter.Instance.IsLoadHidePC || !IsOnline)
                return;
            ushort[] Level = new ushort[2];
            Level[0] = 0x30;
            Level[1] = 0x00;
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, Level,
                    ReadWriteEnums.ReadCtl);
        }
        /// <summary>
        /// Change(0, 50) starts the poll at once; the heartbeat waits a full minute first, because
        /// TryToConnect has already sent one.
        /// </summary>
        public void StartTimer()
        {
            if (this.LevelTimer != null)
            {
                this.LevelTimer.Change(0, 50);
            }

            if (this.HeartTimer != null)
            {
                this.HeartTimer.Change(60000, 60000);
            }
        }
        /// <summary>
        /// Timeout.Infinite for both due time and period disables a timer without disposing it, so
        /// StartTimer can resume it later.
        /// </summary>
        public void StopTimer()
        {
            if (this.LevelTimer != null)
            {
                this.LevelTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            if (this.HeartTimer != null)
            {
                this.HeartTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }
        /// <summary>
        /// Sender loop, run by the task started in Connect. While a frame is pending it resends it
        /// until answered or until three waits fail; otherwise it takes the next frame from
        /// sendBuffer, collapses duplicates and makes it pending. The frame is peeked, not
        /// dequeued, so only ProcessPacket removes it, once its reply is matched.
        /// </summary>
        private void SendDataFrames()
        {
            while (!shouldStopSending)
            {
                try
                {
                    if (!InfoWriteBuffer.IsEmpty)
                    {
                        if (InfoWriteBuffer.TryPeek(out byte[] item))
                        {
                            // A reply that came in just after the last wait timed out has set the
                            // event already; cleared so it does not count for this send.
                            responseEvent.Reset();
                            clientSocket.Send(item);
                            // ProcessPacket sets the event on a matched reply; a true result means
                            // the pending frame has already been dequeued, so the next pass moves
                            // on.
                            if (responseEvent.WaitOne(1500))
                            {
                                infoW = 0;
                                responseEvent.Reset();
                                continue;
                            }
                            // Offline case: the third unanswered try ends here with infoW at 2,
                            // before the log line; when online, the third try takes infoW to 3
                            // below. Either way the link is torn down after three unanswered
                            // sends.
                            if (!IsOnline && infoW >= 2)
                            {
                                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type=CommunicationType.Tcp, IsOnline = IsOnline});
                                Disconnect();
                                break;
                            }
                            infoW++;
                            string str = BitConverter.ToString(item).Replace("-", " ");
                            App.logger.Error($"TCP 第{infoW}次发送数据  {str}");
                            if (infoW >= 3)
                            {
                                App.logger.Error("TCP无数据回复");
                                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type = CommunicationType.Tcp, IsOnline = IsOnline });
                                Disconnect();
                                break;
                            }
                        }
                    }

                    else
                    {
                        // Collapses superseded frames. Every queued frame that matches the first
                        // one's command, module and register under the rules below replaces it, so
                        // only the last matching frame is sent. Example: three queued writes with
                        // command 0xB7, module 0x05, register 0x02 leave only the third. Frames
                        // that do not match go back to sendBuffer in their original order, behind
                        // anything queued meanwhile.
                        if (sendBuffer.TryDequeue(out byte[] packet))
                        {
                            ConcurrentQueue<byte[]> others = new ConcurrentQueue<byte[]>();
                            byte[] packetToSend = packet;
                            while (sendBuffer.TryDequeue(out byte[] second))
                            {
                                // Writes (0xB7) to the same module and register are collapsed only
                                // when the module number is below 0x1A.
                                if (packet.Length >= 8 && packet[3] == 0xB7 && second[3] == 0xB7 && packet[4] == second[4] && packet[5] == second[5] && packet[4] < 0x1A)
                                {
                                    packetToSend = second;
                                }
                                else if (packet.Length >= 8 && packet[3] == 0xB0 && second[3] == 0xB0 && packet[4] == second[4] && packet[5] == second[5] && packet[6] == second[6] && packet[4] == 0x1E && packet[5] == 0x10 && packet[6] == 0x30)
                                {
                                    packetToSend = second;
                                }
                                else if (packet.Length >= 8 && packet[3] == 0xB0 && second[3] == 0xB0 && packet[4] == second[4] && packet[5] == second[5] && packet[4] == 0x1E && packet[5] == 0x00)
                                {
                                    packetToSend = second;
                                }
                                else if (packet.Length >= 8 && packet[3] == 0xB0 && second[3] == 0xB0 && packet[4] == second[4] && packet[5] == second[5] && packet[4] == 0x1E && packet[5] == 0x20)
                                {
                                    packetToSend = second;
                                }
                                else
                                {
                                    others.Enqueue(second);
                                }
                            }
                            while (others.TryDequeue(out byte[] other))
                            {
                                sendBuffer.Enqueue(other);
                            }
                            // Writes to module 0x1E, register 0x0F report download progress
                            // through their first payload byte; 0x54 is excluded because that
                            // value marks a heartbeat.
                            if (packetToSend.Length >= 8 && packetToSend[3] == 0xB7 && packetToSend[4] == 0x1E && packetToSend[5] == 0x0F && packetToSend[6] != 0x54)
                            {
                                GlobalParameter.Instance.PcDownLoadProgres = packetToSend[6];
                            }
                            // A progress byte of 0x18 followed by 0x00 is taken as the end of the
                            // download and raises FinishDownLoadPCDataToDeviceEvent.
                            if (packetToSend.Length >= 8 && packetToSend[3] == 0xB7 && packetToSend[4] == 0x1E && packetToSend[5] == 0x0F && packetToSend[6] == 0x18 && packetToSend[7] == 0x00)
                            {
                                FinishDownLoadPCDataToDeviceEvent?.Invoke(this, new EventArgs());
                            }
                            // Handing the frame to InfoWriteBuffer makes it pending; the next pass
                            // sends it.
                            InfoWriteBuffer.Enqueue(packetToSend);
                        }
                    }
                }
                catch (SocketException ex)
                {
                    App.logger.Error("TCP 发送数据出错" + ex.Message + "  " + ex.StackTrace);
                }
            }
           
        }
        /// <summary>
        /// Tears down link state. Clearing the flag first stops both loops; the pending frame and
        /// any unparsed bytes are logged before being discarded, so the last exchange shows up in
        /// the log. Runs on the UI thread when called through Disconnect.
        /// </summary>
        public void StopParsing()
        {
            infoW = 0;
            IsOnline = false;
            shouldStopSending = true;
            if (!InfoWriteBuffer.IsEmpty)
            {
                InfoWriteBuffer.TryPeek(out byte[] peekedItem);
                string pendingHex = BitConverter.ToString(peekedItem).Replace("-", " ");
                App.logger.Error("TCP PCSendMessage == " + pendingHex);
            }
            if (receiveBuffer.Count != 0)
            {
                string receivedHex = BitConverter.ToString(receiveBuffer.ToArray()).Replace("-", " ");
                App.logger.Error("TCP PCReceivedMessage == " + receivedHex);
            }



            receiveBuffer.Clear();
            InfoWriteBuffer.Clear();
            sendBuffer.Clear();
            StopTimer();
        }
        /// <summary>
        /// Parses received bytes against the one pending frame. A short reply header is chosen from
        /// that frame: two-byte acks (EE CC or EE BB) are matched anywhere in the buffer, while
        /// three-byte headers must sit inside a complete, checksummed frame that starts with F5 C0.
        /// The loop repeats until the buffer is used up, more bytes are needed, or stopping is
        /// requested.
        /// </summary>
        private void ProcessPacket(byte[] packet)
        {
            receiveBuffer.AddRange(packet);
            // A single byte cannot hold a marker or an ack, so parsing waits for the next chunk.
            if (receiveBuffer.Count < 2)
                return;
            do
            {
                byte[] responseHeader;
                byte[] peekedItem;
                // With no request pending, received bytes cannot be matched to anything and are
                // discarded.
                if (InfoWriteBuffer.IsEmpty)
                {
                    receiveBuffer.Clear();
                    break;
                }
                else
                {
                    InfoWriteBuffer.TryPeek(out peekedItem);
                    // Order matters here. The heartbeat test (module 0x1E, register 0x0F, first
                    // payload 0x54) runs before the 0xB7 test, so a heartbeat expects a B0 54 00
                    // frame rather than the EE BB ack given to other writes.
                    if (peekedItem[4] == 0x1E && peekedItem[5] == 0x30 && peekedItem[6] == 0x11)
                    {
                        responseHeader = new byte[2] { 0xEE, 0xCC };
                    }
                    else if (peekedItem[4] == 0x1E && peekedItem[5] == 0x0F && peekedItem[6] == 0x54)
                    {
                        responseHeader = new byte[3] { 0xB0, peekedItem[6], peekedItem[7] };
                    }
                    else if (peekedItem[3] == 0xB7)
                    {
                        responseHeader = new byte[2] { 0xEE, 0xBB };
                    }
                    else if (peekedItem[4] == 0x1E && peekedItem[5] == 0x10)
                    {
                        responseHeader = new byte[3] { 0xB0, peekedItem[6], peekedItem[7] };
                    }
                    else
                    {
                        // Default: the reply echoes bytes 3 to 5 of the request (command, module,
                        // register).
                        responseHeader = peekedItem.Skip(3).Take(3).ToArray();
                    }
                }
                
                int responseIndex = receiveBuffer.IndexOfSequence(responseHeader);
                int startIndex = receiveBuffer.IndexOfSequence(StartByte);
                if (responseIndex == -1 && startIndex == -1)
                {
                    if (receiveBuffer.Count != 0)
                    {
                        string str = BitConverter.ToString(receiveBuffer.ToArray()).Replace("-", " ");
                        App.logger.Error("TCP 无效数据 == " + str);
                    }
                    receiveBuffer.Clear();
                    break;
                }
                // Two-byte ack found: the request is answered, the link counts as online, and only
                // those two bytes are removed, so any other bytes are parsed on the next pass.
                if (responseHeader.Length == 2 && -1 != responseIndex)
                {
                    if (!IsOnline)
                    {
                        IsOnline = true;
                    }
                    InfoWriteBuffer.TryDequeue(out byte[] item);
                    responseEvent.Set();
                    receiveBuffer.RemoveRange(responseIndex, 2);
                }
                else
                {
                    if (-1 != startIndex && receiveBuffer.Count > startIndex + 2)
                    {
                        if (receiveBuffer.Count == 2)
                            break;
                        // Byte 2 counts the bytes after it, so the full length is that value plus
                        // 3. Example: a request without data has a length byte of 4 and is 7 bytes
                        // long; anything under 7 cannot hold command, module, register and
                        // checksum.
                        int frameLength = receiveBuffer[startIndex + 2] + 3;
                        if (frameLength < 7)
                        {
                            // Drops only the bogus start marker and searches again, so a real
                            // frame later in the buffer is still found.
                            receiveBuffer.RemoveRange(startIndex, 2);
                            continue;
                        }
                        // The frame is cut out of receiveBuffer before it is checked, so a frame
                        // that fails the checks below is dropped, not parsed again.
                        if (receiveBuffer.Count - startIndex >= frameLength)
                        {
                            List<byte> list = receiveBuffer.Skip(startIndex).Take(frameLength).ToList();
                            receiveBuffer.RemoveRange(startIndex, frameLength);
                            responseIndex = list.IndexOfSequence(responseHeader);
                            if (-1 == responseIndex)
                                continue;
                            // Sums from byte 3 up to the byte before the checksum, adds 0xF5 and
                            // keeps the low byte. Example: F5 C0 04 B0 01 02 gives
                            // 0xB0+0x01+0x02+0xF5 = 0x1A8, so the checksum byte must be 0xA8.
                            byte sum = (byte)(list.Skip(3).Take(list.Count - 4).Sum(b => b) + StartFlag);
                           
                            if (sum == list[frameLength - 1])
                            {
                                // Heartbeat reply. For each of the 8 positions, the selector byte
                                // from the third random group picks, in bands of 0x20, how the
                                // first two groups are combined (add, xor, multiply, not, or, and,
                                // shift). The reply must contain those 8 results, the byte-wise
                                // sums of its own first three 8-byte groups, the first 8
                                // fixed-string bytes of the request, and the model bytes.
                                if (list[4] == 0x54 && list.Count >= 30 && peekedItem[4] == 0x1E && peekedItem[5] == 0x0F && peekedItem[6] == 0x54)
                                {
                                    List<byte> listData = list.Skip(6).Take(list.Count - 4).ToList();
                                    // Skipping 8 bytes makes req[0] the first random value the
                                    // heartbeat put at Level[2].
                                    byte[] req = peekedItem.Skip(8).ToArray();
                                    byte[] modelData = GlobalParameter.Instance.MachineModel.Select(c => (byte)c).ToArray();

                                    byte[] funcAck = new byte[8];
                                    byte[] funcSeqAck = new byte[8];
                                    byte[] funcModelAck = new byte[8];

                                    for (int i = 0; i < 8; i++)
                                    {
                                        byte func = req[i + 16];
                                        byte rets = 0;
                                        if (func >= 00 && func <= 0x1F)
                                        {
                                            rets = (byte)(req[i] + req[i + 8]);
                                        }
                                        else if (func >= 0x20 && func <= 0x3F)
                                        {
                                            rets = (byte)(req[i] ^ req[i + 8]);
                                        }
                                        else if (func >= 0x40 && func <= 0x5F)
                                        {
                                            rets = (byte)(req[i] * req[i + 8]);
                                        }
                                        else if (func >= 0x60 && func <= 0x7F)
                                        {
                                            rets = (byte)~req[i];
                                        }
                                        else if (func >= 0x80 && func <= 0x9F)
                                        {
                                            rets = (byte)(req[i] | req[i + 8]);
                                        }
                                        else if (func >= 0xA0 && func <= 0xBF)
                                        {
                                            rets = (byte)(req[i] & req[i + 8]);
                                        }
                                        else if (func >= 0xC0 && func <= 0xDF)
                                        {
                                            rets = (byte)(req[i] >> 1);
                                        }
                                        else if (func >= 0xE0 && func <= 0xFF)
                                        {
                                            rets = (byte)(req[i] << 1);
                                        }
                                        funcAck[i] = rets;
                                        funcSeqAck[i] = (byte)((listData[i] + listData[i + 8] + listData[i + 16]) % 256);
                                        funcModelAck[i] = req[i + 40];

                                    }
                                    if (-1 != listData.IndexOfSequence(funcAck) && -1 != listData.IndexOfSequence(funcSeqAck)
                                        && -1 != listData.IndexOfSequence(funcModelAck) && -1 != listData.IndexOfSequence(modelData))
                                    {

                                        // Waits on the receiving thread, so no other bytes are
                                        // parsed meanwhile.
                                        if (!IsOnline)
                                        {
                                            Thread.Sleep(100);
                                        }
                                        InfoWriteBuffer.TryDequeue(out byte[] item);
                                        responseEvent.Set();
                                    }
                                    else
                                    {
                                        App.logger.Error("TCP序列号校验出错");
                                    }
                                }
                                else if (list[4] == 0x54)
                                {
                                    
                                }
                                else
                                {
                                    InfoWriteBuffer.TryDequeue(out byte[] item);
                                    responseEvent.Set();
                                    // Handlers get command, module, register and payload; the F5
                                    // C0 marker, the length byte and the checksum are stripped.
                                    byte[] dataPacket = list.Skip(3).Take(list.Count - 4).ToArray();
                                    DataHandleEventHandler?.Invoke(this, new DataHandleEventArgs() { Packet = dataPacket });
                                }

                            }
                            else
                            {
                                App.logger.Error($"Checksum mismatch Module == {list[4]} RegisterAddress == {list[5]}");
                            }
                        }
                        else
                        {
                            // The frame is incomplete, so its bytes stay in the buffer and parsing
                            // resumes when the next chunk arrives.
                            App.logger.Error("数据长度不足");
                            break;
                        }
                    }
                    else
                    {
                        // A start marker without its length byte yet means more data is due;
                        // without a marker the bytes cannot form a frame and are discarded.
                        if (-1 != startIndex)
                            break;
                        if (receiveBuffer.Count != 0)
                        {
                            string str = BitConverter.ToString(receiveBuffer.ToArray()).Replace("-", " ");
                            App.logger.Error("TCP 无效数据 receiveBuffer == " + str);
                        }
                        receiveBuffer.Clear();
                        break;
                    }
                }
            } while (!shouldStopSending);
        }
        /// <summary>
        /// Sets up the client and races ConnectAsync against a 2-second delay. On success it
        /// subscribes to received data, queues the handshake and starts the sender task. On timeout
        /// or a socket error it disconnects and raises TimeOutEventHandler. Being async void, it
        /// returns to the caller before the outcome is known.
        /// </summary>
        public async void Connect()
        {
            CancellationTokenSource connectTimeoutCancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = connectTimeoutCancellationTokenSource.Token;
            clientSocket.Setup(new TouchSocketConfig()//载入配置    
                        .SetRemoteIPHost($"{NLogConfig.ControlerIP}:{NLogConfig.ControlerPort}")
                        .UsePlugin()
                        .ConfigurePlugins(a => a.UseReconnection(-1, true, 1000))
                        .ConfigureContainer(a => {a.AddConsoleLogger(); })
                        );
            // Any drop of the connection, including one seen by the reconnection plugin, raises
            // the timeout event and runs full teardown.
            clientSocket.Disconnected = (client, e) => //客户端断开连接时
            {
                App.logger.Error("服务器断开连接");
                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type=CommunicationType.Tcp, IsOnline = IsOnline });
                Disconnect();
            };
            try
            {
                
                Task connectTask = clientSocket.ConnectAsync(5000);
                Task timeoutTask = Task.Delay(TimeSpan.FromSeconds(2), cancellationToken);

                await Task.WhenAny(connectTask, timeoutTask);

                // A finished task may also be faulted; awaiting it rethrows the error into the
                // catch below.
                if (connectTask.IsCompleted)
                {
                    await connectTask;
                    shouldStopSending = false;
                    // Subscribed before the handshake is queued, so replies to the first frames
                    // are not missed.
                    clientSocket.Received += ReceivedData; 
                    TryToConnect();
                    SendTask = Task.Run(SendDataFrames);
                }
                else
                {
                    connectTimeoutCancellationTokenSource.Cancel();
                    Disconnect();    
                    TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type= CommunicationType.Tcp});
                    App.logger.Error("TCP客户端错误：连接超时", "TCP连接超时!");
                }
            }
            catch (SocketException ex)
            {
                Disconnect();
                TimeOutEventHandler?.Invoke(this, new TimeOutEventArgs() { Type = CommunicationType.Tcp});
                // 10053 and 10061 are the Winsock codes for an aborted and a refused connection;
                // any other code raises the event without a log entry.
                switch (ex.ErrorCode)
                {
                    case 10053:
                        App.logger.Warn($"TCP客户端警告：{ex}", "服务器关闭了TCP连接!");
                        return;
                    case 10061:
                        App.logger.Error($"TCP客户端错误：{ex}", "服务器拒绝TCP客户端连接!");
                        return;
                }
            }
        }
        /// <summary>
        /// Copies only the first Len bytes, since the block's buffer can be larger than the data it
        /// holds.
        /// </summary>
        private void ReceivedData(TouchSocket.Sockets.TcpClient client, ByteBlock byteBlock, IRequestInfo requestInfo)
        {
            byte[] data = new byte[byteBlock.Len];
            //将接受到的数据转变为byte数组
            Buffer.BlockCopy(byteBlock.Buffer, 0, data, 0, byteBlock.Len);
            ProcessPacket(data);
        }
        /// <summary>
        /// Queues the heartbeat first. Because frames go out one at a time, the device must answer
        /// it before the status write and the initial read are sent.
        /// </summary>
        private void TryToConnect()
        {
            SendHeartPacket();
            ushort[] data = new ushort[1];
            data[0] = 0x11;
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceStatus, data, ReadWriteEnums.WriteCtl);

            data = new ushort[2];
            data[0] = 0x00;
            data[1] = 0x00;
            SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, data, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// Runs on the WPF dispatcher, so teardown happens on the UI thread after this method has
        /// returned; callers on the sender or receive threads do not wait for it.
        /// </summary>
        public void Disconnect()
        {
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                StopParsing();
                try
                {
                    if (null != clientSocket)
                        clientSocket.Close();
                }

                catch (Exception ex)
                {
                    App.logger.Error(ex.Message, "关闭套接字失败！ ");
                }
            });
        }

        /// <summary>
        /// A null read/write command is ignored silently; otherwise each object argument is cast to
        /// byte and the frame is queued, not sent directly.
        /// </summary>
        public void SendCommand(object module, object registerAddress, ushort[] data = null, object ReadWriteCommand = null)
        {
            if (ReadWriteCommand == null)
            {
                return;
            }
            byte[] packet = BuildPacket((byte)module, (byte)registerAddress, data, (byte)ReadWriteCommand);
            sendBuffer.Enqueue(packet);
        }
        /// <summary>
        /// Frame layout: F5, C0, length of everything after the length byte, command, module,
        /// register, payload, checksum. The payload uses one byte per value for module 0x1E
        /// registers 1, 5, 15, 16 and 33 or for 20 or more values, keeping only each value's low
        /// byte; otherwise each value takes two bytes, low byte first.
        /// </summary>
        private byte[] BuildPacket(byte module, byte registerAddress, ushort[] data, byte ReadWriteCommand = 0xB7)
        {
            byte[] packet;
            if (null == data)
            {
                packet = new byte[7];
                packet[2] = 4;
            }
            else
            {
                if ((module == 0x1E && registerAddress == 16)
                    || (module == 0x1E && registerAddress == 5) ||
                    (module == 0x1E && registerAddress == 15) ||
                    (module == 0x1E && registerAddress == 1)
                    || data.Length >= 0x14 || (module == 0x1E && registerAddress == 33))
                {
                    packet = new byte[7 + data.Length];
                    packet[2] = (byte)(4 + data.Length);

                    for (int i = 0; i < data.Length; i++)
                    {
                        packet[6 + i] = (byte)data[i];
                      
                    }
                    
                }
                else
                {
                    // Example: data {0x1234} gives payload bytes 34 12, a length byte of 6 and a
                    // 9-byte frame.
                    packet = new byte[7 + 2 * data.Length];
                    packet[2] = (byte)(4 + 2 * data.Length);

                    for (int i = 0; i < data.Length; i++)
                    {
                        packet[6 + 2 * i] = (byte)data[i];
                        packet[7 + 2 * i] = (byte)(data[i] >> 8);
                    }


                }
            }

            packet[0] = StartFlag;
            packet[1] = Identity;
            packet[3] = ReadWriteCommand;
            packet[4] = module;
            packet[5] = registerAddress;
            // Same rule ProcessPacket uses to check replies: sum of bytes from index 3 up to the
            // byte before the checksum, plus 0xF5, keeping the low byte.
            byte checksum = (byte)(packet.Skip(3).Take(packet.Length - 4).Sum(b => b) + StartFlag);
            packet[packet.Length - 1] = (byte)(checksum & 0xFF);
            return packet;
        }

        public event EventHandler<TimeOutEventArgs> TimeOutEventHandler;
        public event EventHandler<DataHandleEventArgs> DataHandleEventHandler;
        public event EventHandler FinishDownLoadPCDataToDeviceEvent;

        /// <summary>
        /// Same as Disconnect, so it also returns before teardown has finished.
        /// </summary>
        public void Close()
        {
            Disconnect();
        }

       
    }
}
