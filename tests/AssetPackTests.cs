/*
 * Tests the splash scene's over-the-air asset pack download against a local HTTP server that
 * RAVEN_STORAGE_ROOT points the game at. The server answers every request the same way and records
 * the paths it was asked for. Pack builds the tar it serves. StepUntil advances the simulated
 * engine while the download runs in real time, and it stops once the recorded otaProgress
 * analytics events show enough steps. The tests then check the order of those events, what they
 * carry, the retry timing, what ends up unpacked on disk, and how the pack URL is chosen.
 */
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class AssetPackTests
{
	/// <summary>
	/// This is the high-detail pack path that both download tests expect; the theory at the end
	/// shows that a low-dpi screen asks for the low-detail name instead.
	/// </summary>
	const string PackPath = "/raven-storage/popdash/prod/4/android-high-assetpack.tar";

	// A storage server on a free loopback port answering every GET with the status and body
	// given; the paths asked for are kept.
	sealed class Storage : IDisposable
	{
		public readonly List<string> requests = new List<string>();
		public readonly string root;
		readonly HttpListener m_listener = new HttpListener();

		public Storage(int status, byte[] body)
		{
			// Binding to port 0 makes the OS pick a free loopback port. The probe is stopped
			// straight away so that HttpListener can claim that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			root = "http://127.0.0.1:" + port;
			// HttpListener prefixes must end in '/'. With this prefix, every path under the root
			// reaches the loop below.
			m_listener.Prefixes.Add(root + "/");
			m_listener.Start();
			new Thread(() =>
			{
				while (m_listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						// GetContext blocks until a request arrives. When Dispose closes the
						// listener, GetContext throws, and the catch returns, which ends the
						// thread.
						context = m_listener.GetContext();
					}
					catch (Exception)
					{
						return;
					}
					lock (requests)
					{
						// Only the path is kept, so the asserts can compare the exact URL paths
						// the game requested.
						requests.Add(context.Request.Url.AbsolutePath);
					}
					context.Response.StatusCode = status;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}

	/// <summary>
	/// Builds an in-memory tar with two entries: version.txt, which holds the version given, and a
	/// small frontend.unity3d entry. leaveOpen keeps the MemoryStream usable after the writer is
	/// disposed, and disposing the writer is what writes the archive's end marker before ToArray.
	/// </summary>
	static byte[] Pack(string version)
	{
		MemoryStream tar = new MemoryStream();
		using (TarWriter writer = new TarWriter(tar, leaveOpen: true))
		{
			foreach (var file in new[] { ("version.txt", version), ("frontend.unity3d", "bundle") })
			{
				PaxTarEntry entry = new PaxTarEntry(TarEntryType.RegularFile, file.Item1);
				entry.DataStream = new MemoryStream(Encoding.UTF8.GetBytes(file.Item2));
				writer.WriteEntry(entry);
			}
		}
		return tar.ToArray();
	}

	static List<Dictionary<string, object>> OtaEvents()
	{
		// RecordedEvents holds pairs of event name and parameters. Only the otaProgress parameter
		// dictionaries are kept, in the order they were recorded.
		return DeltaDNA.DDNA.RecordedEvents.Where(e => e.Key == "otaProgress").Select(e => e.Value).ToList();
	}

	// Steps the loop, letting real time pass for the download's background task, until the
	// OTA events satisfy done (at most 20 s of real time).
	static void StepUntil(Func<List<Dictionary<string, object>>, bool> done)
	{
		DateTime deadline = DateTime.UtcNow.AddSeconds(20);
		while (!done(OtaEvents()) && DateTime.UtcNow < deadline)
		{
			EngineHost.Step();
			// Step moves only simulated time, so the short sleep gives the real-time download task
			// a chance to make progress between frames.
			Thread.Sleep(2);
		}
	}

	[Fact]
	public void TheSplashDownloadsThePackFromStorage()
	{
		// Fresh returns the test's data directory. The pack is expected to be unpacked under it in
		// an assetpack folder.
		string dir = TestHost.Fresh();
		using (Storage storage = new Storage(200, Pack("4")))
		{
			Environment.SetEnvironmentVariable("RAVEN_STORAGE_ROOT", storage.root);
			EngineHost.LoadScene("SplashLoader");
			// Right after the scene loads, nothing has been downloaded yet.
			Assert.False(RavenInit.GotLatestAssetPack());
			// Six events are three started/completed pairs: download, write to disk, and unpack.
			StepUntil(events => events.Count >= 6);

			// Exactly one request for PackPath shows that a successful download is never retried.
			Assert.Equal(new[] { PackPath }, storage.requests);
		}
		List<Dictionary<string, object>> ota = OtaEvents();
		// The step numbers come back as boxed ints, which is why they are compared as an object
		// array.
		Assert.Equal(new object[] { 1, 2, 3, 4, 5, 6 }, ota.Select(e => e["ota_step_number"]));
		Assert.Equal(new object[] { "download_started", "download_completed", "write_to_disk_started", "write_to_disk_completed", "unpacking_started", "unpacking_completed" }, ota.Select(e => e["ota_step_name"]));
		// The completed download event carries the status code together with its reason phrase.
		Assert.Equal("200 OK", ota[1]["ota_http_message"]);
		// Scheduled 2 s after the splash woke.
		Assert.InRange((float)ota[0]["ota_unity_seconds_since_app_open"], 2f, 2.1f);

		// After unpacking, the version reported is the one stored in version.txt. FindResource
		// maps a file name to its path inside the unpacked folder, and an empty name gives null.
		Assert.Equal("4", RavenInit.inst.SDK.GetAssetPackVersion());
		Assert.True(RavenInit.GotLatestAssetPack());
		Assert.Equal(Path.Combine(dir, "assetpack", "frontend.unity3d"), RavenInit.inst.FindResource("frontend.unity3d"));
		Assert.Null(RavenInit.inst.FindResource(""));
	}

	[Fact]
	public void AFailedDownloadIsReportedAndTriedAgainFiveSecondsLater()
	{
		TestHost.Fresh();
		// A 404 with an empty body makes every attempt fail.
		using (Storage storage = new Storage(404, new byte[0]))
		{
			Environment.SetEnvironmentVariable("RAVEN_STORAGE_ROOT", storage.root);
			EngineHost.LoadScene("SplashLoader");
			// Four events are two download attempts, each one started and then failed.
			StepUntil(events => events.Count >= 4);

			// The retry asks for the same path as the first attempt.
			Assert.Equal(new[] { PackPath, PackPath }, storage.requests);
		}
		List<Dictionary<string, object>> ota = OtaEvents();
		Assert.Equal(new object[] { "download_started", "download_failed", "download_started", "download_failed" }, ota.Take(4).Select(e => e["ota_step_name"]));
		// download_failed reuses step number 2, the slot that download_completed has on success.
		Assert.Equal(2, ota[1]["ota_step_number"]);
		Assert.Equal("404 Not Found", ota[1]["ota_http_message"]);
		// Both times are read from the event parameters, in game seconds since the app opened. The
		// window above 5 s allows for the retry being noticed a frame late.
		float retryDelay = (float)ota[2]["ota_unity_seconds_since_app_open"] - (float)ota[1]["ota_unity_seconds_since_app_open"];
		Assert.InRange(retryDelay, 5f, 5.05f);
		Assert.False(RavenInit.GotLatestAssetPack());
	}

	[Theory]
	[InlineData(320f, "https://storage.example/raven-storage/popdash/prod/4/android-high-assetpack.tar")]
	[InlineData(200f, "https://storage.example/raven-storage/popdash/prod/4/android-low-assetpack.tar")]
	public void ThePackUrlNamesTheDataVersionAndTheDetailLevel(float dpi, string url)
	{
		TestHost.Fresh();
		// The screen dpi decides the detail level. In the rows above, 320 gives the high-detail
		// pack and 200 gives the low-detail one.
		EngineHost.screenDpi = dpi;
		EngineHost.LoadScene("SplashLoader");
		// The URL is logged while the scene loads, so this test needs no stepping and no server.
		Assert.Contains("Raven SDK - assetpack url: " + url, EngineHost.log);
	}
}
