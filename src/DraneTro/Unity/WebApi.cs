using DraneTro.Async;
using UnityEngine.Networking;

namespace DraneTro.Unity
{
    /// <summary>
    /// Plain HTTP calls on UnityWebRequest, answered as futures on the game thread.
    /// </summary>
    public static class WebApi
    {
        #region Calls

        /// <summary>
        /// GETs url and completes with the body text. Fails with WebException when there is no
        /// answer, HttpWebException when the answer has an error status.
        /// </summary>
        public static Future<string> GetString(string url)
        {
            return Send(UnityWebRequest.Get(url))
                .Then(request => Future.Value(ReadText(url, request)));
        }

        /// <summary>
        /// Sends the request; completes with it once it is done, whatever the outcome.
        /// </summary>
        internal static Future<UnityWebRequest> Send(UnityWebRequest request)
        {
            var completer = new Completer<UnityWebRequest>();
            request.SendWebRequest().completed += operation => completer.Complete(request);
            return completer.future;
        }

        /// <summary>
        /// The body of a finished request, which it disposes; throws WebException or
        /// HttpWebException for a failed one.
        /// </summary>
        internal static string ReadText(string url, UnityWebRequest request)
        {
            using (request)
            {
                if (request.isNetworkError)
                    throw new WebException(url, request.error);
                if (request.isHttpError)
                    throw new HttpWebException(url, request.responseCode, request.error);
                return request.downloadHandler.text;
            }
        }

        #endregion
    }
}
