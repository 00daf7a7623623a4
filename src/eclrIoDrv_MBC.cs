using System;
using System.Buffers.Binary;
using System.IO;
namespace Eclr.Pcos
{
    // Summary:
    //     implementation of eclr IO 
    //     The data identification and read and write access located in this class
    public class eclrIoDrv_MBC : DcgNonGeneric
    {
        // Summary:
        //     IO groups from Init, each group's data, the current group's data and the port
        private IOGroup[] m_InputGroups;
        private IOGroup[] m_OutputGroups;
        private byte[][] m_InputData;
        private byte[][] m_OutputData;
        private byte[] m_CurrentData;
        private FileStream m_Port;
        // Summary:
        //     The Constructor of eclrIoDrv_MBC 
        public eclrIoDrv_MBC()
        {
        }
        // Summary:
        //     IO Driver initialization
        //
        // Parameters:
        //   zInputGroups:
        //     Read IO object which built in XIfood
        //   zOutputGroups:
        //     Write IO object which built in XIfood
        public void Init(IOGroup[] zInputGroups, IOGroup[] zOutputGroups)
        {
            m_InputGroups = zInputGroups;
            m_OutputGroups = zOutputGroups;
            m_InputData = MakeData(zInputGroups);
            m_OutputData = MakeData(zOutputGroups);
        }

        // Summary:
        //     Make for each IOGroup a byte array as long as the group
        private static byte[][] MakeData(IOGroup[] zGroups)
        {
            byte[][] data = new byte[zGroups.Length][];
            for (int i = 0; i < zGroups.Length; i++)
            {
                data[i] = new byte[zGroups[i].size];
            }
            return data;
        }

