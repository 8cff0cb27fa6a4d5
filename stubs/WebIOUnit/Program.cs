// Stand-in for the network I/O unit (a device). Answers UDP on 127.0.0.1:<port>:
// "GET /input?PW=<pw>&" with "input;XXXX" (12 inputs as hex, bit i = input i) and
// "GET /outputaccess?PW=<pw>&State=XXXX&" with "output;XXXX" after storing the outputs.
// Requests with another password get no answer. Stdin lines "on N" / "off N" set inputs.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

class Program
{
	static readonly object sync = new object();
	static int inputs;
	static int outputs;

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 42279;
		string password = args.Length > 1 ? args[1] : string.Empty;
		Console.WriteLine("WebIOUnit on 127.0.0.1:{0}; type 'on N' or 'off N' (N = input 0..11, as In2Out's indexes)", port);
		new Thread(ReadStdin) { IsBackground = true }.Start();

		UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
		while (true) {
			IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
			string request = Encoding.ASCII.GetString(udp.Receive(ref sender));
			string reply = Answer(request, password);
			if (reply == null) continue;
			byte[] data = Encoding.ASCII.GetBytes(reply);
			udp.Send(data, data.Length, sender);
		}
	}

	static string Answer(string request, string password)
	{
		if (!request.StartsWith("GET /")) return null;
		int q = request.IndexOf('?');
		if (q < 0) return null;
		string path = request.Substring(5, q - 5);
		NameValueCollection query = HttpUtility.ParseQueryString(request.Substring(q + 1));
		if ((query["PW"] ?? string.Empty) != password) return null;
		lock (sync) {
			if (path == "input")
				return string.Format("input;{0:X4}", inputs);
			if (path == "outputaccess") {
				outputs = Convert.ToInt32(query["State"] ?? "0", 16);
				Console.WriteLine("output {0:X4}", outputs);
				return string.Format("output;{0:X4}", outputs);
			}
		}
		return null;
	}

	static void ReadStdin()
	{
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int n;
			if (parts.Length != 2 || !int.TryParse(parts[1], out n) || n < 0 || n > 11 || (parts[0] != "on" && parts[0] != "off")) {
				Console.WriteLine("usage: on N | off N (N = 0..11)");
				continue;
			}
			lock (sync) {
				if (parts[0] == "on") inputs |= 1 << n; else inputs &= ~(1 << n);
				Console.WriteLine("input {0} {1} (inputs {2:X4})", n, parts[0], inputs);
			}
		}
	}
}
