// Stand-in for HCP's test-control server (HCP.Server): an HttpListener on 127.0.0.1 at the port
// in the environment variable HCP_PORT (8087 if unset). Each request's body is a JSON object
// {"action": "<JobRequest subclass name>", ...}; the class is found by name in the loaded
// assemblies, made with the body and run by Process() on the main thread in this object's Update,
// and the response's JSON is written back (errors as {"error": "..."}). A request waits until an
// Update runs it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HCP.SimpleJSON;
using UnityEngine;

namespace HCP
{
	public class Server : MonoBehaviour
	{
		class Job
		{
			public Type type;
			public JSONClass json;
			public int status = 200;
			public string answer;
			public readonly ManualResetEventSlim done = new ManualResetEventSlim();
		}

		readonly Queue<Job> jobs = new Queue<Job>();
		HttpListener listener;

		void Awake()
		{
			string port = Environment.GetEnvironmentVariable("HCP_PORT");
			string prefix = "http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "8087" : port) + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			try { listener.Start(); }
			catch (HttpListenerException e)
			{
				Debug.LogError("[HCP] cannot listen on " + prefix + ": " + e.Message);
				return;
			}
			Debug.Log("[HCP] listening on " + prefix);
			Task.Run(Listen);
		}

		async Task Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			var job = new Job();
			try
			{
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					job.json = JSONNode.Parse(reader.ReadToEnd()) as JSONClass;
				string action = job.json == null ? null : (string)job.json["action"];
				job.type = action == null ? null : FindRequest(action);
				if (job.type == null) Fail(job, 404, "no request class for action: " + action);
				else
				{
					lock (jobs) jobs.Enqueue(job);
					job.done.Wait();
				}
			}
			catch (Exception e) { Fail(job, 400, e.Message); }
			byte[] bytes = Encoding.UTF8.GetBytes(job.answer);
			context.Response.StatusCode = job.status;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		void Update()
		{
			while (true)
			{
				Job job;
				lock (jobs)
				{
					if (jobs.Count == 0) return;
					job = jobs.Dequeue();
				}
				Debug.Log("[HCP] " + job.type.Name);
				try { job.answer = ((JobRequest)Activator.CreateInstance(job.type, job.json)).Process().ToJSON().ToString(); }
				catch (Exception e) { Fail(job, 500, (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
				job.done.Set();
			}
		}

		void OnDestroy()
		{
			if (listener.IsListening) listener.Close();
			lock (jobs)
				while (jobs.Count > 0)
				{
					Job job = jobs.Dequeue();
					Fail(job, 503, "server stopped");
					job.done.Set();
				}
		}

		static void Fail(Job job, int status, string message)
		{
			var json = new JSONClass();
			json["error"] = message;
			job.status = status;
			job.answer = json.ToString();
		}

		static Type FindRequest(string action)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t =>
				t.IsSubclassOf(typeof(JobRequest)) && !t.IsAbstract && (t.Name == action || t.FullName == action));
		}

		static IEnumerable<Type> Types(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}
	}
}
