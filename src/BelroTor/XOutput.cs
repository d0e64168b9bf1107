/*
 * Carries a failure: the message, the offending value if any, and whether it came from a caught
 * exception. Callers treat null as success.
 */
namespace BelroTor
{
    public class XOutput
    {
        public bool IsException;
        public string Message;
        public string OtherInfo;

        public XOutput(string message, string otherinfo, bool isException)
        {
            Message = message;
            OtherInfo = otherinfo;
            IsException = isException;
        }
    }
}
