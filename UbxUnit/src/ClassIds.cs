/*
 * UBX message class (high byte) and id (low byte), as the parser reads them from a frame header.
 */
namespace UbxUnit
{
    public enum ClassIds : ushort
    {
        AckNak = 0x05_00,
        AckAck = 0x05_01,
        CfgMsg = 0x06_01,
        CfgCfg = 0x06_09,
        MonVer = 0x0A_04,
        EsfMeas = 0x10_02,
        EsfStatus = 0x10_10,
    }
}
