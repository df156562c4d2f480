/*
 * Drives the connection and account flow for the game server client. Login, NewAccount and
 * PasswordReset check their input and pass a PendingAuth object to DoAuth. DoAuth blocks the UI,
 * arms a ten second timeout, and either sends the request at once or creates a client that sends
 * it on the connection event. Message handlers subscribed in OnManagerAwake finish the flow:
 * success runs the request's OnSuccess, and failure or disconnect clears it. Each frame the update
 * pumps the client, enforces the timeout and, while paused, disconnects and later quits after set
 * idle times.
 */
using System;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using NUtility.Shared;
using NUtility.Shared.Network;
using UnityEngine;

/// <summary>
/// Manages the communication with the game server
/// </summary>
public class ClientManager : SbManager<ClientManager>, IPitConsumer, ISbAccountNameProvider
{
	#region Statics

	/// <summary>
	/// Popup body that NewAccount shows when the name fails its check; EmailRules and PasswordRules
	/// serve the matching checks.
	/// </summary>
	private const string AccountNameRules = "Enter a valid Brarator Account name\n\n" +
                                      "This will be your login and forums name\n\n" +
                                      "Name must be 2 to 12 letters or numbers";

	private const string EmailRules = "Enter your email address\n\n" +
                                      "Required for validation and password recovery!\n\n" +
                                      "We NEVER sell user information or send spam!";

	private const string PasswordRules = "- Passwords Rules -\n\n" + 
                                       "At least 7 characters length\n\n" + 
                                       "Requires a number (0 - 9)";

	public static readonly GameType Game;

	/// <summary>
	/// Returns true if you are connected to the game server - However this doesn't mean you are logged in!
	/// You need to request a login (or a new account), when the game server accepts it will send back a packet
	/// containing your player data
	/// </summary>
	public static bool IsConnected
	{
		get { return Instance._client != null && Instance._client.IsConnected; }
	}

    /// <summary>
    /// True while an auth request is pending, from DoAuth until success, failure or Disconnect
    /// clears _auth. The three public entry points refuse new requests while it holds.
    /// </summary>
    public static bool IsConnecting
    {
        get { return Instance._auth != null; }
    }

	/// <summary>
	/// Returns the game server client object - See <see cref="PitClient"/>
	/// </summary>
	public static IPitClient Client
	{
		get { return Instance._client; }
	}

	/// <summary>
	/// Returns your connected player data object - See <see cref="PitPlayer"/>
	/// </summary>
	public static PitPlayer MyPlayer
	{
		// Null whenever no client exists, such as before the first DoAuth or after Disconnect.
		get { return Instance._client == null ? null : Instance._client.MyPlayer; }
	}

	/// <summary>
	/// Returns the <see cref="PitGuild"/> your <see cref="PitPlayer"/> belongs to
	/// </summary>
	public static PitGuild MyGuild
	{
		get
		{
			var mine = MyPlayer;
			return mine == null ? null : mine.Guild;
		}
	}

	/// <summary>
	/// Returns the object containing data for the battle you are about to play or are playing in
	/// </summary>
	public static PitBattle Battle
	{
		get { return Instance._client == null ? null : Instance._client.MyBattle; }
	}

	public static PitDungeon Dungeon
	{
		get { return Instance._client == null ? null : Instance._client.MyDungeon; }
	}

    #endregion

    public bool IsAppPaused { get; private set; }
    /// <summary>
    /// Seconds left before a paused app disconnects. It is set on pause and counted down in
    /// OnManagerUpdate.
    /// </summary>
    public float InactiveDisconnectTime { get; private set; }
    /// <summary>
    /// Seconds a paused app waits before quitting. It only starts counting down once _client is
    /// null.
    /// </summary>
    public float InactiveExitTime { get; private set; }

    /// <summary>
    /// Handed to the purchasing manager as its account name provider; it is an empty string rather
    /// than null before login.
    /// </summary>
    public string AccountName
    {
        get
        {
            var me = MyPlayer;
            return me == null ? String.Empty : me.Name;
        }
    }

    protected override void OnManagerAwake()
    {
        MessageManager.Subscribe<DisconnectEventArgs>(this, OnDisconnect);
        MessageManager.Subscribe<ConnectionSuccessEventArgs>(this, OnConnectionSuccess);
        MessageManager.Subscribe<AuthFailedEventArgs>(this, OnAuthFailed);
        MessageManager.Subscribe<AuthSuccessEventArgs>(this, OnAuthSuccess);
        MessageManager.Subscribe<LoginSuccessEventArgs>(this, OnLoginSuccess);
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
        // Set before Disconnect so that Disconnect returns before changing the game mode or
        // showing popups during destruction.
        _shuttingDown = true;
        Disconnect(SbNetDisconnectReason.Shutdown);
    }

