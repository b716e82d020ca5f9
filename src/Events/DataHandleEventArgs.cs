/*
 * Event data carrying a received frame's bytes in Packet.
 */
using System;


namespace BlankApp.Events
{
    public class DataHandleEventArgs : EventArgs
    {
        public byte[] Packet { get; set; }
    }
}
