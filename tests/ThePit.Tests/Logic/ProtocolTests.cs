using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Requests;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>
    /// Every request and command: made by its factory, filled with sample values, written as
    /// [type byte][fields], read back by SbNetCommand.Create. The copy must write the same bytes, and each
    /// field must arrive, unless the message does not carry it (the receiver keeps its fresh value and
    /// changing the field does not change the message).
    /// </summary>
    public class ProtocolTests
    {
        public static IEnumerable<object[]> Factories()
        {
            yield return new object[] { typeof(PitRequestType), new PitRequestType.PitRequestFactory() };
            yield return new object[] { typeof(PitCommandType), new PitCommandType.PitCommandFactory() };
        }

        [Theory]
        [MemberData(nameof(Factories))]
        public void EveryMessageRoundTripsThroughItsFactoryWithItsFields(Type table, ISbCommandFactory factory)
        {
            var failures = new List<string>();
            foreach (FieldInfo constant in table.GetFields(BindingFlags.Public | BindingFlags.Static).Where(o => o.IsLiteral))
            {
                var typeByte = (byte)constant.GetValue(null);
                try
                {
                    SbNetCommand sent = factory.Create(typeByte);
                    Assert.True(sent.TypeIdentityByte == typeByte, sent.GetType().Name + " sends type byte " + sent.TypeIdentityByte);
                    int n = 0;
                    Fill(sent, ref n, 0);
                    if (sent is FighterSetPortraitRequest portrait) // the server takes 1000..20000 bytes of JPEG only
                        portrait.Data = new byte[1000].Select((b, i) => i < 4 ? new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }[i] : b).ToArray();
                    byte[] message = Write(sent);

                    var buffer = new BinaryBuffer();
                    buffer.Set(message, 0);
                    SbNetCommand received = SbNetCommand.Create(factory, buffer);

                    Assert.IsType(sent.GetType(), received);
                    Assert.Equal(message, Write(received));
                    CompareMembers(sent, received, sent, message, sent.GetType().Name, 0);
                }
                catch (Exception e)
                {
                    failures.Add(constant.Name + ": " + e.GetType().Name + " " + e.Message);
                }
            }
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }

        private static byte[] Write(SbNetCommand command)
        {
            var buffer = new BinaryBuffer();
            buffer.Write(command.TypeIdentityByte);
            command.Serialize(buffer);
            return buffer.ToArray();
        }

        private static IEnumerable<(string Name, Type Type, Func<object, object> Get, Action<object, object> Set)> Members(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                yield return (f.Name, f.FieldType, f.GetValue, f.SetValue);
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanWrite && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0 && p.Name != nameof(SbNetCommand.Cache))
                    yield return (p.Name, p.PropertyType, p.GetValue, p.SetValue);
        }

        private static bool IsGameClass(Type type) => type.IsClass && type.Namespace != null && type.Namespace.StartsWith("ThePit") && type != typeof(BattleMap);

        private static void Fill(object value, ref int n, int depth)
        {
            foreach (var m in Members(value.GetType()))
            {
                object sample = m.Name.EndsWith("Count") && m.Type.IsPrimitive
                    ? Convert.ChangeType(2, m.Type)
                    : Sample(m.Type, ref n, depth);
                if (sample != null)
                    m.Set(value, sample);
            }
        }

        private static object Sample(Type type, ref int n, int depth)
        {
            n++;
            if (type == typeof(bool)) return n % 2 == 0;
            if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(int) || type == typeof(long))
                return Convert.ChangeType(n % 120 + 1, type);
            if (type == typeof(float)) return n + 0.25f;
            if (type == typeof(string)) return "s" + n;
            if (type == typeof(DateTime)) return new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMinutes(n);
            if (type.IsEnum)
            {
                Array values = Enum.GetValues(type);
                return values.GetValue(values.Length > 1 ? 1 + n % (values.Length - 1) : 0);
            }
            if (type == typeof(BattleMap))
                return new BattleMap(MapType.CityGates, MapWeather.Cold, new[] { new[] { true, false }, new[] { false, true } });
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), 2);
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Sample(type.GetElementType(), ref n, depth + 1), i);
                return array;
            }
            if (depth < 3 && IsGameClass(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                Fill(value, ref n, depth + 1);
                return value;
            }
            return null;
        }

        private static void CompareMembers(object sent, object received, SbNetCommand root, byte[] message, string path, int depth)
        {
            Type type = sent.GetType();
            object fresh = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            foreach (var m in Members(type))
            {
                if (typeof(IEnumerable).IsAssignableFrom(m.Type) && !m.Type.IsArray && m.Type != typeof(string))
                    continue; // collections other than arrays are left as made
                object e = m.Get(sent), a = m.Get(received);
                if (e != null && a != null && depth < 3 && IsGameClass(m.Type))
                {
                    CompareMembers(e, a, root, message, path + "." + m.Name, depth + 1);
                    continue;
                }
                if (e is Array es && a is Array ar && es.Length == ar.Length && IsGameClass(m.Type.GetElementType()))
                {
                    for (int i = 0; i < es.Length; i++)
                        CompareMembers(es.GetValue(i), ar.GetValue(i), root, message, path + "." + m.Name + "[" + i + "]", depth + 1);
                    continue;
                }
                if (e is BattleMap || StructuralComparisons.StructuralEqualityComparer.Equals(e, a))
                    continue;

                // Not arrived: allowed only where the message does not carry the field.
                m.Set(sent, a);
                bool notCarried = Write(root).SequenceEqual(message);
                m.Set(sent, e);
                bool keptFresh = fresh == null || StructuralComparisons.StructuralEqualityComparer.Equals(m.Get(fresh), a);
                Assert.True(notCarried && keptFresh, path + "." + m.Name + ": sent " + e + ", received " + a);
            }
        }
    }
}
