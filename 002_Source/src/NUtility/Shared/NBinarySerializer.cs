using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;

// [Serializable] and [NonSerialized] are what this serializer honours; their flags are marked obsolete with BinaryFormatter.
#pragma warning disable SYSLIB0050

namespace NUtility.Shared
{
    /// <summary>
    /// Binary serializer of [Serializable] object graphs. Each value is written as a tag (null, reference to an object
    /// already written, or value), then its type (the assembly qualified name, once per stream), then its body:
    /// primitives, strings, enums and DateTime as such; byte[] as length + bytes; arrays and List&lt;T&gt; as count + items;
    /// other objects as all their instance fields, base class first, less the [NonSerialized] ones. Shared and
    /// circular references are kept.
    /// </summary>
    public class NBinarySerializer : INSerializeProvider
    {
        private const byte TAG_NULL = 0;
        private const byte TAG_REFERENCE = 1;
        private const byte TAG_VALUE = 2;

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> _fieldsByType = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly ConcurrentDictionary<string, Type> _typesByName = new ConcurrentDictionary<string, Type>();

        public void Serialize(object obj, out byte[] data, out int length)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    new GraphWriter(writer).WriteValue(obj);
                }
                data = stream.ToArray();
                length = data.Length;
            }
        }

        public object Deserialize(byte[] data)
        {
            using (var stream = new MemoryStream(data, false))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                return new GraphReader(reader).ReadValue();
            }
        }

        private static FieldInfo[] GetFields(Type type)
        {
            return _fieldsByType.GetOrAdd(type, t =>
            {
                var hierarchy = new List<Type>();
                for (var current = t; current != null && current != typeof(object); current = current.BaseType)
                    hierarchy.Insert(0, current);

                return hierarchy
                    .SelectMany(o => o.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized)
                        .OrderBy(f => f.MetadataToken))
                    .ToArray();
            });
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static Type ResolveType(string name)
        {
            return _typesByName.GetOrAdd(name, n =>
            {
                var type = Type.GetType(n, true);
                if (!type.IsSerializable && !type.IsArray && !type.IsEnum)
                    throw new SerializationException("Type '" + type.FullName + "' is not marked [Serializable]!");
                return type;
            });
        }

        private sealed class GraphWriter
        {
            private readonly BinaryWriter _writer;
            private readonly Dictionary<object, int> _objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
            private readonly Dictionary<Type, int> _typeIds = new Dictionary<Type, int>();

            public GraphWriter(BinaryWriter writer)
            {
                _writer = writer;
            }

            public void WriteValue(object value)
            {
                if (value == null)
                {
                    _writer.Write(TAG_NULL);
                    return;
                }

                var type = value.GetType();
                if (!type.IsValueType && type != typeof(string))
                {
                    int id;
                    if (_objectIds.TryGetValue(value, out id))
                    {
                        _writer.Write(TAG_REFERENCE);
                        _writer.Write(id);
                        return;
                    }
                    _objectIds.Add(value, _objectIds.Count);
                }

                _writer.Write(TAG_VALUE);
                WriteType(type);
                WriteBody(value, type);
            }

            private void WriteType(Type type)
            {
                int id;
                if (_typeIds.TryGetValue(type, out id))
                {
                    _writer.Write(id);
                    return;
                }

                id = _typeIds.Count;
                _typeIds.Add(type, id);
                _writer.Write(id);
                _writer.Write(type.AssemblyQualifiedName);
            }

            private void WriteBody(object value, Type type)
            {
                if (type.IsEnum)
                {
                    WritePrimitive(Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                    return;
                }

                if (WritePrimitive(value))
                    return;

                var bytes = value as byte[];
                if (bytes != null)
                {
                    _writer.Write(bytes.Length);
                    _writer.Write(bytes);
                    return;
                }

                if (type.IsArray || IsList(type))
                {
                    if (type.IsArray && type.GetArrayRank() != 1)
                        throw new SerializationException("Only one-dimensional arrays are supported: " + type);

                    var list = (IList)value;
                    _writer.Write(list.Count);
                    foreach (var item in list)
                        WriteValue(item);
                    return;
                }

                if (!type.IsSerializable)
                    throw new SerializationException("Type '" + type.FullName + "' is not marked [Serializable]!");

                foreach (var field in GetFields(type))
                    WriteValue(field.GetValue(value));
            }

            private bool WritePrimitive(object value)
            {
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean: _writer.Write((bool)value); return true;
                    case TypeCode.Char: _writer.Write((ushort)(char)value); return true;
                    case TypeCode.SByte: _writer.Write((sbyte)value); return true;
                    case TypeCode.Byte: _writer.Write((byte)value); return true;
                    case TypeCode.Int16: _writer.Write((short)value); return true;
                    case TypeCode.UInt16: _writer.Write((ushort)value); return true;
                    case TypeCode.Int32: _writer.Write((int)value); return true;
                    case TypeCode.UInt32: _writer.Write((uint)value); return true;
                    case TypeCode.Int64: _writer.Write((long)value); return true;
                    case TypeCode.UInt64: _writer.Write((ulong)value); return true;
                    case TypeCode.Single: _writer.Write((float)value); return true;
                    case TypeCode.Double: _writer.Write((double)value); return true;
                    case TypeCode.Decimal: _writer.Write((decimal)value); return true;
                    case TypeCode.String: _writer.Write((string)value); return true;
                    case TypeCode.DateTime: _writer.Write(((DateTime)value).ToBinary()); return true;
                    default: return false;
                }
            }
        }

        private sealed class GraphReader
        {
            private readonly BinaryReader _reader;
            private readonly List<object> _objects = new List<object>();
            private readonly List<Type> _types = new List<Type>();

            public GraphReader(BinaryReader reader)
            {
                _reader = reader;
            }

            public object ReadValue()
            {
                var tag = _reader.ReadByte();
                switch (tag)
                {
                    case TAG_NULL:
                        return null;
                    case TAG_REFERENCE:
                        return _objects[_reader.ReadInt32()];
                    case TAG_VALUE:
                        return ReadBody(ReadType());
                    default:
                        throw new SerializationException("Unknown tag " + tag + " at position " + (_reader.BaseStream.Position - 1));
                }
            }

            private Type ReadType()
            {
                var id = _reader.ReadInt32();
                if (id < _types.Count)
                    return _types[id];
                if (id != _types.Count)
                    throw new SerializationException("Unknown type id " + id);

                var type = ResolveType(_reader.ReadString());
                _types.Add(type);
                return type;
            }

            private object ReadBody(Type type)
            {
                if (type.IsEnum)
                    return Enum.ToObject(type, ReadPrimitive(Enum.GetUnderlyingType(type)));

                if (type == typeof(string) || type.IsPrimitive || type == typeof(decimal) || type == typeof(DateTime))
                    return ReadPrimitive(type);

                if (type == typeof(byte[]))
                {
                    var length = _reader.ReadInt32();
                    var bytes = _reader.ReadBytes(length);
                    if (bytes.Length != length)
                        throw new EndOfStreamException();
                    _objects.Add(bytes);
                    return bytes;
                }

                if (type.IsArray)
                {
                    var array = Array.CreateInstance(type.GetElementType(), _reader.ReadInt32());
                    _objects.Add(array);
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(ReadValue(), i);
                    return array;
                }

                if (IsList(type))
                {
                    var count = _reader.ReadInt32();
                    var list = (IList)Activator.CreateInstance(type, count);
                    _objects.Add(list);
                    for (int i = 0; i < count; i++)
                        list.Add(ReadValue());
                    return list;
                }

                var obj = RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType)
                    _objects.Add(obj);
                foreach (var field in GetFields(type))
                    field.SetValue(obj, ReadValue());
                return obj;
            }

            private object ReadPrimitive(Type type)
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Boolean: return _reader.ReadBoolean();
                    case TypeCode.Char: return (char)_reader.ReadUInt16();
                    case TypeCode.SByte: return _reader.ReadSByte();
                    case TypeCode.Byte: return _reader.ReadByte();
                    case TypeCode.Int16: return _reader.ReadInt16();
                    case TypeCode.UInt16: return _reader.ReadUInt16();
                    case TypeCode.Int32: return _reader.ReadInt32();
                    case TypeCode.UInt32: return _reader.ReadUInt32();
                    case TypeCode.Int64: return _reader.ReadInt64();
                    case TypeCode.UInt64: return _reader.ReadUInt64();
                    case TypeCode.Single: return _reader.ReadSingle();
                    case TypeCode.Double: return _reader.ReadDouble();
                    case TypeCode.Decimal: return _reader.ReadDecimal();
                    case TypeCode.String: return _reader.ReadString();
                    case TypeCode.DateTime: return DateTime.FromBinary(_reader.ReadInt64());
                    default: throw new SerializationException("Not a primitive type: " + type);
                }
            }
        }
    }
}
