using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player on a fresh save folder, as a phone on first install.
public static class Play
{
	static Play() => CountryProxy.Start();

	public static void Fresh(string systemLanguage = "English")
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", systemLanguage);
		Start();
	}

	// A new start of the player process: the store connection IAPManager keeps in its statics is gone too.
	public static void Start()
	{
		foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(IAPManager).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Session.Start();
	}

	// Runs a player command and fails on any exception the game logged.
	public static string Do(string command)
	{
		string output = Session.Do(command);
		Assert.DoesNotContain("exception:", output);
		return output;
	}

	public static T Find<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

	// Every block cell (not a wall, 70, or an empty cell, 80) gets a 5 to 9 with no two equal
	// neighbours: a stuck board that only a shuffle of all its blocks frees.
	public static void StuckBoardOfBigBlocks(BoardManager board)
	{
		for (int x = 1; x <= Settings.columns; x++)
			for (int y = 1; y <= Settings.rows; y++)
				if (board.boardMatrix[x, y] < 70)
				{
					board.boardMatrix[x, y] = 5 + (x + 2 * y) % 5;
					board.getBlockObject(x, y).GetComponent<BlockManager>().type = board.boardMatrix[x, y];
				}
	}
}

// The proxy on this machine (http_proxy, which WWW's HttpClient honours) that answers GetCountryCode's request
// to its fixed address, so no test reaches the real one. A test sets the JSON it answers.
public static class CountryProxy
{
	public static string Answer = "{\"status\":\"fail\",\"message\":\"reserved range\"}";
	public static string LastRequest;

	public static void Start()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		new Thread(() => { for (;;) Reply(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
	}

	static void Reply(TcpClient client)
	{
		using (client)
		using (var stream = client.GetStream())
		{
			var reader = new StreamReader(stream, Encoding.ASCII);
			LastRequest = reader.ReadLine();
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			byte[] body = Encoding.UTF8.GetBytes(Answer);
			stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
			stream.Write(body);
		}
	}
}
