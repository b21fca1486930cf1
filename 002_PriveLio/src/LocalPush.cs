/*
 * A local notification due some seconds from now. This machine shows none: Register logs it and
 * keeps it in Scheduled by its key, replacing an earlier one with the same key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalPush
{
	public static readonly Dictionary<string, LocalPush> Scheduled = new Dictionary<string, LocalPush>();

	public readonly string key;
	public readonly string title;
	public readonly string message;
	public readonly DateTime fireTime;

	public LocalPush(string key, string title, string message, float seconds)
	{
		this.key = key;
		this.title = title;
		this.message = message;
		fireTime = DateTime.Now.AddSeconds(seconds);
	}

	public virtual void Register()
	{
		Debug.Log("[LocalPush] " + key + " at " + fireTime + ": " + title + " / " + message);
		Scheduled[key] = this;
	}
}
