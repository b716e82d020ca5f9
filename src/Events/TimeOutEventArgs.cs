/*
 * Event data naming the link type and its online state when raised.
 */
using BlankApp.Enums;
using System;


namespace BlankApp.Events
{
    public class TimeOutEventArgs : EventArgs
    {
        public CommunicationType Type { get; set; }
        public bool IsOnline { get; set; }
    }
}
