/*
 * Ads, analytics, cloud sign-in and the remote test server, each checked from the host's output or
 * the files it leaves. Tests run the host through HostRun, or through Start and Finish when they
 * need one more environment variable or must talk to the host while it runs. OnMainScreen seeds
 * PlayerPrefs.json so the tutorial is already done, and Saved and Cloud read the JSON the host
 * wrote, in the run folder and in its cloud folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

// Ads, analytics, the cloud save and the remote test server, run through the host as a player would.
public class ServicesTests
{
	// A later start on the main screen: its entry popups (event gift, special offer, seven-day reward) closed.
	static readonly string[] ToMain = { "tap OK", "tap CloseButton", "tap GetButton" };

	// The first start on a saved progress with the tutorial done (OnMainScreen): the birthday, then the main screen.
	static string[] Then(params string[] lines) { return new[] { "2000-01-01" }.Concat(ToMain).Concat(lines).ToArray(); }

	/// <summary>
	/// The extra text is put just before the closing brace, so it must begin with a comma.
	/// </summary>
	static HostRun OnMainScreen(string prefs = "")
	{
		var run = new HostRun();
		Directory.CreateDirectory(run.folder);
		File.WriteAllText(Path.Combine(run.folder, "PlayerPrefs.json"), "{\"key.tutorial.executed\": 1" + prefs + "}");
		return run;
	}

	static JObject Saved(HostRun run, string file)
	{
		return JObject.Parse(File.ReadAllText(Path.Combine(run.folder, file)));
	}

	static JToken Cloud(HostRun run, string uid)
	{
		// Cloud users are kept under "local-facebook-" plus the Facebook id.
		return JObject.Parse(File.ReadAllText(Path.Combine(run.cloud, "firebase_database.json")))["users"]["local-facebook-" + uid];
	}

	static int Count(string text, string part)
	{
		// Splitting on the part leaves one more piece than matches: "a x b x" on "x" gives 3
		// pieces, so 2.
		return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
	}

	// The host with extra environment settings; the caller writes the input lines.
	static Process Start(HostRun run, string variable, string value, StringBuilder output)
	{
		// Launched like HostRun.PlayWith, but both streams are read line by line into the builder
		// as they come. It is locked because the two handlers may run at once. The caller must end
		// it with Finish.
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		start.Environment["HOST_PERSISTENT_DATA"] = run.folder;
		start.Environment["HOST_CLOUD_DATA"] = run.cloud;
		start.Environment[variable] = value;
		Process process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		return process;
	}

	static void Finish(Process process, params string[] lines)
	{
		// "quit" follows the caller's lines and stdin is closed, so the host ends even if the last
		// line leaves it waiting.
		process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
		process.StandardInput.Close();
		process.WaitForExit();
	}

	[Fact]
	public void InterstitialShowsOnEnteringItsZoneOnlyAfterTheInterval()
	{
		using (var run = new HostRun())
		{
			// The first Settings opening after the long wait shows an ad. The next one, at once,
			// fails the interval check, and the one after a second wait shows an ad again: two in
			// all.
			string output = run.Play("2000-01-01", "back", "tap Exit", "wait 5400", "tap SettingButton", "tap CloseButton",
				"tap SettingButton", "tap CloseButton", "wait 3600", "tap SettingButton");
			Assert.Equal(2, Count(output, "[Ads] interstitial shown"));
			Assert.Contains("impression_v3 v1:chance v2:SettingPopup", output);
			Assert.Contains("AdManager.IsIntervalPassed fail. SettingPopup", output);
		}
	}

	[Fact]
	public void StoreVideoRowShowsTheVideoThenGivesTheHint()
	{
		using (var run = OnMainScreen())
		{
			string output = run.Play(Then("tap StoreButton", "tap StoreItemHandler[0].BuyButton"));
			// shown > 0 also proves the video line is present, as IndexOf gives -1 when it is not.
			// The order is video, then the success impression, then the hint.
			int shown = output.IndexOf("[Ads] rewarded video shown");
			Assert.True(shown > 0 && shown < output.IndexOf("impression_v3 v1:success v2:storepopup"));
			Assert.True(output.IndexOf("impression_v3 v1:success v2:storepopup") < output.IndexOf("You got the 1 Bonus Hint"));
		}
	}

	[Fact]
	public void DataSyncSignsInSendsTheProgressAfterAClearAndLogsOut()
	{
		using (var run = new HostRun())
		{
			// The last drag clears Oak level 1 after sign-in, so the cloud progress must show it
			// cleared.
			string output = run.Play("2000-01-01", "back", "tap Exit", "tap SettingButton", "tap FacebookLoginButton", "tap LoginButton",
				"tap OKButton", "tap CloseButton", "drag 1 0 1 2");
			Assert.Contains("[Auth] signed in local-facebook-1000000000000001", output);
			Assert.Contains("[DataSyncSuccessPopup]", output);
			Assert.True((bool)Cloud(run, "1000000000000001")["progress"]["Oak"]["levels"][0]["isCleared"]);

			// The next sign-in is with another Facebook account (the local profile edited): its own email.
			File.WriteAllText(Path.Combine(run.folder, "facebook_local_user.json"), "{\"id\": \"2\", \"name\": \"B\", \"email\": \"b@example.com\", \"picture\": \"\"}");
			// A second start on the same data: sign out, then sign in again, now with the edited
			// profile.
			output = run.Play(ToMain.Concat(new[] { "tap SettingButton", "tap FacebookLogoutButton", "tap DisconnectButton",
				"tap FacebookLoginButton", "tap LoginButton" }).ToArray());
			Assert.Contains("[Auth] signed out", output);
			Assert.Equal("b@example.com", (string)Cloud(run, "2")["profile"]["email"]);
		}
	}

	[Fact]
	public void AnAccountWithoutEmailSignsInAgainWithItsStoredToken()
	{
		using (var run = new HostRun())
		{
			Directory.CreateDirectory(run.folder);
			// The profile is written before the first run, so that sign-in has no email. The
			// second run then signs in with what the first one stored.
			File.WriteAllText(Path.Combine(run.folder, "facebook_local_user.json"), "{\"id\": \"3\", \"name\": \"C\", \"picture\": \"\"}");
			run.Play("2000-01-01", "back", "tap Exit", "tap SettingButton", "tap FacebookLoginButton", "tap LoginButton");
			string output = run.Play(ToMain.Concat(new[] { "tap SettingButton", "tap FacebookLoginButton", "tap LoginButton" }).ToArray());
			Assert.Contains("[Auth] signed in local-facebook-3", output);
			Assert.Contains("[DataSyncSuccessPopup]", output);
		}
	}

	[Fact]
	public void DataSyncOnANewDeviceRestoresTheCloudProgressAfterARestart()
	{
		using (var run = new HostRun())
		{
			// The cloud database is seeded before the first run, with Oak levels 1 and 2 cleared,
			// so signing in finds progress to restore.
			Directory.CreateDirectory(run.cloud);
			File.WriteAllText(Path.Combine(run.cloud, "firebase_database.json"), "{\"users\": {\"local-facebook-1000000000000001\": {\"progress\": {\"Oak\": "
				+ "{\"record\": {\"isLocked\": false}, \"levels\": [{\"isCleared\": true, \"isLocked\": false}, {\"isCleared\": true, \"isLocked\": false}]}}}}}");
			string output = run.Play("2000-01-01", "back", "tap Exit", "tap SettingButton", "tap FacebookLoginButton", "tap LoginButton",
				"tap OKButton", "tap OK");
			Assert.Contains("[DataSyncRestartPopup]", output);
			Assert.Contains("DWATTHelper.onEndSession", output); // OK quit the game

			output = run.Play(ToMain.Concat(new[] { "tap BasicPackageButton" }).ToArray());
			// The restart loaded the cloud progress, and the cloud copy was not overwritten by the
			// device's empty one.
			Assert.Contains("[PackageScene] Oak | 2/3", output);
			Assert.True((bool)Cloud(run, "1000000000000001")["progress"]["Oak"]["levels"][1]["isCleared"]);
		}
	}

	[Fact]
	public void SupportOpensTheHelpAddressWithTheAppsDetails()
	{
		using (var run = new HostRun())
		{
			string output = run.Play("2000-01-01", "back", "tap Exit", "tap SettingButton", "tap Support");
			Assert.Contains("OpenURL: http://help.example/faq/?adid=", output);
			Assert.Contains("&appid=Game&app_version=1.5.0&os=Android&pubid=DefaultCompany", output);
		}
	}

	[Fact]
	public void SessionEndQueuesOfflineAndTheQueueIsSentOnceOnline()
	{
		using (var run = OnMainScreen())
		{
			var output = new StringBuilder();
			// HOST_OFFLINE holds the session event back, so on exit it is left queued in
			// PlayerPrefs.
			Finish(Start(run, "HOST_OFFLINE", "1", output), Then("back", "tap Exit"));
			Assert.Matches(@"^&e=session&v1=.*&v4=\d+(\.\d+)?\|$", (string)Saved(run, "PlayerPrefs.json")["DWATTLogQueue"]);  // v4: the average FPS

			// The next run is online: it sends the queue it finds and saves it empty.
			string online = run.Play("wait 120");
			Assert.Contains("DWATTLogQueue:&e=session", online);
			Assert.Contains("Param : &e=session&v1=", online);
			Assert.Equal("", (string)Saved(run, "PlayerPrefs.json")["DWATTLogQueue"]);
		}
	}

	[Fact]
	public void AGermanAdultRefusingPersonalisedAdsKeepsThatAfterARestartAndGetsNonPersonalisedAds()
	{
		using (var run = new HostRun())
		{
			var first = new StringBuilder();
			// Only the first run answers the birthday and the ads question; the second gets no
			// lines but "quit" and must not ask again.
			Finish(Start(run, "LC_ALL", "de_DE.UTF-8", first), "2000-01-01", "agree", "no");
			var next = new StringBuilder();
			Finish(Start(run, "LC_ALL", "de_DE.UTF-8", next));
			Assert.Contains("[Alert] ads -> no", first.ToString());
			Assert.DoesNotContain("[Alert]", next.ToString());
			Assert.Contains("[Ads] banner loaded ca-app-pub-3940256099942544/6300978111 (npa=1)", next.ToString());
			Assert.Equal("no", (string)Saved(run, "PlayerPrefs.json")["Targeting_Ads_Agreed"]);
		}
	}

	[Fact]
	public void TestServerRunsRequestsOnTheMainThreadAndAnswers()
	{
		int port;
		// Port 0 makes the system pick a free port, which is read and released for the host to
		// bind through HCP_PORT.
		using (var probe = new TcpListener(System.Net.IPAddress.Loopback, 0))
		{
			probe.Start();
			port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		}
		using (var run = OnMainScreen(", \"Profile.userLv\": " + (0x400 | 1 << 26)))
		using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
		{
			var output = new StringBuilder();
			Process host = Start(run, "HCP_PORT", port.ToString(), output);
			// The birthday answer is written now, so the game can go on while the requests are
			// sent.
			host.StandardInput.WriteLine("2000-01-01");
			Func<string, string> post = body =>
			{
				// The server may not be listening yet. A failed post, wrapped by .Result in an
				// AggregateException, is tried again after 200 ms, up to 100 times; after that the
				// exception propagates.
				for (int i = 0; ; i++)
				{
					try { return client.PostAsync("http://127.0.0.1:" + port + "/", new StringContent(body)).Result.Content.ReadAsStringAsync().Result; }
					catch (AggregateException) when (i < 100) { System.Threading.Thread.Sleep(200); }
				}
			};
			string version = post("{\"action\":\"CallStatic\",\"class\":\"PriveLio.NativeInterface\",\"method\":\"GetBundleVersion\"}");
			string video = post("{\"action\":\"CallAdManagerMethod\",\"mname\":\"show_ad\",\"p1\":\"video\",\"p2\":\"storepopup\"}");
			// The host is finished before the asserts, so the captured output is complete.
			Finish(host);
			Assert.Equal("{\"result\":\"1.5.0\"}", version);
			// The ad manager's answer is itself a JSON string, so it arrives escaped inside the
			// outer result.
			Assert.Equal("{\"result\":\"{\\\"result\\\":\\\"True\\\"}\"}", video);
			Assert.Contains("[Ads] rewarded video shown", output.ToString());
		}
	}
}
