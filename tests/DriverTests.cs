/*
 * Each test gets a fresh 48-byte device file from the constructor, with MBC_PORT pointing to it
 * and the driver opened on it; Dispose closes the driver and deletes the file. The tests call the
 * driver's jobs in the order Begin…All, Begin…Group, reads or writes, End…Group, End…All. They
 * then compare the results with the known byte pattern or with the file's contents.
 */
using System;
using System.IO;
using Eclr.Pcos;
using Xunit;

// Summary:
//     Tests of the driver's jobs against a device file made for each test: bytes 0x80 + address,
//     input groups at 0 (8 bytes) and 16 (16 bytes), an output group at 32 (16 bytes)
public class DriverTests : IDisposable
{
    private readonly string m_Path = Path.GetTempFileName();
    private readonly eclrIoDrv_MBC m_Driver = new eclrIoDrv_MBC();

    public DriverTests()
    {
        byte[] bytes = new byte[48];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)(0x80 + i);
        }
        File.WriteAllBytes(m_Path, bytes);
        // Open takes its device path from MBC_PORT, as the missing-file case below shows, so the
        // variable is set before Open.
        Environment.SetEnvironmentVariable("MBC_PORT", m_Path);
        m_Driver.Init(
            new[] { new IOGroup { addr = 0, size = 8 }, new IOGroup { addr = 16, size = 16 } },
            new[] { new IOGroup { addr = 32, size = 16 } });
        m_Driver.Open();
    }

    public void Dispose()
    {
        m_Driver.Close();
        File.Delete(m_Path);
    }

    [Fact]
    public unsafe void ReadJob_ReadsLittleEndianValuesOfTheBegunGroup()
    {
        m_Driver.BeginReadAll();
        m_Driver.BeginReadGroup(1);
        // Offsets are relative to the begun group: group 1 starts at 16, so offset 0 reads 0x80 +
        // 16 = 0x90.
        Assert.Equal(unchecked((sbyte)0x90), m_Driver.ReadSByte(0));
        Assert.Equal(0x91, m_Driver.ReadByte(1));
        // Bytes 0x92 and 0x93 combine little-endian into 0x9392.
        Assert.Equal(unchecked((short)0x9392), m_Driver.ReadInt16(2));
        Assert.Equal(0x9594, m_Driver.ReadUInt16(4));
        Assert.Equal(unchecked((int)0x9B9A9998), m_Driver.ReadInt32(8));
        Assert.Equal(0x9F9E9D9Cu, m_Driver.ReadUInt32(12));
        byte[] buffer = new byte[2];
        fixed (byte* pBuffer = buffer)
        {
            m_Driver.ReadByteBuffer(6, pBuffer, 2);
        }
        Assert.Equal(new byte[] { 0x96, 0x97 }, buffer);
    }

    [Fact]
    public void ReadJob_FailsPastTheGroupAfterEndReadGroupAndWithoutDeviceFile()
    {
        m_Driver.BeginReadAll();
        m_Driver.BeginReadGroup(0);
        // Group 0 holds 8 bytes, so offset 8 lies past its end.
        Assert.Throws<IndexOutOfRangeException>(() => m_Driver.ReadByte(8));
        // An Int32 at offset 6 needs bytes 6 to 9, but only two bytes remain in the group.
        Assert.Throws<ArgumentOutOfRangeException>(() => m_Driver.ReadInt32(6));
        m_Driver.EndReadGroup();
        // With no group begun, a read throws.
        Assert.Throws<NullReferenceException>(() => m_Driver.ReadByte(0));
        Environment.SetEnvironmentVariable("MBC_PORT", m_Path + ".none");
        Assert.Throws<FileNotFoundException>(() => new eclrIoDrv_MBC().Open());
    }

    [Fact]
    public unsafe void WriteJob_StoresLittleEndianValuesAtTheGroupsAddress()
    {
        m_Driver.BeginWriteAll();
        m_Driver.BeginWriteGroup(0);
        m_Driver.WriteSByte(0, -2);
        m_Driver.WriteByte(1, 0xA1);
        m_Driver.WriteInt16(2, -3);
        m_Driver.WriteUInt16(4, 0xA5A4);
        byte[] buffer = { 0xA6, 0xA7 };
        fixed (byte* pBuffer = buffer)
        {
            m_Driver.WriteByteBuffer(6, pBuffer, 2);
        }
        m_Driver.WriteInt32(8, -4);
        m_Driver.WriteUInt32(12, 0xAFAEADAC);
        m_Driver.EndWriteGroup();
        m_Driver.EndWriteAll();
        byte[] device = File.ReadAllBytes(m_Path);
        // In two's complement, -2 becomes 0xFE, -3 becomes FD FF and -4 becomes FC FF FF FF,
        // stored low byte first at the output group's address 32.
        Assert.Equal(
            new byte[] { 0xFE, 0xA1, 0xFD, 0xFF, 0xA4, 0xA5, 0xA6, 0xA7, 0xFC, 0xFF, 0xFF, 0xFF, 0xAC, 0xAD, 0xAE, 0xAF },
            device[32..]);
    }

    [Fact]
    public void Cycle_ChangeWritesOutputsAndReadsInputs()
    {
        // This write has no Begin/EndWriteAll around it; the test expects Change to carry it to
        // the file.
        m_Driver.BeginWriteGroup(0);
        m_Driver.WriteUInt16(0, 0x1234);
        m_Driver.EndWriteGroup();
        // Address 17 is offset 1 of input group 1; this changes it in the file, and the check
        // after Change expects the new value.
        using (FileStream device = new FileStream(m_Path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
        {
            device.Position = 17;
            device.WriteByte(0x55);
        }
        Assert.True(m_Driver.Prolog(null));
        m_Driver.Change(null);
        m_Driver.Epilog(null);
        byte[] bytes = File.ReadAllBytes(m_Path);
        Assert.Equal(new byte[] { 0x34, 0x12 }, bytes[32..34]);
        m_Driver.BeginReadGroup(1);
        Assert.Equal(0x55, m_Driver.ReadByte(1));
    }
}
