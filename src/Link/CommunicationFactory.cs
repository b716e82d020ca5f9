/*
 * Builds the one shared link object. CreateCommunication picks a USB HID, serial-port or TCP
 * implementation from the enum value and stores it in a static field that later code reads.
 */
using BlankApp.Enums;
using System;
using System.Windows.Automation;
using System.IO.Ports;
using HidSharp;


namespace BlankApp.Link
{
    public class CommunicationFactory
    {
        /// <summary>
        /// Replaced by each successful CreateCommunication call, and null before the first one.
        /// </summary>
        public static ICommunication communication;

        public static void CreateCommunication(CommunicationType type,string portName)
        {
            switch (type)
            {
                case CommunicationType.Usb:
                    communication = new UsbHidCommunication();
                    break;
                case CommunicationType.SerialPort:
                    // portName is used only in the serial-port case; the other two cases ignore
                    // it.
                    communication = new SerialPortCommunication(portName);
                    break;
                case CommunicationType.Tcp:
                    communication = new TcpCommunication();
                    break;
                // An unlisted enum value throws before anything is assigned, so the earlier
                // instance stays in place.
                default:
                    throw new ArgumentException("Invalid communication type.");
            }
        }

    }
}
