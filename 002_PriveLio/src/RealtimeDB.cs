/*
 * The cloud save: a signed-in user is kept under users/<uid> in the Firebase realtime database
 * ("profile": name, email, photo; "progress": the records of every package and its levels, as
 * JSON) and locally in the "key.firebase.*" prefs. Callbacks answer whether the write succeeded.
 * On sign-in the saved progress is read first: the device keeps what either side has further (a
 * level or package cleared, unlocked or its gift received in either stays so) and sends the result
 * back; when the device gained anything, the restart popup starts the game again on it.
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
	class Progress
	{
		public Data.Package.Record record;
		public Data.Level.Record[] levels;
	}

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
				RestoreProgress(callback);
			else
				Platform.SafeCallback(callback, false);
		});
	}

	void RestoreProgress(Action<bool> callback)
	{
		string uid = PlayerPrefs.GetString("key.firebase.authid");
		root.Child("users").Child(uid).Child("progress").GetValueAsync().ContinueWith(task =>
		{
			if (task.IsFaulted || task.IsCanceled)
			{
				Platform.SafeCallback(callback, false);
				return;
			}
			string json = task.Result.GetRawJsonValue();
			var saved = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Dictionary<string, Progress>>(json);
			bool gained = saved != null && Merge(saved);
			SendDataToRemote(callback);
			if (gained)
				DataSyncRestartPopupHandler.Open();
		}, TaskContinuationOptions.ExecuteSynchronously);
	}

	bool Merge(Dictionary<string, Progress> saved)
	{
		bool gained = false;
		foreach (Data.Package package in DataContainer<Data.Root>.Data.packageArray)
		{
			Progress cloud;
			if (!saved.TryGetValue(package.packageName, out cloud))
				continue;
			if (Further(ref package.@record.isCleared, cloud.record.isCleared, true) | Further(ref package.@record.isLocked, cloud.record.isLocked, false))
			{
				package.SaveContext();
				gained = true;
			}
			for (int i = 0; i < package.levelArray.Length && i < cloud.levels.Length; i++)
			{
				Data.Level.Record level = package.levelArray[i].@record, kept = cloud.levels[i];
				if (Further(ref level.isCleared, kept.isCleared, true) | Further(ref level.isLocked, kept.isLocked, false)
					| Further(ref level.isReceivedGift, kept.isReceivedGift, true))
				{
					package.levelArray[i].SaveContext();
					gained = true;
				}
			}
		}
		PlayerPrefs.Save();
		return gained;
	}

	// Moves the device's flag to the further value when only the cloud's has it.
	static bool Further(ref bool device, bool cloud, bool further)
	{
		if (device == further || cloud != further)
			return false;
		device = further;
		return true;
	}

	public void SendDataToRemote(Action<bool> callback = null)
	{
		var progress = new Dictionary<string, Progress>();
		foreach (Data.Package package in DataContainer<Data.Root>.Data.packageArray)
			progress[package.packageName] = new Progress { record = package.@record, levels = Array.ConvertAll(package.levelArray, level => level.@record) };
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
