/*
 * Sends HTTP requests through Unity coroutines and reports each outcome through a success or
 * failure callback. Request turns an HTTPRequest into a TimeoutableWWW, gives it the component's
 * timeout, and starts Connecting, which waits on it and then picks the callback. GET parameters
 * become a query string and POST bodies are sent as UTF-8 bytes. The component whose Awake ran
 * last is the one held in the static Instance field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Match3.Foundation.Base.ServiceLocating;
using UnityEngine;
using Match3.Network;

namespace Match3.Network 
{
    public class UnityServerConnection : MonoBehaviour, ServerConnection, Service
    {

        /// <summary>
        /// Seconds, compared with summed Time.deltaTime; it is copied into each request when it
        /// starts, so SetTimeOut only affects later requests.
        /// </summary>
        [SerializeField] private float timeOut;

        public const string TIME_OUT_ERROR_MESSAGE = "Timeout";
        public static UnityServerConnection Instance;


        [SerializeField] private TextAsset mockRequestData;

        private void Awake()
        {
            Instance = this;
        }

        public void SetTimeOut(float timeOut)
        {
            this.timeOut = timeOut;
        }

        public void Request(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure)
        {
            var www = CreateWWWFrom(request);
            www.SetTimeOut(timeOut);
            StartCoroutine(Connecting(www, onSuccess, onFailure));
        }

        private TimeoutableWWW CreateWWWFrom(HTTPRequest request)
        {
            // Only GET and POST are handled; any other request type returns null.
            switch (request.requestType)
            {
                case HTTPRequestType.GET:
                    {
                        var formatedParameters = FormatedParameters(request.parameters);
                        return new TimeoutableWWW(request.url + formatedParameters, null, request.headers);
                    }
                case HTTPRequestType.POST:
                    {
                        // Encoding.UTF8.GetBytes throws on a null body.
                        var bodyBytes = Encoding.UTF8.GetBytes(request.body);
                        return new TimeoutableWWW(request.url, bodyBytes, request.headers);
                    }
            } return null;
        }

        private string FormatedParameters(Dictionary<string, string> parameters)
        {
            if (parameters.Count == 0)
            {
                return "";
            }

            // Keys and values are appended in dictionary order without URL escaping; for example
            // {a:1, b:2} becomes "?a=1&b=2" once the trailing '&' is cut.
            var stringBuilder = new StringBuilder("?");
            foreach (var parameter in parameters)
            {
                stringBuilder.Append(parameter.Key);
                stringBuilder.Append("=");
                stringBuilder.Append(parameter.Value);
                stringBuilder.Append("&");
            }

            stringBuilder.Length--;
            return stringBuilder.ToString();
        }
        
        private IEnumerator Connecting(TimeoutableWWW request, Action<string> successCallback, Action<string> failCallback)
        {
            yield return request;
            // Checked first, so a request that hit the time limit always reports "Timeout"
            // whatever its error field holds.
            if (request.IsTimeOuted)
            {
                Debug.LogErrorFormat("Error: {0}", TIME_OUT_ERROR_MESSAGE);
                failCallback(TIME_OUT_ERROR_MESSAGE);
            }
            else if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogErrorFormat("Error: {0}", request.error);
                // On an HTTP error the failure callback gets the response text, while the error
                // string itself is only logged.
                failCallback(request.text);
            }
            else
            {
                successCallback(request.text);
            }
        }

        public string GetMockRequestData() => mockRequestData.text;
    }
}
