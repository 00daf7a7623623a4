// Does the runtime's part: the PLC runtime that loads the driver does not run here, so this
// program hands the driver its IO configuration, opens it, runs one cycle and closes it.
using System;
using Eclr.Pcos;
namespace Example
{
    public class Program
    {
        // Summary:
        //     Read the input group, write the same values to the output group, run the cycle
        public static unsafe void Main()
        {
            IOGroup[] inputGroups = { new IOGroup { addr = 0, size = 16 } };
            IOGroup[] outputGroups = { new IOGroup { addr = 16, size = 16 } };
            eclrIoDrv_MBC driver = new eclrIoDrv_MBC();
            driver.Init(inputGroups, outputGroups);
            driver.Open();

            byte[] buffer = new byte[2];
            driver.BeginReadAll();
            driver.BeginReadGroup(0);
            sbyte sbyteValue = driver.ReadSByte(0);
            byte byteValue = driver.ReadByte(1);
            short int16Value = driver.ReadInt16(2);
            UInt16 uint16Value = driver.ReadUInt16(4);
            fixed (byte* pBuffer = buffer)
            {
                driver.ReadByteBuffer(6, pBuffer, 2);
            }
            int int32Value = driver.ReadInt32(8);
            UInt32 uint32Value = driver.ReadUInt32(12);
            driver.EndReadGroup();
            driver.EndReadAll();
            Console.WriteLine($"SByte {sbyteValue} Byte {byteValue} Int16 {int16Value} UInt16 {uint16Value} " +
                $"Buffer {BitConverter.ToString(buffer)} Int32 {int32Value} UInt32 {uint32Value}");

            driver.BeginWriteAll();
            driver.BeginWriteGroup(0);
            driver.WriteSByte(0, sbyteValue);
            driver.WriteByte(1, byteValue);
            driver.WriteInt16(2, int16Value);
            driver.WriteUInt16(4, uint16Value);
            fixed (byte* pBuffer = buffer)
            {
                driver.WriteByteBuffer(6, pBuffer, 2);
            }
            driver.WriteInt32(8, int32Value);
            driver.WriteUInt32(12, uint32Value);
            driver.EndWriteGroup();
            driver.EndWriteAll();

            if (driver.Prolog(null))
            {
                driver.Change(null);
            }
            driver.Epilog(null);
            driver.Close();
        }
    }
}
