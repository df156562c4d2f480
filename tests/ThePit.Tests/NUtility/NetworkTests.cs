using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Stubs.Server;
using Xunit;

namespace ThePit.Tests.NUtility
{
    public class NetworkTests
    {
        private const int WAIT_MS = 5000;
        private static readonly IBraratorLogger Log = new QuietLogger();

        [Fact]
        public void BinaryBuffer_ReadsBackEveryTypeItWrites()
        {
            var longText = new string('x', 300) + "ü";
            var write = new BinaryBuffer(1);
            write.Write(true);
            write.Write((byte)200);
            write.Write((sbyte)-5);
            write.Write((short)-12345);
            write.Write(int.MinValue);
            write.Write(long.MaxValue);
            write.Write(1.5f);
            write.Write("Grüße");
            write.Write("");
            write.Write((string)null);
            write.WriteLongString(longText);
            write.WriteLongString(null);
            write.Write(new byte[] { 1, 2, 3 });
            write.Write((byte[])null);
            write.Write(new[] { -1, 0, 7 });
            write.Write(new int[0]);
            byte[] data = write.ToArray();
            Assert.Equal(new byte[] { 0xC7, 0xCF }, new[] { data[3], data[4] }); // -12345 little-endian

            var read = new BinaryBuffer();
            read.Set(data, 0);
            Assert.True(read.GetBool());
            Assert.Equal(200, read.GetByte());
            Assert.Equal(-5, read.GetSByte());
            Assert.Equal(-12345, read.GetShort());
            Assert.Equal(int.MinValue, read.GetInt());
            Assert.Equal(long.MaxValue, read.GetLong());
            Assert.Equal(1.5f, read.GetFloat());
            Assert.Equal("Grüße", read.GetString());
            Assert.Equal("", read.GetString());
            Assert.Null(read.GetString());
            Assert.Equal(longText, read.GetLongString());
            Assert.Null(read.GetLongString());
            Assert.Equal(new byte[] { 1, 2, 3 }, read.GetBytes());
            Assert.Null(read.GetBytes());
            Assert.Equal(new[] { -1, 0, 7 }, read.GetIntArray());
            Assert.Empty(read.GetIntArray());
            Assert.Throws<EndOfStreamException>(() => read.GetByte());
            Assert.Throws<ArgumentException>(() => write.Write(longText));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Sessions_ExchangeMessagesOnlyOnceConnected_AndMeasurePing(bool plain)
        {
            var gate = new ManualResetEventSlim();
            TestServerSession server = null;
            using (var acceptor = new TcpAcceptor(Log, 0, socket =>
            {
                gate.Wait(WAIT_MS);
                return server = new TestServerSession(socket, plain, 40960);
            }))
            {
                var client = new TestClientSession(Connect(acceptor.Port), plain, 40960);
                Assert.Equal(plain, client.IsConnected);
                client.Send(new TestCommand { Value = 1 }); // a Pit session drops this: no IV yet

                gate.Set();
                Assert.True(SpinWait.SpinUntil(() => server != null && client.IsConnected, WAIT_MS));
                var second = new TestCommand { Value = 2, Text = "two" };
                client.Send(second);
                Assert.Equal(new[] { (byte)7, (byte)2 }, new[] { second.Cache[0], second.Cache[1] });

                Assert.Equal(plain ? 1 : 2, Take(server.Values));
                if (plain)
                {
                    Assert.Equal(2, Take(server.Values));
                }
                server.Send(new TestCommand { Value = 3 });
                Assert.Equal(3, Take(client.Values));
                Assert.True(SpinWait.SpinUntil(() => client.Ping >= 0 && server.Ping >= 0, WAIT_MS));

                server.Disconnect(SbNetDisconnectReason.Obsolete);
                Assert.True(client.Reasons.TryTake(out SbNetDisconnectReason reason, WAIT_MS));
                Assert.Equal(SbNetDisconnectReason.Obsolete, reason);
                Assert.False(client.IsConnected);
                Assert.Equal(-1, client.Ping);
            }
        }

        [Fact]
        public void Sessions_RefuseMessagesAboveTheirMaxSize()
        {
            TestServerSession server = null;
            using (var acceptor = new TcpAcceptor(Log, 0, socket => server = new TestServerSession(socket, true, 64)))
            {
                var client = new TestClientSession(Connect(acceptor.Port), true, 40960);
                Assert.True(SpinWait.SpinUntil(() => server != null && server.IsConnected, WAIT_MS));

                server.Send(new byte[65], 65);
                server.Send(new TestCommand { Value = 4 });
                Assert.Equal(4, Take(client.Values));

                client.Send(new byte[65], 65);
                Assert.True(server.Reasons.TryTake(out SbNetDisconnectReason reason, WAIT_MS));
                Assert.Equal(SbNetDisconnectReason.InternalError, reason);
                Assert.True(SpinWait.SpinUntil(() => !client.IsConnected, WAIT_MS));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ServerSession_SendsDependenciesFirstAndOwnerPartsOnlyToTheOwner(bool owner)
        {
            var parent = new TestSendable(10);
            var part = new TestSendable(30);
            var child = new TestSendable(20) { Parent = parent, OwnerPart = part };
            parent.OwnerPart = child; // already sent when reached again
            var chat = new TestCommand { Value = 40 };
            chat.Context.Add(new TestSendable(50));

            TestServerSession server = null;
            using (var acceptor = new TcpAcceptor(Log, 0, socket => server = new TestServerSession(socket, false, 40960) { Owns = owner }))
            {
                var client = new TestClientSession(Connect(acceptor.Port), false, 40960);
                Assert.True(SpinWait.SpinUntil(() => client.IsConnected, WAIT_MS));

                server.Send(child);
                server.Send(chat);

                var expected = owner ? new[] { 10, 20, 30, 50, 40 } : new[] { 10, 20, 50, 40 };
                foreach (int value in expected)
                {
                    Assert.Equal(value, Take(client.Values));
                }
            }
        }

        [Fact]
        public void NCrypt_RoundTripsValuesWithoutShowingThem_ForTheServersKeyOnly()
        {
            var values = new[] { "Name", "pässwörd", "", null };
            ECDiffieHellman serverKey = PitServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "PitServer.settings")).PrivateKey;
            using (ECDiffieHellman otherKey = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256))
            {
                byte[] blob = NCrypt.Serialize(values);

                Assert.Equal(values, NCrypt.Deserialize(blob, serverKey));
                Assert.DoesNotContain("Name", Encoding.UTF8.GetString(blob));
                Assert.NotEqual(blob, NCrypt.Serialize(values));
                Assert.ThrowsAny<CryptographicException>(() => NCrypt.Deserialize(blob, otherKey));
            }
        }

