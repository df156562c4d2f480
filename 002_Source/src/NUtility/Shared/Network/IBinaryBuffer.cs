namespace NUtility.Shared.Network
{
    public interface IBinaryBuffer
    {
        void Set(byte[] data, int offset);

        void Write(bool value);
        void Write(byte value);
        void Write(sbyte value);
        void Write(short value);
        void Write(int value);
        void Write(long value);
        void Write(float value);
        void Write(string value);
        void Write(byte[] value);
        void Write(int[] value);
        void WriteLongString(string value);

        bool GetBool();
        byte GetByte();
        sbyte GetSByte();
        short GetShort();
        int GetInt();
        long GetLong();
        float GetFloat();
        string GetString();
        string GetLongString();
        byte[] GetBytes();
        int[] GetIntArray();
    }
}
