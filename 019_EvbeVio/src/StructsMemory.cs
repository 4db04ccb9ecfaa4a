/// This is the file which is to handle the following:
/// 1. To convert struct to bytes <<< based on Marshal
/// 2. To convert bytes to struct <<< Based on Type
///


using System;


using System.Runtime.InteropServices;

using DraviTia;
namespace EvbeVio
{
    class StructsMemory
    {
        /// <summary>
        /// To copy struct to bytes
        /// </summary>
        /// <param name="anything">Something</param>
        /// <returns>Byte array</returns>
        public static byte[] StructToBytes(Object anything)
        {
            int size = Marshal.SizeOf(anything);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(anything, buffer, false);
            byte[] returnbytes = new byte[size];
            Marshal.Copy(buffer, returnbytes, 0, size);
            Marshal.FreeHGlobal(buffer);
            return returnbytes;
        }

        /// <summary>
        /// to convert bytes to struct
        /// </summary>
        /// <param name="rawdatas">Byte array</param>
        /// <param name="anytype">struct type</param>
        /// <returns>Return struct type</returns>
        public static Object Bytes2Struct(byte[] rawdatas, Type anytype)
        {
            int rawsize = Marshal.SizeOf(anytype);

            if (rawsize > rawdatas.Length)
            {
                FlexLog.WriteLine("Error in Bytes2Struct",FlexLog.LogLevel.INFORMATION, "Bytes2Struct");
                return null;
            }
            GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();
            Object obj = Marshal.PtrToStructure(buffer, anytype);
            handle.Free();
            return obj;
        }
    }
}
