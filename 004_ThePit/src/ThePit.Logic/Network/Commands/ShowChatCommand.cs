/*
 * A chat line with channel, text, optional source and target player ids and a UTC timestamp. It is
 * built on the server through Get or the setters, with each change clearing Cache. It also keeps a
 * set of related sendable objects in ContextObjects. On the client, Execute resolves both ids
 * through client.Players and fires a ShowChatEventArgs.
 */
namespace ThePit.Logic.Network.Commands
{
    using System;
    using System.Collections.Generic;
    using Client;
    using Events;
    using NUtility.Shared.Network;
    using Players;

    public class ShowChatCommand : ServerCommand
    {
        /// <summary>
        /// Being a HashSet, an object passed more than once, such as one player as both source and
        /// target, is stored only once.
        /// </summary>
        private readonly HashSet<ISbNetSendable> _contextObjects = new HashSet<ISbNetSendable>();
        private DateTime _timestampUtc;
        private string _text;
        /// <summary>
        /// int.MinValue stands for no source player, and the target id below uses the same value
        /// for no target.
        /// </summary>
        private int _sourcePlayerId = int.MinValue;
        private int _targetPlayerId = int.MinValue;
        private ChatFilterType _channel;

        /// <summary>
        /// Private, so instances come only from Get or GetNew.
        /// </summary>
        private ShowChatCommand()
        {
        }

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowChat; }
        }

        public string Text
        {
            get { return _text; }
            set 
            {
                Cache = null;
                _text = value; 
            }
        }

        public ChatFilterType Channel
        {
            get { return _channel; }
            set 
            {
                Cache = null;
                _channel = value; 
            }
        }

        public override HashSet<ISbNetSendable> ContextObjects
        {
            get { return _contextObjects; }
        }

        public DateTime TimestampUtc
        {
            get { return _timestampUtc; }
        }

        public int SourcePlayerId
        {
            get { return _sourcePlayerId; }
        }

        public int TargetPlayerId
        {
            get { return _targetPlayerId; }
        }

        /// <summary>
        /// Needs _text non-null. An instance from GetNew has no text until one is set or
        /// deserialized.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return 18 + _text.Length;
        }

        /// <summary>
        /// Passing null resets the id to int.MinValue. A player added to the context set earlier
        /// stays in it.
        /// </summary>
        public void SetSourcePlayer(PitPlayer value)
        {
            Cache = null;
            
            if (value != null)
            {
                _sourcePlayerId = value.Id;
                _contextObjects.Add(value);
            }
            else
                _sourcePlayerId = int.MinValue;
        }

        public void SetTargetPlayer(PitPlayer value)
        {
            Cache = null;
            
            if (value != null)
            {
                _targetPlayerId = value.Id;
                _contextObjects.Add(value);
            }
            else
                _targetPlayerId = int.MinValue;
        }

        /// <summary>
        /// The timestamp is written as its tick count, and Deserialize rebuilds it with
        /// DateTimeKind.Utc. Field order must match on both sides.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write((byte)_channel);
            data.Write(_text);
            data.Write(_sourcePlayerId);
            data.Write(_targetPlayerId);
            data.Write(_timestampUtc.Ticks);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            _channel = (ChatFilterType)data.GetByte();
            _text = data.GetString();
            _sourcePlayerId = data.GetInt();
            _targetPlayerId = data.GetInt();
            _timestampUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
        }

        /// <summary>
        /// Both ids are looked up even when they are int.MinValue, so the event receives whatever
        /// Players.Get returns for them.
        /// </summary>
        public override void Execute(IPitClient client)
        {
            var source = client.Players.Get(_sourcePlayerId);
            var target = client.Players.Get(_targetPlayerId);

            var eargs = new ShowChatEventArgs(_channel, _text, source, target, _timestampUtc);
            client.FireEvent(eargs);
        }

        /// <summary>
        /// Stamps the message with the current UTC time and adds each non-null context argument.
        /// Source and target ids stay int.MinValue until SetSourcePlayer or SetTargetPlayer is
        /// called.
        /// </summary>
        public static ShowChatCommand Get(ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null, ISbNetSendable contextD = null, ISbNetSendable contextE = null)
        {
            var result = new ShowChatCommand { _channel = channel, _text = text, _timestampUtc = DateTime.UtcNow };

            if (contextA != null)
                result._contextObjects.Add(contextA);

            if (contextB != null)
                result._contextObjects.Add(contextB);

            if (contextC != null)
                result._contextObjects.Add(contextC);

            if (contextD != null)
                result._contextObjects.Add(contextD);

            if (contextE != null)
                result._contextObjects.Add(contextE);

            return result;
        }

        /// <summary>
        /// A blank instance: no text, default channel and timestamp, and both player ids at
        /// int.MinValue.
        /// </summary>
        public static ShowChatCommand GetNew()
        {
            return new ShowChatCommand();
        }
    }
}
