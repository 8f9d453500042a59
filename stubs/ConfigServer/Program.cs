// Stand-in for the game's config server: a plain file server on 127.0.0.1 that answers any GET, also a proxy-form one, with the file of that path from its folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Usage: ConfigServer [port (default 8765)] [folder (default: the folder of this source)].
/// </summary>
public static class Program
{
	private static string root;

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
		root = Path.GetFullPath(args.Length > 1 ? args[1] : FindSourceFolder());

		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("Config server listening on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ serving " + root);

		while(true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Answer(client));
		}
	}

	/// <summary>
	/// Reads one request and answers with the file of its path, or 404; then closes the connection.
	/// </summary>
	private static void Answer(TcpClient client)
	{
		using(client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine();
				string line;
				while(!string.IsNullOrEmpty(line = reader.ReadLine()))
				{
				}
				if(requestLine == null)
				{
					return;
				}

				// "GET /config_v2.json HTTP/1.1" or the proxy form "GET http://host/config_v2.json HTTP/1.1".
				string[] parts = requestLine.Split(' ');
				string target = parts.Length > 1 ? parts[1] : "/";
				string path = target.StartsWith("/") ? target : new Uri(target).AbsolutePath;
				int query = path.IndexOf('?');
				if(query >= 0)
				{
					path = path.Substring(0, query);
				}
				string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));

				byte[] body;
				string status;
				string contentType;
				if(file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
				{
					body = File.ReadAllBytes(file);
					status = "200 OK";
					contentType = file.EndsWith(".json") ? "application/json" : "application/octet-stream";
				}
				else
				{
					body = Encoding.ASCII.GetBytes("Not found");
					status = "404 Not Found";
					contentType = "text/plain";
				}
				Console.WriteLine(requestLine + " -> " + status);

				string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(body, 0, body.Length);
			}
			catch(Exception e)
			{
				Console.WriteLine("Request failed: " + e.Message);
			}
		}
	}

	/// <summary>
	/// The folder holding ConfigServer.csproj: walked up to from the program's folder, else the folder this source was built from.
	/// </summary>
	private static string FindSourceFolder([CallerFilePath] string sourceFile = "")
	{
		for(DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if(File.Exists(Path.Combine(dir.FullName, "ConfigServer.csproj")))
			{
				return dir.FullName;
			}
		}
		return Path.GetDirectoryName(sourceFile);
	}
}
