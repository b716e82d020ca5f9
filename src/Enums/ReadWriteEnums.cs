/*
 * Byte codes of the write and read control commands, 0xB7 and 0xB0.
 */
namespace BlankApp.Enums;

public enum ReadWriteEnums : byte
{
    WriteCtl = 0xB7,

    ReadCtl = 0xB0,
}
