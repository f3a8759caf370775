// Stand-in for the remote-control relay server that NetworkedControl (src/) connects to. It listens
// on 127.0.0.1, answers each "createRoom" with "roomId:" and a new room id, and sends each line read
// from standard input to the connected clients as "data:" followed by the line.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Program
{
    const int DefaultPort = 41840;
    const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    static readonly List<TcpClient> clients = new List<TcpClient>();
    static readonly Random random = new Random();

    public static int Main(string[] args)
    {
        int port = DefaultPort;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("Usage: RemoteControlServer [port]");
            return 1;
        }
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Listening on 127.0.0.1:" + port);
        Thread acceptThread = new Thread(() => AcceptClients(listener));
        acceptThread.IsBackground = true;
        acceptThread.Start();

        // Each line of standard input goes to every connected client; the end of input ends the server.
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Send("data:" + line);
        }
        listener.Stop();
        return 0;
    }

    static void AcceptClients(TcpListener listener)
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Console.WriteLine("Client connected from " + client.Client.RemoteEndPoint);
            lock (clients)
            {
                clients.Add(client);
            }
            Thread readThread = new Thread(() => ReadClient(client));
            readThread.IsBackground = true;
            readThread.Start();
        }
    }

    static void ReadClient(TcpClient client)
    {
        byte[] bytes = new byte[1024];
        try
        {
            NetworkStream stream = client.GetStream();
            int length;
            // One answer per chunk read that contains "createRoom"; NetworkedControl parses each
            // chunk it receives as one message.
            while ((length = stream.Read(bytes, 0, bytes.Length)) != 0)
            {
                string message = Encoding.ASCII.GetString(bytes, 0, length);
                if (message.Contains("createRoom"))
                {
                    Write(client, "roomId:" + NewRoomId());
                }
            }
        }
        catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException)
        {
        }
        lock (clients)
        {
            clients.Remove(client);
        }
        client.Close();
    }

    static string NewRoomId()
    {
        char[] id = new char[6];
        lock (random)
        {
            for (int i = 0; i < id.Length; i++)
            {
                id[i] = Alphabet[random.Next(Alphabet.Length)];
            }
        }
        return new string(id);
    }

    static void Send(string message)
    {
        List<TcpClient> targets;
        lock (clients)
        {
            targets = new List<TcpClient>(clients);
        }
        foreach (TcpClient client in targets)
        {
            Write(client, message);
        }
    }

    static void Write(TcpClient client, string message)
    {
        byte[] data = Encoding.ASCII.GetBytes(message);
        try
        {
            // The reader thread and the input loop both write; one message at a time per client.
            lock (client)
            {
                client.GetStream().Write(data, 0, data.Length);
            }
        }
        catch (Exception e) when (e is System.IO.IOException || e is InvalidOperationException || e is ObjectDisposedException)
        {
        }
    }
}