    protected override void OnManagerUpdate()
    {
        // Apply the AccountNameProvider to a block we won't create until now
        if (SbIapManager.Instance != null)
        {
            // Assigned every frame because the purchasing manager may not exist yet when this
            // manager wakes.
            SbIapManager.Instance.AccountNameProvider = this;
        }

        // Runs before the load check below, so idle handling continues during loads. On mobile,
        // for example, 120 seconds of accumulated deltaTime lead to a disconnect, then 300 more
        // seconds lead to Application.Quit.
        if (IsAppPaused)
        {
            if (InactiveDisconnectTime > 0f)
            {
                InactiveDisconnectTime -= Time.deltaTime;
            }
            else if (_client != null)
            {
                Debug.Log("ClientManager.OnManagerUpdate - Disconnecting inactive client");
                Disconnect(SbNetDisconnectReason.Inactive);
            }
            else if (InactiveExitTime > 0f)
            {
                InactiveExitTime -= Time.deltaTime;
            }
            else
            {
                Debug.Log("ClientManager.OnManagerUpdate - Application.Quit inactive client");
                Application.Quit();
            }
        }

        // While a load is pending, the auth timeout is not checked and the client is not updated.
        if (UiManager.IsLoadPending)
        {
             return;
        }

        // Check if we have take too long to connect
        if (_auth != null && Time.time >= _authTimeout)
        {
            // Disconnecting with TimedOut clears _auth, disarms the timeout and shows the
            // connection failed popup.
            Disconnect(SbNetDisconnectReason.TimedOut);
        }

        if (_client != null)
        {
            _client.OnUpdate();
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        Debug.Log("ClientManager.OnApplicationPause " + isPaused);

        IsAppPaused = isPaused;
        if (IsAppPaused)
        {
            // Idle limits in seconds are 120 and 300 on mobile, and 1200 and 3600 elsewhere.
            InactiveDisconnectTime = SbConfigManager.IS_MOBILE ? 120f : 1200f;
            InactiveExitTime = SbConfigManager.IS_MOBILE ? 300f : 3600f;
        }
        else
        {
            // While running, both limits sit at Single.MaxValue; they only matter while
            // IsAppPaused is true.
            InactiveDisconnectTime = Single.MaxValue;
            InactiveExitTime = Single.MaxValue;
        }
    }

    /// <summary>
    /// Base for the three auth requests. DoAuth stores one in _auth, Execute sends it to a
    /// connected client, and OnAuthSuccess calls OnSuccess. StatusText is the blocking popup text
    /// and also appears in ToString for logging.
    /// </summary>
    abstract class PendingAuth
    {
        public string DeviceId;
        public string DeviceInfo;

        public abstract string StatusText { get; }
        public abstract void Execute(IPitClient client);
        public abstract void OnSuccess();

        public override string ToString()
        {
            return GetType().Name + " " + StatusText;
        }
    }

    class PendingLogin : PendingAuth
    {
        public string AccountName;
        public string Password;

        public override string StatusText { get { return "Logging in..."; } }

        public override void Execute(IPitClient client)
        {
            client.DoLogin(AccountName, Password, DeviceId, DeviceInfo);
        }

        public override void OnSuccess()
        {
            // Records a completed login: it increments the login count, remembers the account
            // name, and stores the password only when RememberPassword is set, otherwise saving
            // null.
            var login = SbConfigManager.GetLoginConfig();
            login.TotalLogins++;
            login.LastName = AccountName;
            SbConfigManager.Save();
            SbConfigManager.SaveLastPassword(login.RememberPassword ? Password : null);
        }
    }

    class PendingCreate : PendingAuth
    {
        public string AccountName;
        public string Password;
        public string Email;

        public override string StatusText { get { return "Creating new account..."; } }

        public override void Execute(IPitClient client)
        {
            client.DoCreateAccount(AccountName, Password, Email, DeviceId, DeviceInfo);
        }

        public override void OnSuccess()
        {
            // Same persistence as a login, except that TotalLogins is not incremented.
            var login = SbConfigManager.GetLoginConfig();
            login.LastName = AccountName;
            SbConfigManager.Save();
            SbConfigManager.SaveLastPassword(login.RememberPassword ? Password : null);

            // Set the Message of the Day credentials
            var motd = PanelManager.GetPanel<MotdPanel>();
            // Copies the new credentials into the message of the day panel when that panel exists.
            if (motd != null)
            {
                motd.AccountText = AccountName;
                motd.PasswordText = Password;
            }
        }
    }

    class PendingReset : PendingAuth
    {
        public string Email;

        public override string StatusText { get { return "Requesting password reset..."; } }

        public override void Execute(IPitClient client)
        {
            client.DoResetPassword(Email, DeviceId, DeviceInfo);
        }

        /// <summary>
        /// A reset request needs no local follow-up; OnAuthSuccess still unblocks the UI and hides
        /// the reset panel.
        /// </summary>
        public override void OnSuccess()
        {
        }
    }

    IPitClient _client;
    PendingAuth _auth;
    bool _shuttingDown;
    /// <summary>
    /// Single.MaxValue means no timeout is armed, since Time.time never reaches it.
    /// </summary>
    float _authTimeout = Single.MaxValue;

    void DoAuth(PendingAuth auth)
    {
        Debug.Log("ClientManager.DoAuth: " + auth);
        // OnAuthSuccess and OnAuthFailed are what unblock the UI again.
        PopupManager.BlockUi(auth.StatusText, String.Empty);
        _auth = auth;
        // Ten second deadline checked in OnManagerUpdate. For example, a request made at Time.time
        // 42 times out once Time.time reaches 52.
        _authTimeout = Time.time + 10f;
        if (!IsConnected)
        {
            Debug.Log("ClientManager.DoAuth: Not Connected -- Creating new client");
            var config = SbConfigManager.Instance;
            if (config == null)
            {
                throw new Exception("SbConfigManager is null");
            }

            var server = config.LiveServerIp;
            var port = config.LiveServerPort;
            // A new client does not receive the request here; OnConnectionSuccess executes the
            // stored _auth once the connection event arrives.
            _client = new PitClient(SbLogManager.GetLogger(), this, server, port);
        }
        else
        {
            Debug.Log("ClientManager.DoAuth: Already Connected -- Executing auth request");
            auth.Execute(_client);
        }
    }

    public void Login(string accountName, string password)
    {
        if (IsConnecting)
        {
            Debug.Log("ClientManager.Login FAILED - IsConnecting");
            return;
        }

        Debug.Log("ClientManager.Login");

        // The login field accepts either an email or an account name. The checks run in order and
        // only the first failure is shown.
        if (!accountName.IsEmail() && !accountName.IsValidBraratorAccount())
        {
            PopupManager.Show("Invalid Account Name", "Enter your Brarator Account Name or Email\n\n" +
                "Use 'New Account' if you don't have one");
        }
        else if (!password.IsValidBraratorPassword())
        {
            PopupManager.Show("Invalid Password", "Enter a valid Brarator Account and Password\n\n" +
                "Use 'New Account' if you don't have one");
        }
        else
        {
            DoAuth(new PendingLogin
            {
                AccountName = accountName,
                Password = password,
                DeviceId = SbConfigManager.DeviceId,
                DeviceInfo = SbConfigManager.DeviceInfo
            });
        }
    }

    public void NewAccount(string accountName, string password1, string password2, string email)
    {
        if (IsConnecting)
        {
            Debug.Log("ClientManager.NewAccount FAILED - IsConnecting");
            return;
        }

        Debug.Log("ClientManager.NewAccount");

        if (!accountName.IsValidBraratorAccount())
        {
            PopupManager.Show("Invalid Account Name", AccountNameRules);
        }
        else if (String.IsNullOrEmpty(email) || !email.Contains("@") || email.Length < 5)
        {
            PopupManager.Show("Invalid Email", EmailRules);
        }
        else if (!password1.IsValidBraratorPassword())
        {
            PopupManager.Show("Invalid Password", PasswordRules);
        }
        else if (!String.Equals(password1, password2))
        {
            // The passwords are compared only after password1 passes validation, so password2 is
            // never validated on its own.
            PopupManager.Show("Password Match Fail", "The entered passwords do not match!");
        }
        else
        {
            DoAuth(new PendingCreate
            {
                AccountName = accountName,
                Password = password1,
                Email = email,
                DeviceId = SbConfigManager.DeviceId,
                DeviceInfo = SbConfigManager.DeviceInfo
            });
        }
    }

    public void PasswordReset(string email)
    {
        if (IsConnecting)
        {
            Debug.Log("ClientManager.PasswordReset FAILED - IsConnecting");
            return;
        }

        Debug.Log("ClientManager.PasswordReset");

        // Uses the same minimal email test as NewAccount.
        if (String.IsNullOrEmpty(email) || !email.Contains("@") || email.Length < 5)
        {
            PopupManager.Show("Invalid Email", "Enter an email linked to an existing account\n\n" +
                "Use 'New Account' if you don't have one");
        }
        else
        {
            DoAuth(new PendingReset
            {
                Email = email,
                DeviceId = SbConfigManager.DeviceId,
                DeviceInfo = SbConfigManager.DeviceInfo
            });
        }
    }

    #region IPitConsumer

    /// <summary>
    /// Called by the client for game events. An exception thrown while publishing to subscribers is
    /// logged here instead of propagating back into the client.
    /// </summary>
    public void FireEvent(GameEventArgs e)
    {
        try
        {
            MessageManager.Publish(e);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public void Disconnect(SbNetDisconnectReason reason)
    {
        Debug.Log("ClientManager.CloseConnection(" + reason + ")");
        // _client is cleared before calling into the old client, so a re-entrant Disconnect, such
        // as one reached through OnDisconnect, finds no client and does not disconnect it twice.
        var client = _client;
        _client = null;
        if (client != null)
        {
            client.Disconnect(reason);
        }
        // Clearing _auth ends IsConnecting and the timeout, so a new Login, NewAccount or
        // PasswordReset can start.
        _auth = null;
        _authTimeout = Single.MaxValue;

        if (_shuttingDown)
        {
            return;
        }

        UiManager.SetUpdateGameMode();

        switch (reason)
        {
            case SbNetDisconnectReason.Shutdown:
            case SbNetDisconnectReason.BlankReason:
            // LoginFailed shows nothing here because OnAuthFailed has already shown the server's
            // message; Shutdown and BlankReason are also silent.
            case SbNetDisconnectReason.LoginFailed:
                break;

            case SbNetDisconnectReason.TimedOut:
            case SbNetDisconnectReason.ConnectTimeout:
                PopupManager.Show("Connection Failed", "Could not find the server!\n\n" +
                    "Check your network connection!");
                break;

            case SbNetDisconnectReason.ConnectionFailed:
            case SbNetDisconnectReason.ServerNetworkVersionDifferent:
                PopupManager.Show("Client Version Mismatch", "Your client is out of date!\n" +
                    "You must update first before playing!\n\n" +
                    "(Visit www.downloads.example for download links)");
                break;

            // Any other reason shows a generic popup that names the reason.
            default:
                var title = "Disconnected";
                var message = "Connection to the server lost!\n\n" +
                    "(Reason: " + reason + ")";
                PopupManager.Show(title, message);
                break;
        }
    }

    void OnDisconnect(DisconnectEventArgs e)
    {
        Disconnect(e.Reason);
    }

    void OnConnectionSuccess(ConnectionSuccessEventArgs e)
    {
        Debug.Log("ClientManager.OnConnectionSuccess");
        // Sends the request that DoAuth stored when it had to create a new client.
        _auth.Execute(_client);
    }

    void OnAuthFailed(AuthFailedEventArgs e)
    {
        Debug.Log("ClientManager.OnAuthFailed");
        // _auth is cleared and the server message shown before Disconnect, which then adds no
        // popup of its own for LoginFailed.
        _auth = null;
        PopupManager.UnblockUi();
        PopupManager.Show("Brarator Account", e.Message);
        Disconnect(SbNetDisconnectReason.LoginFailed);
    }

    void OnAuthSuccess(AuthSuccessEventArgs e)
    {
        Debug.Log("ClientManager.OnAuthSuccess");

        if (_auth != null)
        {
            // Runs only when a request is still pending; OnSuccess persists whatever that request
            // needs.
            _auth.OnSuccess();
            _auth = null;
        }

        PopupManager.UnblockUi();

        // Title can be null if this is MOTD
        if (!String.IsNullOrEmpty(e.Message))
        {
            // An empty message shows no popup.
            PopupManager.Show("Success", e.Message);
        }

        // Hide either the NewAccount or ResetPasswordPanel
        // No biggie if its not visible
        var newPanel = PanelManager.GetPanel<NewAccountPanel>();
        // Each panel is hidden only if it exists and is active, so either one may be absent.
        if (newPanel != null && newPanel.isActiveAndEnabled)
        {
            newPanel.Hide();
        }

        var resetPanel = PanelManager.GetPanel<ResetPasswordPanel>();
        if (resetPanel != null && resetPanel.isActiveAndEnabled)
        {
            resetPanel.Hide();
        }
    }

    void OnLoginSuccess(LoginSuccessEventArgs e)
    {
        Debug.Log("ClientManager.OnLoginSuccess");
        UiManager.SetUpdateGameMode();
    }

    #endregion
}
