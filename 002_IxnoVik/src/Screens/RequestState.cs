using System.Net;
using System.Text;

namespace IxnoVik.Screens
{
    /// <summary>
    /// Carries a leaderboard web request through its asynchronous callbacks: the request itself,
    /// and for a POST the form data that GetDataStreamCallback writes into the request stream.
    /// </summary>
    public class RequestState
    {
        public WebRequest Request;
        public StringBuilder RequestData;

        public RequestState()
        {
            Request = null;
            RequestData = new StringBuilder("");
        }
    }
}
