using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NUtility.Shared;
using Xunit;

namespace ThePit.Tests.NUtility
{
    public class SerializationTests
    {
        public enum Kind { None, Score, Blob }

        [Serializable]
        public abstract class RequestBase
        {
            public int RequestId;
            private string _secret;
            [NonSerialized] private string _status = "Pending";

            protected RequestBase(int requestId, string secret)
            {
                RequestId = requestId;
                _secret = secret;
            }

            public string Secret => _secret;
            public string Status => _status;
        }

        [Serializable]
        public class Player
        {
            public int Id;
            public string Name;
        }

        [Serializable]
        public class Score
        {
            public Player Player;
            public int Value;
            public DateTime TimeUtc;
        }

        [Serializable]
        public class ScoresRequest : RequestBase
        {
            public Kind Kind;
            public string[] CloudKeys;
            public int[] PlayerIds;
            public byte[] Blob;
            public object[] Mixed;
            public List<Score> Scores;
            public Score Best;
            public Score Missing;
            [NonSerialized] public Score Result;

            public ScoresRequest(int requestId, string secret) : base(requestId, secret)
            {
            }
        }

        public class NotSerializable
        {
        }

        [Fact]
        public void NBinarySerializer_RoundTripsAnObjectGraph()
        {
            var score = new Score { Player = new Player { Id = 7, Name = "Bob" }, Value = 99, TimeUtc = new DateTime(2026, 12, 10, 18, 0, 0, DateTimeKind.Utc) };
            var request = new ScoresRequest(42, "s3cret")
            {
                Kind = Kind.Blob,
                CloudKeys = new[] { "a", null, "" },
                PlayerIds = new[] { 1, -2 },
                Blob = new byte[] { 0, 255, 3 },
                Mixed = new object[] { 5, "x", null, Kind.Score, 2.5f },
                Scores = new List<Score> { score },
                Best = score,
                Result = score,
            };

            var serializer = new NBinarySerializer();
            byte[] data;
            int length;
            serializer.Serialize(request, out data, out length);
            var copy = Assert.IsType<ScoresRequest>(serializer.Deserialize(data.Take(length).ToArray()));

            Assert.Equal(42, copy.RequestId);
            Assert.Equal("s3cret", copy.Secret);
            Assert.Null(copy.Status);
            Assert.Null(copy.Result);
            Assert.Null(copy.Missing);
            Assert.Equal(Kind.Blob, copy.Kind);
            Assert.Equal(request.CloudKeys, copy.CloudKeys);
            Assert.Equal(request.PlayerIds, copy.PlayerIds);
            Assert.Equal(request.Blob, copy.Blob);
            Assert.Equal(request.Mixed, copy.Mixed);
            Assert.Equal("Bob", copy.Scores.Single().Player.Name);
            Assert.Equal(score.TimeUtc, copy.Scores[0].TimeUtc);
            Assert.Equal(DateTimeKind.Utc, copy.Scores[0].TimeUtc.Kind);
            Assert.Same(copy.Scores[0], copy.Best);
        }

        [Fact]
        public void NBinarySerializer_RefusesTypesNotMarkedSerializable()
        {
            byte[] data;
            int length;
            Assert.Throws<SerializationException>(() => new NBinarySerializer().Serialize(new NotSerializable(), out data, out length));
        }

        [Fact]
        public void Deflate_RoundTripsAndHonoursLength()
        {
            var data = Enumerable.Range(0, 10000).Select(i => (byte)(i % 7)).ToArray();
            var deflate = new NDeflateCompression();

            var packed = deflate.Compress(data);
            Assert.True(packed.Length < data.Length / 10);
            Assert.Equal(data, deflate.Decompress(packed));

            var prefix = deflate.Compress(data, 100);
            Assert.Equal(data.Take(100).ToArray(), deflate.Decompress(prefix, prefix.Length));
        }
    }
}
