using UnityEngine;
using Prime31;
using System;
using System.Collections.Generic;

/// <summary>
/// Модуль регистрации и входа пользователя в социальную сеть Facebook.
/// </summary>
/// <remarks>
/// Реализация данного модуля основана на модуле плагина Prime31  Unity 3d.
/// </remarks>
public class FacebookLorlaRix
{
	// Событие успешного получения имени аккаунта Facebook пользователя.
	public static System.Action onFacebookNameSet	= null;
	// Событие успешного получения идентификатора аккаунта Facebook пользователя.
	public static System.Action onFacebookIDSet		= null;
	// Событие окончания запроса данных пользователя (успешного или с ошибкой).
	public static System.Action onFacebookUserInfoDone	= null;

	/// <summary>
	/// Разрешен ли модуль входа в Facebook на данном устройстве.
	/// </summary>
	public static bool isAllowed()
	{
		// This always returns true, so every guard below currently passes.
		return true;
	}

	static private void completionHandler( string error, object result )
	{
		Debug.Log( "completionHandler = " + error );
		if( error != null )
		{
			Debug.LogError( error );
		}
		else
		{
			Prime31.Utils.logObject( result );
		}
	}
	
	
	static private void completionHandlerUserInfo( string error, object result )
	{
		Debug.Log( "completionHandlerUserInfo = " + error );
		Debug.Log( "result = " + ( result != null ? result.GetType().ToString() : "null" ) );
		if( error != null )
		{
			Debug.LogError( "error = " + error );
			// On any error the player is signed out and both saved keys are removed, so an old
			// name or id does not outlive the session.
			FacebookAndroid.logout();
			// Сбрасываем данные:
			PlayerPrefs.DeleteKey( "FBNAME" );
			PlayerPrefs.DeleteKey( "FBUID" );
		}
		else
		{
			// Encoding and decoding again turns whatever object the plugin returns into a
			// string-keyed dictionary. If that gives null, nothing is saved and no listener fires.
			var dict = Json.decode<Dictionary<string,object>>( Json.encode( result ) );

			if( dict != null )
			{
				if( dict.ContainsKey( "name" ) )
				{
					// The value is stored before the listener runs, so handlers can read FBNAME
					// from PlayerPrefs.
					PlayerPrefs.SetString( "FBNAME", dict[ "name" ].ToString() );
					Debug.Log( "+++++++++++++++ FBNAME = " + dict[ "name" ].ToString() );
					if( onFacebookNameSet != null )
						onFacebookNameSet();
				}
				// Each key is checked on its own. A reply without "id" leaves any earlier FBUID in
				// place.
				if( dict.ContainsKey( "id" ) )
				{
					PlayerPrefs.SetString( "FBUID", dict[ "id" ].ToString() );
					Debug.Log( "+++++++++++++++ FBUID = " + dict[ "id" ].ToString() );
					if( onFacebookIDSet != null )
						onFacebookIDSet();
				}
			}
		}
		if( onFacebookUserInfoDone != null )
			onFacebookUserInfoDone();
	}
	

	// Принудительная инициализация модуля FaceBook.
	// Можно вызывать для переподключения Facebook после нажатия кнопки разлогина.
	public static void init()
	{
		if(isAllowed())
		{
			FacebookAndroid.init(true);
		}
	}

	// Функция входа в аккаунт Facebook.
	public static void Login()
	{
		if(isAllowed())
		{
			Debug.Log("Facebook: Login");
			FacebookAndroid.login();
		}
	}

	// Функция выхода из аккаунта Facebook.
	public static void Logout()
	{
		if(isAllowed())
		{
			Debug.Log("Facebook: Logout");
			FacebookAndroid.logout();
		}
	}

	// Проверка является ли сессия Facebook действительной.
	public static bool isSessionValid()
	{
		if(isAllowed())
		{
			Debug.Log("Facebook: isSessionValid " + FacebookAndroid.isSessionValid());
			return FacebookAndroid.isSessionValid();
		}
		return false;
	}

	// Функция для запроса данных о акккаунте Facebook.
	public static void getUserInfo()
	{
		if(isAllowed())
		{
			Debug.Log("Facebook: getUserInfo");
			Facebook.instance.graphRequest( "me", HTTPVerb.GET, completionHandlerUserInfo );
		}
	}
}
