// TEMPORARY API surface (from the gap-list sketch); each type moves to its own file with a real body, then this file is deleted.
using System; using System.Collections.Generic; using System.Net.Sockets; using NUtility.Shared.Logging;
namespace NUtility.Shared.Network {
  using NUtility.Shared;
  public enum SbNetDisconnectReason { Unknown, BlankReason, Shutdown, Disposed, Purposefully, Obsolete, Inactive, TimedOut, ConnectTimeout, ConnectionFailed, ServerDeniedConnection, ServerNetworkVersionDifferent, LoginFailed, InternalError }
  public interface IBinaryBuffer {
    void Set(byte[] data, int offset);
    void Write(bool v); void Write(byte v); void Write(sbyte v); void Write(short v); void Write(int v); void Write(long v); void Write(float v);
    void Write(string v); void Write(byte[] v); void Write(int[] v); void WriteLongString(string v);
    bool GetBool(); byte GetByte(); sbyte GetSByte(); short GetShort(); int GetInt(); long GetLong(); float GetFloat();
    string GetString(); string GetLongString(); byte[] GetBytes(); int[] GetIntArray();
  }
  public class BinaryBuffer : IBinaryBuffer {
    public void Set(byte[] data, int offset) {}
    public void Write(bool v) {} public void Write(byte v) {} public void Write(sbyte v) {} public void Write(short v) {} public void Write(int v) {} public void Write(long v) {} public void Write(float v) {}
    public void Write(string v) {} public void Write(byte[] v) {} public void Write(int[] v) {} public void WriteLongString(string v) {}
    public bool GetBool() => false; public byte GetByte() => 0; public sbyte GetSByte() => 0; public short GetShort() => 0; public int GetInt() => 0; public long GetLong() => 0; public float GetFloat() => 0;
    public string GetString() => null; public string GetLongString() => null; public byte[] GetBytes() => null; public int[] GetIntArray() => null;
  }
  public interface ISbSerializable { void Serialize(IBinaryBuffer data); void Deserialize(IBinaryBuffer data); }
  public interface ISbNetCommand : ISbSerializable { byte TypeIdentityByte { get; } HashSet<ISbNetSendable> ContextObjects { get; } }
  public interface ISbNetSendable { void SendTo(ISbServerSession session, HashSet<ISbNetSendable> tested); }
  public interface ISbCommandFactory { SbNetCommand Create(byte typeByte); }
  public abstract class SbNetCommand : ISbNetCommand {
    public abstract byte TypeIdentityByte { get; }
    public byte[] Cache { get; set; }
    public virtual HashSet<ISbNetSendable> ContextObjects => null;
    protected abstract int GetCacheBufferSize();
    public abstract void Serialize(IBinaryBuffer data);
    public abstract void Deserialize(IBinaryBuffer data);
    public virtual void Recycle() {}
    public static SbNetCommand Create(ISbCommandFactory factory, IBinaryBuffer buffer) => null;
  }
  public abstract class SbNetSendable : SbMutable, ISbNetSendable {
    public void SendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) {}
    protected virtual void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) {}
    protected virtual void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) {}
    protected abstract ISbNetCommand GetNetCommand();
  }
  public interface ISbNetSession { bool IsConnected { get; } int Ping { get; } string RemoteIdentity { get; } void Send(ISbNetCommand command); void Disconnect(SbNetDisconnectReason reason); }
  public interface ISbServerSession : ISbNetSession { void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested); void Send(ISbNetSendable value); bool IsOwner(ISbNetSendable obj); }
  public abstract class SbClientSession : ISbNetSession {
    protected SbClientSession(IBraratorLogger logger, Socket socket, bool flag, int maxMessageSize) {}
    public bool IsConnected => false; public int Ping => -1; public string RemoteIdentity => null;
    public void Send(ISbNetCommand command) {} public void Send(byte[] data, int length) {} public void Disconnect(SbNetDisconnectReason reason) {}
    protected abstract void OnData(byte[] data); protected abstract void OnDisconnect(SbNetDisconnectReason reason);
  }
  public delegate void TcpConnectFailed(out bool retry);
  public class TcpConnector {
    public TcpConnector(IBraratorLogger logger, Action<Socket> onSuccess, TcpConnectFailed onFailed, string host, int port, int timeoutMs) {}
    public void Connect() {}
    public static TcpConnector Connect(IBraratorLogger logger, Action<Socket, TcpConnector> onSuccess, Action<TcpConnector> onFailed, string host, int port, int timeoutMs) => null;
  }
}
namespace NUtility.Shared {
  public static class NCrypt { public static byte[] Serialize(string[] values) => null; public static string[] Deserialize(byte[] blob) => null; }
  public abstract class SbHashedObject {}
  public abstract class SbMutable { public int LastChangedId { get; private set; } protected virtual void OnChanged() {} }
}
