/*
 * Holds a login token reply, or its error, as public string fields marked serializable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

[System.Serializable]
public class LoginInfo
	{
		public string access_token;
		public string expires_in;
		public string refresh_token;
		public string openid;
		public string scope;
		public string unionid;
		/// <summary>
		/// Every field is a string, even expires_in and errcode.
		/// </summary>
		public string errcode;
		public string errmsg;
	}
