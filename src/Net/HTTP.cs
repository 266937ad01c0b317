/*
 * Posts JSON requests to one server URL and hands typed replies to callbacks. Send wraps a request
 * object and its rpc value under the keys "rpc" and "msgs", serializes them with LitJson, and
 * starts SendData as a coroutine on this singleton. SendData maps the reply's "msgs" field onto
 * the response type. On a network error it instead builds a response that carries only the error
 * text. The remaining classes are the field shapes serialized in each direction.
 */
using System.Collections;
using System.Text;
using UnityEngine.Networking;
using LitJson;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Net
{
    /// <summary>
    /// http请求
    /// </summary>
    public class HTTP : MonoSingleton<HTTP>
    {
        public string url = "https://api.example/VirusessSynServer/";
        /// <summary>
        /// UnityWebRequest.timeout is measured in seconds.
        /// </summary>
        public int timeOut = 5;

        public IEnumerator SendData<T>(string data, Action<T> callback = null) where T : ResponseData, new()
        {
            using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
            {
                request.timeout = timeOut;
                byte[] postBytes = Encoding.Default.GetBytes(data);
                request.uploadHandler = new UploadHandlerRaw(postBytes);
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json");

                // Yields until the request finishes, and the using block disposes the request once
                // the callback has run.
                yield return request.SendWebRequest();
                if (request.isNetworkError)
                {
                    if (callback != null)
                    {
                        T response = new T
                        {
                            error = request.error
                        };
                        callback(response);
                    }
                }
                else
                {
                    // A reply that is neither a network error nor code 200 invokes no callback, so
                    // the caller receives nothing.
                    if (request.responseCode == 200 && callback != null)
                    {
                        JsonData json = JsonMapper.ToObject(request.downloadHandler.text);
                        // The body must be a JSON object with a "msgs" field, and only that field
                        // is re-serialized and mapped onto T.
                        callback(JsonMapper.ToObject<T>(json["msgs"].ToJson()));
                    }
                }
            }
        }

        public void Send<T>(RPC rpc, RequestData requestData, Action<T> callback = null) where T : ResponseData, new()
        {
            var data = new Dictionary<string, object>
            {
                { "rpc", rpc },
                { "msgs", requestData }
            };
            // Send returns immediately, and the callback runs on a later frame.
            StartCoroutine(SendData<T>(JsonMapper.ToJson(data), callback));
        }
    }

    public class ResponseData
    {
        public string error;
    }

    public class RequestData
    {
    }

    public class LoginRequest : RequestData
    {
        public string deviceID;
        public string avatarUrl;
        public int language;
    }

    public class LoginResponse : ResponseData
    {
        public string deviceID;
        public string nickName;
        public string avatarUrl;
    }

    public class RankRequest : RequestData
    {
        public string deviceID;
        public int rankStart;
        public int rankCount;
        public int type;
        public int language;
    }

    public class RankResponse : ResponseData
    {
        public List<RankInfo> rankLists;
        public int selfIndex;
    }

    public class UpLoadSelfRankRequest : RequestData
    {
        public string deviceID;
        public string coin;
        public long score;
        public int type;
        public int language;
    }

    public class UpLoadSelfRankResponse : ResponseData
    {
        public int rankIndex;
    }
}
