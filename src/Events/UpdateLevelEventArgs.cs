/*
 * Event data carrying a byte array in its Level property.
 */
using System;


namespace BlankApp.Events
{
    public class UpdateLevelEventArgs : EventArgs
    {
        public byte[] Level { get; set; }
    }
}
