using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// URLからパラメータ(JSON文字列)を取得する通信クラス
/// </summary>
public class URLNetworkManager : SingletonBehaviourBase<URLNetworkManager>
{
    public enum ResultCode
    {
        Success,
        ErrorTimeout,
        ErrorOther,
    }

    // タイムアウト(秒)
    [SerializeField]
    private int timeout = 10;

    /// <summary>
    /// Calls callback once per request. On failure it passes request.error instead of the body, and
    /// a timeout is recognised only by that error text.
    /// </summary>
    public IEnumerator GetParameterFromUrl(string url, Action<string, ResultCode> callback)
    {
        using UnityWebRequest request = UnityWebRequest.Get(url);
        request.timeout = timeout;
        yield return request.SendWebRequest();

        if (request.error == "timeout")
        {
            callback(request.error, ResultCode.ErrorTimeout);
        }
        else if (request.isNetworkError || request.isHttpError)
        {
            callback(request.error, ResultCode.ErrorOther);
        }
        else
        {
            callback(request.downloadHandler.text, ResultCode.Success);
        }
    }
}
