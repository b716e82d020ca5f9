/*
 * Contract for a device link of one CommunicationType: connect and close it, send register
 * commands, and raise timeout, received-data and download-finished events.
 */
using BlankApp.Enums;
using BlankApp.Events;

namespace BlankApp.Link;
public interface ICommunication
{
    CommunicationType Type { get; }

    void StartTimer();

    void StopTimer();

    bool IsOnline { get; set; }

    event EventHandler<TimeOutEventArgs> TimeOutEventHandler;

    event EventHandler<DataHandleEventArgs> DataHandleEventHandler;


    event EventHandler FinishDownLoadPCDataToDeviceEvent;
    void Connect();

    void Close();

    void Disconnect();

    /// <summary>
    /// Module, register and command are typed object, so any enum compiles here.
    /// </summary>
    void SendCommand(object module, object registerAddress, ushort[] data, object ReadWriteCommand);
}
