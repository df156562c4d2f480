using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// Little-endian message buffer. bool/byte/sbyte 1, short 2, int/float 4, long 8.
    /// string = 1-byte length + UTF-8 bytes (at most 254; 255 marks null).
    /// long string / byte[] / int[] = 4-byte length + items (-1 marks null).
    /// </summary>
    public class BinaryBuffer : IBinaryBuffer
    {
        private const byte NULL_STRING = byte.MaxValue;

        private byte[] _data;
        private int _length;
        private int _position;

        public BinaryBuffer()
            : this(64)
        {
        }

        public BinaryBuffer(int capacity)
        {
            _data = new byte[System.Math.Max(capacity, 1)];
        }

        public void Set(byte[] data, int offset)
        {
            _data = data;
            _length = data.Length;
            _position = offset;
        }

        public byte[] ToArray()
        {
            var copy = new byte[_length];
            Buffer.BlockCopy(_data, 0, copy, 0, _length);
            return copy;
        }

        #region Write

        public void Write(bool value)
        {
            Write(value ? (byte)1 : (byte)0);
        }

        public void Write(byte value)
        {
            Reserve(1)[0] = value;
        }

        public void Write(sbyte value)
        {
            Write((byte)value);
        }

        public void Write(short value)
        {
            BinaryPrimitives.WriteInt16LittleEndian(Reserve(2), value);
        }

        public void Write(int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(Reserve(4), value);
        }

        public void Write(long value)
        {
            BinaryPrimitives.WriteInt64LittleEndian(Reserve(8), value);
        }

        public void Write(float value)
        {
            BinaryPrimitives.WriteSingleLittleEndian(Reserve(4), value);
        }

        public void Write(string value)
        {
            if (value == null)
            {
                Write(NULL_STRING);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= NULL_STRING)
            {
                throw new ArgumentException("String is " + bytes.Length + " bytes, at most 254 fit (use WriteLongString)", nameof(value));
            }
            Write((byte)bytes.Length);
            bytes.CopyTo(Reserve(bytes.Length));
        }

        public void WriteLongString(string value)
        {
            Write(value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public void Write(byte[] value)
        {
            if (value == null)
            {
                Write(-1);
                return;
            }
            Write(value.Length);
            value.CopyTo(Reserve(value.Length));
        }

        public void Write(int[] value)
        {
            if (value == null)
            {
                Write(-1);
                return;
            }
            Write(value.Length);
            foreach (int v in value)
            {
                Write(v);
            }
        }

        private Span<byte> Reserve(int count)
        {
            if (_length + count > _data.Length)
            {
                var grown = new byte[System.Math.Max(_data.Length * 2, _length + count)];
                Buffer.BlockCopy(_data, 0, grown, 0, _length);
                _data = grown;
            }
            var span = new Span<byte>(_data, _length, count);
            _length += count;
            return span;
        }

        #endregion

        #region Read

        public bool GetBool()
        {
            return GetByte() != 0;
        }

        public byte GetByte()
        {
            return Take(1)[0];
        }

        public sbyte GetSByte()
        {
            return (sbyte)GetByte();
        }

        public short GetShort()
        {
            return BinaryPrimitives.ReadInt16LittleEndian(Take(2));
        }

        public int GetInt()
        {
            return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        }

        public long GetLong()
        {
            return BinaryPrimitives.ReadInt64LittleEndian(Take(8));
        }

        public float GetFloat()
        {
            return BinaryPrimitives.ReadSingleLittleEndian(Take(4));
        }

        public string GetString()
        {
            byte length = GetByte();
            return length == NULL_STRING ? null : Encoding.UTF8.GetString(Take(length));
        }

        public string GetLongString()
        {
            byte[] bytes = GetBytes();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public byte[] GetBytes()
        {
            int length = GetInt();
            return length < 0 ? null : Take(length).ToArray();
        }

        public int[] GetIntArray()
        {
            int length = GetInt();
            if (length < 0)
            {
                return null;
            }
            if (length > (_length - _position) / 4)
            {
                throw new EndOfStreamException("int[" + length + "] does not fit in the message");
            }
            var values = new int[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = GetInt();
            }
            return values;
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (_position + count > _length)
            {
                throw new EndOfStreamException("Read of " + count + " bytes at " + _position + " past the end of the message (" + _length + ")");
            }
            var span = new ReadOnlySpan<byte>(_data, _position, count);
            _position += count;
            return span;
        }

        #endregion
    }
}
