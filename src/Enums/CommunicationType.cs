/*
 * Lists the three link kinds, USB, serial port and TCP, numbered 0 to 2.
 */
namespace BlankApp.Enums;

public enum CommunicationType
{
    Usb = 0x00,
    SerialPort = 0x01,
    Tcp = 0x02
}