        // Summary:
        //     Open IO driver communication port
        public void Open()
        {
            m_Port = new FileStream(Environment.GetEnvironmentVariable("MBC_PORT"), FileMode.Open, FileAccess.ReadWrite);
        }
        // Summary:
        //     Close IO driver communication port
        public void Close()
        {
            m_Port.Close();
        }
        // Summary:
        //     Get all of the read IO data in driver
        public void BeginReadAll()
        {
            for (int i = 0; i < m_InputGroups.Length; i++)
            {
                m_Port.Position = m_InputGroups[i].addr;
                m_Port.ReadExactly(m_InputData[i]);
            }
        }
        // Summary:
        //     Get the read IO data in driver which according the index
        //
        // Parameters:
        //   zIndex:
        //     index of iogroup which built in XIfood
        public void BeginReadGroup(int zIndex)
        {
            m_CurrentData = m_InputData[zIndex];
        }
        // Summary:
        //     According to the relative address read the signed char value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //
        // Returns:
        //     Signed char value in relative address
        public sbyte ReadSByte(int zOffset)
        {
            return (sbyte)m_CurrentData[zOffset];
        }
        // Summary:
        //     According to the relative address read the Int16 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //
        // Returns:
        //     Int16 value in relative address
        public short ReadInt16(int zOffset)
        {
            return BinaryPrimitives.ReadInt16LittleEndian(m_CurrentData.AsSpan(zOffset));
        }
        // Summary:
        //     According to the relative address read the Int32 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //
        // Returns:
        //     Int32 value in relative address
        public int ReadInt32(int zOffset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(m_CurrentData.AsSpan(zOffset));
        }
        // Summary:
        //     According to the relative address read the Byte value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //
        // Returns:
        //     Byte value in relative address
        public byte ReadByte(int zOffset)
        {
            return m_CurrentData[zOffset];
        }
        // Summary:
        //     According to the relative address read the UInt16 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //
        // Returns:
        //     UInt16 value in relative address
        public UInt16 ReadUInt16(int zOffset)
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(m_CurrentData.AsSpan(zOffset));
        }
        // Summary:
        //     According to the relative address read the UInt32 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //
        // Returns:
        //     UInt32 value in relative address
        public UInt32 ReadUInt32(int zOffset)
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(m_CurrentData.AsSpan(zOffset));
        }
        // Summary:
        //     According to the relative address read the byte value in the buffer
        //
        // Parameters:
        //   nOffset:
        //     relative address
        //   pBuffer:
        //     memory block
        //   nCount:
        //     byte number
        public unsafe void ReadByteBuffer(int nOffset, byte* pBuffer, int nCount)
        {
            m_CurrentData.AsSpan(nOffset, nCount).CopyTo(new Span<byte>(pBuffer, nCount));
        }
        // Summary:
        //     End the read IOGroup data
        public void EndReadGroup()
        {
            m_CurrentData = null;
        }
        // Summary:
        //     End the read all IOGroup data
        public void EndReadAll()
        {
        }
        // Summary:
        //     Start the write all IOGroup data
        public void BeginWriteAll()
        {
        }
        // Summary:
        //     Start write the IOGroup data according the index
        //
        // Parameters:
        //   zIndex:
        //     index of IOGroup
        public void BeginWriteGroup(int zIndex)
        {
            m_CurrentData = m_OutputData[zIndex];
        }
        // Summary:
        //     According to the relative address write the signed char value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //   zValue:
        //     signed char value
        public void WriteSByte(int zOffset, sbyte zValue)
        {
            m_CurrentData[zOffset] = (byte)zValue;
        }
        // Summary:
        //     According to the relative address write the Int16 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //   zValue:
        //     Int16 value
        public void WriteInt16(int zOffset, short zValue)
        {
            BinaryPrimitives.WriteInt16LittleEndian(m_CurrentData.AsSpan(zOffset), zValue);
        }
        // Summary:
        //     According to the relative address write the int value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //   zValue:
        //     Int32 value
        public void WriteInt32(int zOffset, int zValue)
        {
            BinaryPrimitives.WriteInt32LittleEndian(m_CurrentData.AsSpan(zOffset), zValue);
        }
        // Summary:
        //     According to the relative address write the byte value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //   zValue:
        //     Byte value
        public void WriteByte(int zOffset, byte zValue)
        {
            m_CurrentData[zOffset] = zValue;
        }
        // Summary:
        //     According to the relative address write the UInt16 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //   zValue:
        //     UInt16 value
        public void WriteUInt16(int zOffset, UInt16 zValue)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(m_CurrentData.AsSpan(zOffset), zValue);
        }
        // Summary:
        //     According the relative address write the UInt32 value
        //
        // Parameters:
        //   zOffset:
        //     relative address
        //   zValue:
        //     UInt32 value
        public void WriteUInt32(int zOffset, UInt32 zValue)
        {
            BinaryPrimitives.WriteUInt32LittleEndian(m_CurrentData.AsSpan(zOffset), zValue);
        }
        // Summary:
        //     According the relative address write the buffer value
        //
        // Parameters:
        //   nOffset:
        //     relative address
        //   pBuffer:
        //     memory block
        //   nCount:
        //     byte number
        public unsafe void WriteByteBuffer(int nOffset, byte* pBuffer, int nCount)
        {
            new Span<byte>(pBuffer, nCount).CopyTo(m_CurrentData.AsSpan(nOffset, nCount));
        }
        // Summary:
        //     End write the IOGroup data according the index
        public void EndWriteGroup()
        {
            m_CurrentData = null;
        }
        // Summary:
        //     End writ all IOGroup data
        public void EndWriteAll()
        {
            for (int i = 0; i < m_OutputGroups.Length; i++)
            {
                m_Port.Position = m_OutputGroups[i].addr;
                m_Port.Write(m_OutputData[i]);
            }
            m_Port.Flush();
        }
        // Summary:
        //     Declaration part of Prolog delegate
        //
        // Parameters:
        //   o:
        //     transferred argument
        //
        // Returns:
        //     Has another Change call in current cycle
        public override bool Prolog(Object o)
        {
            // Returning true makes the runtime run Change in every cycle, between Prolog and
            // Epilog, because the return value tells it whether a Change call follows in the
            // current cycle. Returning false would skip Change and go straight to Epilog.
            return true;
        }

        // Summary:
        //     Declaration part of Change delegate
        //
        // Parameters:
        //   o:
        //     null
        public override void Change(Object o)
        {
            EndWriteAll();
            BeginReadAll();
        }

        // Summary:
        //     Declaration part of Epilog delegate
        //
        // Parameters:
        //   o:
        //     transferred argument
        public override void Epilog(Object o)
        {
        }

    }
}
