using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Logs whether a web request to google.com succeeds when the object starts.
/// </summary>
[Serializable()]
public class internet : MonoBehaviour
{
    public virtual void Start()
    {
        if (CheckForInternetConnection())
            UnityEngine.Debug.Log("true");
        else
            UnityEngine.Debug.Log("false");
    }

    public virtual void Update()
    {}

    public virtual bool CheckForInternetConnection()
    {
        System.Net.WebClient client = null;
        System.IO.Stream stream = null;
        try
        {
            client = new System.Net.WebClient();
            // Any failure to open the stream, including no network, lands in the catch and returns
            // false. A request still open after 1 s is cancelled and also returns false.
            var open = client.OpenReadTaskAsync("http://www.google.com");
            if (!open.Wait(1000))
            {
                client.CancelAsync();
                return false;
            }
            stream = open.Result;
            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
        finally
        {
            // The finally block runs after the return value is set, so both objects are disposed
            // on success and on failure.
            if (client != null)
            {
                client.Dispose();
            }
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
}
