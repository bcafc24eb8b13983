// Stand-in for SQL Server (a TDS server over SQLite), used because SQL Server can't be had here.
// Usage: SqlServer <port> <store.sqlite path> <schema.sql path>
// Listens on 127.0.0.1:<port>; creates the store from the schema file when the store is missing.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServer <port> <store.sqlite path> <schema.sql path>");
                return 2;
            }
            try
            {
                Store.Open(args[1], args[2]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SqlServer stand-in: cannot open the store: " + e.Message);
                return 1;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("SqlServer stand-in: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("SQL Server stand-in (TDS over SQLite) listening on 127.0.0.1:" + port + ", store " + args[1]);
            int spid = 50;
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var session = new TdsSession(client, Interlocked.Increment(ref spid));
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }
}
