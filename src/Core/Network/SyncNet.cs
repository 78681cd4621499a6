/*
 * Sends one blocking POST and turns the encrypted reply into text and a status. The caller sets
 * URL, SendData and optionally SessionId or extra headers, calls Post, then reads State,
 * ResponseBody and ResponseHeaders. Post converts the payload to UTF-8, then Base64, then encrypts
 * it with AESEncryption under the fixed system id and key, and wraps the result in a one-field
 * JSON object. It adds User-Id, an MD5 Signature built from UID and UUID, and Session-Id when one
 * is set. On HTTP 200 it copies the response headers and, for a text/json reply, reverses the
 * encryption to fill ResponseBody. The m_IsBusy flag makes overlapping calls return at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;

using Core.Base;
using Core;
using VisEncRyption;

namespace Core.Network
{
	public class SyncNet
	{
		/// <summary>
		/// These two constants are the fallback identity used by init, and also the fixed id and
		/// key pair used for AES on every request and response, whatever UID is set.
		/// </summary>
		private const string k_SYS_USER_ID = "100000000001";
		private const string k_SYS_PUB_KEY = "YOUR_SYS_PUB_KEY";

		public enum eNetState
		{
			OK,
			Error,
			TimeOut,
		}
		
		/// <summary>
		/// Defaults to OK, the first enum value, before any Post has run, so it only means
		/// something after a call.
		/// </summary>
		private eNetState mState;
		
		private bool      m_IsBusy;
		private string    m_UID;
		private string    m_UUID;
		
		private Dictionary<string, string> Headers;
		private Dictionary<string, string> _responseHeaders;
		private string                     _responseBody;
		/// <summary>
		/// Given in seconds; Post multiplies it by 1000 for WebRequest.Timeout, so 12 becomes 12000
		/// ms.
		/// </summary>
		private int m_TimeoutSec = 12;
	
		/// <summary>
		/// Non-empty arguments are stored before init runs, so init's fallbacks only fill fields
		/// still left null or empty.
		/// </summary>
		public SyncNet(string user_id = null, string uuid = null)
		{
			if(!String.IsNullOrEmpty(user_id))
			{
				m_UID = user_id;
			}
			if(!String.IsNullOrEmpty(uuid))
			{
				m_UUID = uuid;
			}
			
			init();
		}

		public Dictionary<string, string> ResponseHeaders{
			get{ return _responseHeaders; } 
		}

		public string ResponseBody{
			get{ return _responseBody; } 
		}

		public bool IsBusy{
			get{ return m_IsBusy; } 
		}

		string mUrl = string.Empty;
		public string URL{
			set{ mUrl = value; }
		}

		public string SetUID{
			set{ m_UID = value; }
		}
		public string SetUUID{
			set{ m_UUID = value; }
		}
		string mSendData = string.Empty;
		public string SendData{
			set{ mSendData = value; }
		}
		string mSessionId = string.Empty;
		public string SessionId{
			set{ mSessionId = value; }
		}

		public eNetState State{
			get{ return mState; } 
			private set{ mState = value; }
		}

		/// <summary>
		/// The first value wins and a key already present is left as it is, though Post later
		/// overwrites User-Id, Signature and Session-Id through the indexer.
		/// </summary>
		public void AddHeader(string key, string value)
		{
			if(!Headers.ContainsKey(key)) 
			{
				Headers.Add(key, value);
			}
		}
	
		/// <summary>
		/// The constructor calls this; a later call drops custom headers, stored response headers
		/// and send data and clears the busy flag, but keeps UID, UUID, URL, session id and the
		/// last ResponseBody.
		/// </summary>
		public void init()
		{
			Headers = new Dictionary<string, string>();
			if(Headers.Count > 0) 
			{
				Headers.Clear();
			}
			_responseHeaders = new Dictionary<string, string>();
			if(_responseHeaders.Count > 0) 
			{
				_responseHeaders.Clear();
			}
	
			mSendData = String.Empty;

			m_IsBusy = false;

			if(String.IsNullOrEmpty(m_UID))
			{
				m_UID = k_SYS_USER_ID;
			}
			if(String.IsNullOrEmpty(m_UUID))
			{
				m_UUID = k_SYS_PUB_KEY;
			}
		}
	
		public void Post()
		{
			// While a call is in progress this returns without doing anything; m_IsBusy is cleared
			// at the end of the try block and in each catch.
			if(m_IsBusy) return;
	
			m_IsBusy = true;
	
			if(Utiles.debug)
			{
				Debug.Log("url = " + mUrl);
				Debug.Log("sendData = " + mSendData);
			}

			if(Utiles.debug)
			{
				Debug.Log ("userId=" + m_UID);
			}

			// The system user is sent with an empty User-Id value; any other UID is sent as it is.
			if(m_UID != k_SYS_USER_ID)
			{
				Headers["User-Id"] = m_UID;
			}
			else
			{
				Headers["User-Id"] = String.Empty;
			}

			// The signature is recomputed on every call from the current UID and UUID.
			Headers["Signature"] = makeSignature(m_UID, m_UUID);

			byte[] byteArray = Encoding.UTF8.GetBytes(mSendData);

			// The payload goes text, then UTF-8 bytes, then Base64, then AES, and the response is
			// unwound in the reverse order below.
			string body = Convert.ToBase64String(byteArray);
			string enc_str = AESEncryption.AES_encrypt(k_SYS_USER_ID, k_SYS_PUB_KEY, body);
			if(!String.IsNullOrEmpty(mSessionId))
			{
				Headers["Session-Id"] = mSessionId;
			}
			HttpWebResponse response = null;
			try
			{
				WebRequest request = WebRequest.Create(mUrl);
				request.Timeout = m_TimeoutSec * 1000;

				// Every stored header is sent, empty ones included; the debug log skips empty
				// values and masks Signature and Session-Id.
				foreach (string key in Headers.Keys)
				{
					if(Utiles.debug && !String.IsNullOrEmpty(Headers[key]))
					{
						bool isSecret = key == "Signature" || key == "Session-Id";
						Debug.Log (key + ":" + (isSecret ? "***" : Headers[key]));
					}
					request.Headers.Add(key, Headers[key]);
				}
	        	request.ContentType = "text/json";
				request.Method = "POST";
				
				using (var streamWriter = new StreamWriter(request.GetRequestStream()))
				{
					// The encrypted text is concatenated straight into a one-field JSON object
					// named JSON.
					string sendData = "{\"JSON\":\"" + enc_str + "\"}";
					streamWriter.Write(sendData);
					streamWriter.Flush();
					streamWriter.Close();
				}
				response = (HttpWebResponse)request.GetResponse();
		
				if(response != null)
				{
					if(response.StatusCode == HttpStatusCode.OK)
					{
					    // レスポンスヘッダを保存しておく
						for(int idxHeader = 0; idxHeader < response.Headers.Count; ++idxHeader) 
						{
							if(Utiles.debug)
							{
								Debug.Log(response.Headers.Keys[idxHeader] + ":" + response.Headers[idxHeader]);
							}
							// Assigning through the indexer overwrites a same-named header from an
							// earlier call, and headers missing from this response are kept.
							_responseHeaders[response.Headers.Keys[idxHeader]] = response.Headers[idxHeader];
						}

						//contentTypeを取得する
			            string ctype= response.ContentType;
						if(Utiles.debug)
						{
							Debug.Log(ctype);
						}
						
						// Only a body whose content type contains text/json is read and decrypted;
						// otherwise ResponseBody keeps its earlier value while State still becomes
						// OK.
						if(ctype.IndexOf("text/json") >= 0) {
							//レスポンスデータを取得する
							Stream st	  = response.GetResponseStream();
							StreamReader sr = new StreamReader(st, Encoding.GetEncoding("UTF-8"));
							string outString = sr.ReadToEnd();
							if(Utiles.debug)
							{
								Debug.Log ("Encoded body:" + outString.Length);
							}
							sr.Close();
							st.Close();
							
							string dec_str = AESEncryption.AES_decrypt(k_SYS_USER_ID, k_SYS_PUB_KEY, outString);

							// The decrypted text is Base64 of the UTF-8 body, mirroring the send
							// side.
							byte[] outByte = Convert.FromBase64String(dec_str);
							this._responseBody = System.Text.Encoding.UTF8.GetString(outByte);
							if(Utiles.debug)
							{
								Debug.Log ("body:" + this._responseBody.Length);
							}
						}

						this.State = eNetState.OK;
					}
					else 
					{
						this.State = eNetState.Error;
					}
				}
				response.Close();
				
		        m_IsBusy = false;
			}
			catch (System.TimeoutException timeOutException)
			{
				m_IsBusy = false;
				this.State = eNetState.TimeOut;
				if(Utiles.debug)
				{
					Debug.LogWarning("\nThe request was time outed : " + timeOutException.ToString());
				}
			}
			catch(WebException we)
			{
				m_IsBusy = false;

                // A WebException that carries a response, such as an HTTP error status, maps to
                // Error; one without a response, which includes connection failures, maps to
                // TimeOut.
                HttpWebResponse errorResponse = (HttpWebResponse)we.Response;
				if (errorResponse != null)
				{
					errorResponse.Close();
					this.State = eNetState.Error;
					if(Utiles.debug)
					{
						Debug.LogWarning("\nThe following WebException was raised : " + we.Message);
					}
				}
				else
				{
					this.State = eNetState.TimeOut;
					if(Utiles.debug)
					{
						Debug.LogWarning("\nResponse Received from server was null");
					}
				}
			}
			catch (System.Exception e)
			{
                m_IsBusy = false;
				this.State = eNetState.Error;
				if(Utiles.debug)
				{
					Debug.LogWarning("\nThe following Exception was raised : " + e.ToString());
				}
			}
			finally
			{
				if(response != null)
				{
					response.Close();
				}
			}
	    }

		/// <summary>
		/// Example: uuid "AB-cd" becomes "abcd" and user_id + "abcd" is hashed with MD5.
		/// BitConverter prints the 16 hash bytes as dash-separated hex, and stripping the dashes
		/// and lowercasing leaves 32 hex characters.
		/// </summary>
		private string makeSignature(string user_id, string uuid)
		{
			// Guid文字列のダッシュ（-）を削除、すべて小文字の文字列に変換
			string hashed_uuid = uuid.Replace("-", string.Empty).ToLower();
			
			// ユーザーIDとランダム文字列を結合
			string str = user_id + hashed_uuid;
			
			// 結合した文字列のバイト列を取得
			byte[] srcBytes = System.Text.Encoding.UTF8.GetBytes(str);
			
			// ハッシュ値を算出
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] resultBytes = md5.ComputeHash(srcBytes);
			
			// ハッシュ値（バイト列）を文字列化
			string resultStr = BitConverter.ToString(resultBytes).Replace("-", string.Empty).ToLower();
			
			return resultStr;
		}
	}
}
