/*
 * Makes blocking HTTP requests with HttpWebRequest. Post sends a UTF-8 form body and Get sends a
 * plain request; both set the same browser-like headers through SetHead and read the reply through
 * GetStr, which unpacks gzip bodies and decodes them as UTF-8. Each call waits on the caller's
 * thread until the whole response is read, and network or HTTP errors come out as the exceptions
 * WebRequest throws.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System.Text;
using System.IO.Compression;
using System;

public class HttpManager
{
	public static string Post (string url, string postDataStr)
	{
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create (url);
		SetHead (request);
		request.ContentType = "application/x-www-form-urlencoded";
		request.Method = "POST";
		// ContentLength must be the byte count, not the character count, because multi-byte UTF-8
		// characters make the two differ.
		byte[] postData = GetEncoding ().GetBytes (postDataStr);
		request.ContentLength = postData.Length;
		Stream stream = request.GetRequestStream ();
		stream.Write (postData, 0, postData.Length);
		stream.Close ();
		HttpWebResponse response = (HttpWebResponse)request.GetResponse ();
		return GetStr (response);
	}
	public static string Get (string url)
	{
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create (url);
		SetHead (request);
		request.Method = "GET";
		HttpWebResponse response = (HttpWebResponse)request.GetResponse ();
		return GetStr (response);
	}
	
	private static void SetHead (HttpWebRequest request)
	{
		request.Accept = "Accept:text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
		request.Headers ["Accept-Language"] = "zh-CN,zh;q=0.";
		request.Headers ["Accept-Charset"] = "GBK,utf-8;q=0.7,*;q=0.3";
		request.UserAgent = "User-Agent:Mozilla/5.0 (Windows NT 5.1) AppleWebKit/535.1 (KHTML, like Gecko) Chrome/14.0.835.202 Safari/535.1";
		request.KeepAlive = true;
	}

	private static string GetStr (HttpWebResponse response)
	{
		Stream stream = response.GetResponseStream ();
		// Wraps the stream only when the server reports gzip encoding, and the check ignores case.
		if (null != response.Headers ["Content-Encoding"] && response.Headers ["Content-Encoding"].ToLower ().Contains ("gzip")) {
			stream = new GZipStream (stream, CompressionMode.Decompress);
		}
		StreamReader reader = new StreamReader (stream, GetEncoding ());
		string t = reader.ReadToEnd ();
		reader.Close ();
		stream.Close ();
		return t;
	}
	
	private static Encoding GetEncoding ()
	{
		return Encoding.UTF8;
	}
	
	public static string UrlEncode (string str)
	{
		return WWW.EscapeURL (str, Encoding.UTF8);
	}
}
