/*
 * The cloud save: a signed-in user is kept under users/<uid> in the Firebase realtime database
 * ("profile": name, email, photo; "progress": the records of every package and its levels, as
 * JSON) and locally in the "key.firebase.*" prefs. Callbacks answer whether the write succeeded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Auth;
using Firebase.Database;
using Newtonsoft.Json;
using PriveLio;
using UnityEngine;

public class RealtimeDB
{
	public FirebaseAuth auth;
	DatabaseReference root;

	public void InitializeDatabase()
	{
		auth = FirebaseAuth.DefaultInstance;
		root = FirebaseDatabase.DefaultInstance.RootReference;
	}

	public void UpdateUser(FirebaseUser user, string email, string photo, Action<bool> callback)
	{
		UpdateUser(user.UserId, user.DisplayName, email, photo, callback);
	}

	public void UpdateUser(string uid, string name, string email, string photo, Action<bool> callback)
	{
		PlayerPrefs.SetString("key.firebase.authid", uid);
		PlayerPrefs.SetString("key.firebase.username", name);
		PlayerPrefs.SetString("key.firebase.email", email);
		PlayerPrefs.SetString("key.firebase.photourl", photo);
		PlayerPrefs.Save();

		var profile = new Dictionary<string, string> { { "name", name }, { "email", email }, { "photo", photo } };
		Write("profile", profile, success =>
		{
			if (success)
				SendDataToRemote(callback);
			else
				Platform.SafeCallback(callback, false);
		});
	}

	public void SendDataToRemote(Action<bool> callback = null)
	{
		var progress = new Dictionary<string, object>();
		foreach (Data.Package package in DataContainer<Data.Root>.Data.packageArray)
			progress[package.packageName] = new { package.@record, levels = Array.ConvertAll(package.levelArray, level => level.@record) };
		Write("progress", progress, callback);
	}

	void Write(string child, object value, Action<bool> callback)
	{
		string uid = PlayerPrefs.GetString("key.firebase.authid");
		if (root == null || string.IsNullOrEmpty(uid))
		{
			Platform.SafeCallback(callback, false);
			return;
		}
		root.Child("users").Child(uid).Child(child).SetRawJsonValueAsync(JsonConvert.SerializeObject(value)).ContinueWith(
			task => Platform.SafeCallback(callback, !task.IsFaulted && !task.IsCanceled), TaskContinuationOptions.ExecuteSynchronously);
	}
}
