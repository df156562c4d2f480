/*
 * Base for named, numbered game objects that can be sent over the network. Setting Id rebuilds the
 * cached chat link and armory URL and raises OnChanged, ToString returns that chat link, and each
 * subclass lists the event channels it belongs to.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Events;

namespace ThePit.Logic
{
	public abstract class PitObject : SbNetSendable
	{
		private int _id;
		private string _name;

		private string _chatLink;
		private string _armoryUrl;

		public abstract IEnumerable<GameEventChannel> EventChannels { get; }

		public int Id
		{
			get => _id;
			set
			{
				if (_id == value)
					return;

				if (_id == int.MinValue)
					throw new System.Exception("ID cannot be Int32.MinValue -- This is used as null");

				_id = value;
				_chatLink = ChatLinkHelper.GetLink(this);
				_armoryUrl = ArmoryUrlHelper.GetLink(this);

				OnChanged();
			}
		}
		public string Name
		{
			get => _name;
			set
			{
				if (_name == value)
					return;

				_name = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Example: the chat link followed by the name in parentheses.
		/// </summary>
		public string LogIdentity => _chatLink + "(" + _name + ")";

		public virtual string ChatLink => _chatLink;

		public virtual string ArmoryUrl => _armoryUrl;

		protected PitObject() { }

		/// <summary>
		/// Assigns through the setters, so the link and URL are built and change notifications are
		/// raised during construction.
		/// </summary>
		protected PitObject(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public override string ToString()
		{
			return _chatLink;
		}
	}
}
