// Stands in for the game's download host: a small HTTP server on 127.0.0.1 that serves a folder; point http_proxy at it.
// `dotnet run --project stubs/DownloadServer -- PORT` serves the folder files/ beside this file until stopped.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

public class DownloadServer
{
	TcpListener mListener;
	string mFolder;
	Thread mThread;

	public int Port
	{
		get { return ((IPEndPoint)mListener.LocalEndpoint).Port; }
	}

	static void Main(string[] args)
	{
		DownloadServer s = Start(Shipped(), int.Parse(args[0]));
		Console.WriteLine("serving " + s.mFolder + " on 127.0.0.1:" + s.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	// The folder that ships with the server (files/, what the game's download host holds).
	public static string Shipped()
	{
		return Path.Combine(Path.GetDirectoryName(Source()), "files");
	}

	static string Source([CallerFilePath] string path = "")
	{
		return path;
	}

	// port 0 picks a free port (see Port).
	public static DownloadServer Start(string folder, int port)
	{
		DownloadServer s = new DownloadServer();
		s.mFolder = Path.GetFullPath(folder);
		s.mListener = new TcpListener(IPAddress.Loopback, port);
		s.mListener.Start();
		s.mThread = new Thread(s.Loop);
		s.mThread.IsBackground = true;
		s.mThread.Start();
		return s;
	}

	public void Stop()
	{
		mListener.Stop();
	}

	void Loop()
	{
		while (true)
		{
			TcpClient c;
			try
			{
				c = mListener.AcceptTcpClient();
			}
			catch (SocketException)
			{
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Serve(c));
		}
	}

	void Serve(TcpClient c)
	{
		using (c)
		{
			try
			{
				NetworkStream ns = c.GetStream();
				string line = ReadLine(ns);
				while (true)
				{
					string h = ReadLine(ns);
					if (h == null || h.Length == 0)
					{
						break;
					}
				}
				string[] parts = (line ?? "").Split(' ');
				string file = null;
				if (parts.Length >= 2 && (parts[0] == "GET" || parts[0] == "HEAD"))
				{
					file = FindFile(parts[1]);
				}
				byte[] body = file != null ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not Found");
				string head = (file != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\n"
					+ "Content-Type: " + (file != null ? "application/octet-stream" : "text/plain") + "\r\n"
					+ "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] hb = Encoding.ASCII.GetBytes(head);
				ns.Write(hb, 0, hb.Length);
				if (parts[0] != "HEAD")
				{
					ns.Write(body, 0, body.Length);
				}
				ns.Flush();
			}
			catch (IOException)
			{
			}
		}
	}

	// The request target is an absolute URL (proxy form) or a plain path; only its path counts.
	string FindFile(string target)
	{
		string path = target;
		Uri uri;
		if (Uri.TryCreate(target, UriKind.Absolute, out uri) && uri.Scheme == "http")
		{
			path = uri.AbsolutePath;
		}
		int q = path.IndexOfAny(new char[] { '?', '#' });
		if (q >= 0)
		{
			path = path.Substring(0, q);
		}
		path = Uri.UnescapeDataString(path).TrimStart('/');
		string full = Path.GetFullPath(Path.Combine(mFolder, path));
		if (!full.StartsWith(mFolder + Path.DirectorySeparatorChar) || !File.Exists(full))
		{
			return null;
		}
		return full;
	}

	static string ReadLine(Stream s)
	{
		StringBuilder sb = new StringBuilder();
		while (true)
		{
			int b = s.ReadByte();
			if (b < 0)
			{
				return sb.Length > 0 ? sb.ToString() : null;
			}
			if (b == '\n')
			{
				return sb.ToString().TrimEnd('\r');
			}
			sb.Append((char)b);
		}
	}
}
