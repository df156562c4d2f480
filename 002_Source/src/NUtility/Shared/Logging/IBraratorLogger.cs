using System;

namespace NUtility.Shared.Logging
{
    public interface IBraratorLogger
    {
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
