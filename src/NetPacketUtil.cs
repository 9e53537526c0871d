/*
 * Converts between byte arrays and marshalled structures through a temporary unmanaged buffer. It
 * also defines Crypto, whose encrypt and decrypt scramble a byte buffer in place, one 32-bit pair
 * at a time, with a TEA-style round. Both Crypto methods use the same block layout and the same
 * key word assignment. A buffer encrypted with a given key and size therefore comes back only
 * through decrypt with that same key and size. CryptoKeySize is the number of 32-bit key words
 * both methods read.
 */
using System.Runtime.InteropServices;
using UnityEngine;

#region [ NetPacketUtil Class ]
public class NetPacketUtil
{
    public const int CryptoKeySize = 4;

    /// <summary>
    /// 바이트 -> 구조체
    /// </summary>
    public static object ByteToStructure(byte[] data, System.Type type)
    {
        // PtrToStructure reads from a pointer, so the bytes are first copied into unmanaged
        // memory. The layout of type decides how many bytes are read, so data must be at least
        // that long.
        System.IntPtr pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(data.Length);
        System.Runtime.InteropServices.Marshal.Copy(data, 0, pointer, data.Length);
        object obj = System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, type);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);

        return obj;
    }

    /// <summary>
    /// 구조체 -> 바이트
    /// </summary>
    public static byte[] StructureToByte(object obj)
    {
        // SizeOf gives the marshalled size, which can differ from the managed size, and the
        // returned array has exactly that length.
        int size = System.Runtime.InteropServices.Marshal.SizeOf(obj);        
        System.IntPtr pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);

        // false because the freshly allocated buffer holds no earlier structure that would need
        // releasing first.
        System.Runtime.InteropServices.Marshal.StructureToPtr(obj, pointer, false);
        byte[] data = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy(pointer, data, 0, size);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);

        return data;
    }

    #region [ crypto ] 암호화 x - xtea, x - tea
    public class Crypto
    {
        protected virtual void encrypt(byte[] p, int size, uint[] key)
        {
            // Works on 8-byte blocks starting at byte 2 and leaves bytes 0 and 1 untouched; i
            // counts 4-byte words and steps by two. With size 16, loop is 4 and i takes 0 and 2,
            // so the blocks sit at offsets 2 and 10 and cover bytes 2 to 17.
            for (int i = 0, loop = (size / 4); i < loop; i += 2)
            {
                int offset = (2 + (i * 4));

                // BitConverter reads and writes the words in the machine's byte order.
                uint y = System.BitConverter.ToUInt32(p, offset);
                uint z = System.BitConverter.ToUInt32(p, offset + 4);

                uint v0 = y;
                uint v1 = z;
                uint sum = 0;
                uint delta = 0x9E3779B9;

                uint n1 = key[0];
                uint n2 = key[1];
                uint n3 = key[2];
                uint n4 = key[3];

                // Eight cycles, with sum growing by delta before each one, so after the loop sum
                // equals delta times 8, which is where decrypt starts.
                uint n = 0x8;
                while ((n--) > 0)
                {
                    sum += delta;
                    // Key words 0 and 1 mix into v0, and words 2 and 3 mix into v1; decrypt undoes
                    // these two lines in reverse order.
                    v0 += ((v1 << 4) + n1) ^ (v1 + sum) ^ ((v1 >> 5) + n2);
                    v1 += ((v0 << 4) + n3) ^ (v0 + sum) ^ ((v0 >> 5) + n4);
                }

                byte[] result = System.BitConverter.GetBytes(v0);
                System.Buffer.BlockCopy(result, 0, p, offset, 4);

                result = System.BitConverter.GetBytes(v1);
                System.Buffer.BlockCopy(result, 0, p, offset + 4, 4);
            }
        }

        protected virtual void decrypt(byte[] p, int size, uint[] key)
        {
            for (int i = 0, loop = (size / 4); i < loop; i += 2)
            {
                int offset = (2 + (i * 4));

                uint y = System.BitConverter.ToUInt32(p, offset);
                uint z = System.BitConverter.ToUInt32(p, offset + 4);

                uint v0 = y;
                uint v1 = z;
                uint sum = 0xC6EF3720;
                uint delta = 0x9E3779B9;

                uint n1 = key[0];
                uint n2 = key[1];
                uint n3 = key[2];
                uint n4 = key[3];


                uint n = 0x8;
                // Starts sum at the last value encrypt reached, so each reverse cycle sees the
                // same sum its forward cycle used. Multiplying by 8 wraps in 32-bit arithmetic
                // exactly as the eight additions did.
                sum = delta * n;

                while ((n--) > 0)
                {
                    // Undoes v1 first, then v0, then steps sum back, which is the exact mirror of
                    // one encrypt cycle.
                    v1 -= ((v0 << 4) + n3) ^ (v0 + sum) ^ ((v0 >> 5) + n4);
                    v0 -= ((v1 << 4) + n1) ^ (v1 + sum) ^ ((v1 >> 5) + n2);
                    sum -= delta;
                }

                byte[] result = System.BitConverter.GetBytes(v0);
                System.Buffer.BlockCopy(result, 0, p, offset, 4);

                result = System.BitConverter.GetBytes(v1);
                System.Buffer.BlockCopy(result, 0, p, offset + 4, 4);
            }
        }
    }
    #endregion
}
#endregion
