/*
 * Holds a player's banned flag and reward tier and calls OnChanged only when one of them really
 * changes. When sent, the owning player goes to the session first, followed by a reused
 * SetPlayerModStatusCommand filled from this object.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;


namespace ThePit.Logic.Players
{
	public class PlayerModStatus : SbNetSendable
	{
		private bool _banned;
		private DireRewardTier _rewardTier;
		private SetPlayerModStatusCommand _command;





		public bool Banned {
			get {
				return _banned;
			}
			set {
				// Assigning the current value does nothing, so OnChanged fires only on real
				// changes; RewardTier follows the same rule.
				if (_banned == value) {
					return;
				}
				_banned = value;
				OnChanged();
			}
		}

		public DireRewardTier RewardTier {
			get {
				return _rewardTier;
			}
			set {
				if (_rewardTier == value) {
					return;
				}
				_rewardTier = value;
				OnChanged();
			}
		}


		public readonly PitPlayer Player;



		public PlayerModStatus(PitPlayer player)
		{
			Player = player;
		}


		protected override void PreSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
		{
			// Sends the owning Player ahead of this status, passing the same tested set along.
			Player.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
		{
		}

		protected override ISbNetCommand GetNetCommand()
		{
			if(_command == null) {
				_command = new SetPlayerModStatusCommand();
			}
			// One command is created on first use and refilled on every call, so it holds the
			// current fields only until the next call.
			_command.Set(this);
			return _command;
		}
	}
}
