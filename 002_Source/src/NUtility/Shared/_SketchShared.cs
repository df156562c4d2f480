// TEMPORARY API surface (from the gap-list sketch); each type moves to its own file with a real body, then this file is deleted.
using System; using System.Collections.Generic; using System.Text;
namespace NUtility.Shared.Logging {
  public interface IBraratorLogger {
    bool Debug => false;
    void I(object sender, string callerMethodName, string log);
    void I(string senderTag, string callerMethodName, string log);
    void D(object sender, string callerMethodName, string log);
    void D(string senderTag, string callerMethodName, string log);
    void W(object sender, string callerMethodName, string log);
    void W(string senderTag, string callerMethodName, string log);
    void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true);
    void E(string senderTag, string callerMethodName, Exception ex, bool sendEmail = true);
    void E(object sender, string callerMethodName, string log, bool sendEmail = true);
    void E(string senderTag, string callerMethodName, string log, bool sendEmail = true);
  }
}
namespace NUtility.Shared {
  public class EnumValueException : Exception { public EnumValueException() {} public EnumValueException(string m) : base(m) {} }
  public static class EnumUtil { public static IEnumerable<T> GetValues<T>(params T[] exclude) where T : struct, Enum => throw null; }
  public static class NFloat { public static bool IsNearZero(float v) => throw null; public static bool NearEquals(float a, float b) => throw null; }
  public class SbRandom { public SbRandom() {} public SbRandom(int seed) {} public int Next() => 0; public int Next(int max) => 0; public int Next(int min, int max) => 0; public bool NextBool() => false; }
  public static class RNG { public static SbRandom R => null; public static bool Coin() => false; public static T Random<T>(IList<T> values) => default; }
  public static class StringBuilderPool { public static StringBuilder Pop(int capacity) => null; public static void Recycle(StringBuilder sb) {} }
  public static class RegexHelper {
    public static string StripToAlphaNumeric(string s) => s; public static string StripToAlphaNumeric(string s, bool allowSpaces) => s;
    public static string StripToAlphaNumeric(string s, bool allowSpaces, bool b2) => s; public static string StripToAlphaNumericSpecial(string s, bool a, bool b) => s;
    public static string StripMarkup(string s) => s; public static string StripDoubleSpaces(string s) => s; public static string GetAlphaNumeric(string s, bool allowSpaces) => s;
    public static bool ContainsNonAlpha(string s, bool sp) => false; public static bool ContainsNonAlphaNumeric(string s, bool sp) => false;
    public static bool ContainsNonAlphaNonSpecial(string s, bool sp) => false; public static bool ContainsNonAlphaNumericNonSpecial(string s, bool sp) => false; }
  public static class ProfanityFilter { public static string Clean(string s) => s; public static bool Contains(string s) => false; }
  public interface INCompressionProvider { byte[] Compress(byte[] d); byte[] Compress(byte[] d, int length); byte[] Decompress(byte[] d); byte[] Decompress(byte[] d, int length); }
  public interface INSerializeProvider { void Serialize(object o, out byte[] data, out int length); object Deserialize(byte[] data); }
  public class NBinarySerializer : INSerializeProvider { public void Serialize(object o, out byte[] data, out int length) { data = null; length = 0; } public object Deserialize(byte[] data) => null; }
}
