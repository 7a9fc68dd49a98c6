// Stand-in for BestHTTP's HTTPResponse: the status, reason phrase and body of a reply that arrived.
// Data and DataAsText are null when the reply had no body.
using System.Text;

namespace BestHTTP
{
    public sealed class HTTPResponse
    {
        string m_Text;

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        public string DataAsText => Data == null ? null : m_Text ??= Encoding.UTF8.GetString(Data);

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data != null && data.Length > 0 ? data : null;
        }
    }
}