        private static Socket Connect(int port)
        {
            var result = new TaskCompletionSource<Socket>();
            TcpConnector.Connect(Log, (socket, c) => result.SetResult(socket), c => result.SetException(new IOException("connect failed")), "127.0.0.1", port, WAIT_MS);
            Assert.True(result.Task.Wait(WAIT_MS));
            return result.Task.Result;
        }

        private static int Take(BlockingCollection<int> values)
        {
            Assert.True(values.TryTake(out int value, WAIT_MS));
            return value;
        }

        private class TestCommand : SbNetCommand
        {
            public readonly HashSet<ISbNetSendable> Context = new HashSet<ISbNetSendable>();
            public int Value;
            public string Text;

            public override byte TypeIdentityByte
            {
                get { return 7; }
            }

            public override HashSet<ISbNetSendable> ContextObjects
            {
                get { return Context; }
            }

            protected override int GetCacheBufferSize()
            {
                return 5;
            }

            public override void Serialize(IBinaryBuffer data)
            {
                data.Write((byte)Value);
                data.Write(Text);
            }

            public override void Deserialize(IBinaryBuffer data)
            {
                Value = data.GetByte();
                Text = data.GetString();
            }
        }

        private class TestFactory : ISbCommandFactory
        {
            public SbNetCommand Create(byte typeByte)
            {
                if (typeByte == 7)
                {
                    return new TestCommand();
                }
                throw new Exception("Unrecognized typeByte " + typeByte);
            }
        }

        private class TestSendable : SbNetSendable
        {
            private readonly int _value;
            public TestSendable Parent;
            public TestSendable OwnerPart;

            public TestSendable(int value)
            {
                _value = value;
            }

            protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
            {
                Parent?.SendTo(session, tested);
            }

            protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
            {
                if (OwnerPart != null && session.IsOwner(this))
                {
                    OwnerPart.SendTo(session, tested);
                }
            }

            protected override ISbNetCommand GetNetCommand()
            {
                return new TestCommand { Value = _value };
            }
        }

        private static void Receive(byte[] data, BlockingCollection<int> values)
        {
            var buffer = new BinaryBuffer();
            buffer.Set(data, 0);
            values.Add(((TestCommand)SbNetCommand.Create(new TestFactory(), buffer)).Value);
        }

        private class TestClientSession : SbClientSession
        {
            public readonly BlockingCollection<int> Values = new BlockingCollection<int>();
            public readonly BlockingCollection<SbNetDisconnectReason> Reasons = new BlockingCollection<SbNetDisconnectReason>();

            public TestClientSession(Socket socket, bool plain, int maxMessageSize)
                : base(Log, socket, plain, maxMessageSize)
            {
            }

            protected override void OnData(byte[] data)
            {
                Receive(data, Values);
            }

            protected override void OnDisconnect(SbNetDisconnectReason reason)
            {
                Reasons.Add(reason);
            }
        }

        private class TestServerSession : SbServerSession
        {
            public readonly BlockingCollection<int> Values = new BlockingCollection<int>();
            public readonly BlockingCollection<SbNetDisconnectReason> Reasons = new BlockingCollection<SbNetDisconnectReason>();
            public bool Owns;

            public TestServerSession(Socket socket, bool plain, int maxMessageSize)
                : base(Log, socket, plain, maxMessageSize)
            {
            }

            public override bool IsOwner(ISbNetSendable obj)
            {
                return Owns;
            }

            protected override void OnData(byte[] data)
            {
                Receive(data, Values);
            }

            protected override void OnDisconnect(SbNetDisconnectReason reason)
            {
                Reasons.Add(reason);
            }
        }

        private class QuietLogger : IBraratorLogger
        {
            public void I(object sender, string callerMethodName, string log) { }
            public void I(string senderTag, string callerMethodName, string log) { }
            public void D(object sender, string callerMethodName, string log) { }
            public void D(string senderTag, string callerMethodName, string log) { }
            public void W(object sender, string callerMethodName, string log) { }
            public void W(string senderTag, string callerMethodName, string log) { }
            public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true) { }
            public void E(string senderTag, string callerMethodName, Exception ex, bool sendEmail = true) { }
            public void E(object sender, string callerMethodName, string log, bool sendEmail = true) { }
            public void E(string senderTag, string callerMethodName, string log, bool sendEmail = true) { }
        }
    }
}
