/*
 * Runs one HTTP server for all tests, made by the first call to Start. The listener binds to a
 * free loopback port and becomes the default web proxy, so every request the app makes through
 * WebRequest comes here whatever its address. A background thread takes one connection at a time,
 * records the requested address in Requested, and answers with the same feed, or a 404 for
 * addresses ending in /missing. Tests read Requested to see which feed the app asked for last.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PersonalFinance.Tests
{
    /// <summary>
    /// A feed server on 127.0.0.1, set as the proxy for every web request, so the feed addresses
    /// stay as the app has them.
    /// </summary>
    internal sealed class FeedServer
    {
        /// <summary>
        /// Only the first item has a pubDate, categories, media content and an escaped HTML
        /// description; the second has escaped ampersands in its title and link.
        /// </summary>
        internal const string Feed =
            "<?xml version=\"1.0\"?><rss version=\"2.0\" xmlns:media=\"http://search.yahoo.com/mrss/\"><channel>" +
            "<title>Channel</title><link>http://channel.test/</link>" +
            "<item><title>Rates rise</title><link>http://example.test/1</link>" +
            "<description>&lt;p&gt;Rates &lt;b&gt;up&lt;/b&gt;&lt;/p&gt;</description><category>Banks</category><category>Rates</category>" +
            "<media:content url=\"http://example.test/1.jpg\" medium=\"image\"/><pubDate>Fri, 03 Sep 2010 14:54:00 EDT</pubDate></item>" +
            "<item><title>Gold &amp; silver</title><link>http://example.test/2?id=2&amp;page=1</link><description>Metals</description></item>" +
            "<item><title>Third</title><link>http://example.test/3</link><description>More</description></item>" +
            "</channel></rss>";

        static readonly Lazy<FeedServer> shared = new Lazy<FeedServer>(() => new FeedServer());

        /// <summary>
        /// Port 0 lets the system choose a free port, which the constructor reads back for the
        /// proxy address.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        internal readonly ConcurrentQueue<string> Requested = new ConcurrentQueue<string>();

        /// <summary>
        /// Starts the one server of the tests, once.
        /// </summary>
        internal static FeedServer Start()
        {
            return shared.Value;
        }

        FeedServer()
        {
            listener.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream);
                    // Through a proxy the request line holds the whole absolute address, so its
                    // second word is the full feed address the app used.
                    string address = reader.ReadLine().Split(' ')[1];
                    Requested.Enqueue(address);
                    // Header lines are read up to the blank line that ends them; a request body is
                    // never read.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    byte[] body = Encoding.UTF8.GetBytes(Feed);
                    // Content-Length counts UTF-8 bytes, not characters; Connection: close plus
                    // disposing the client ends each reply, and a 404 still carries the feed body.
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + (address.EndsWith("/missing") ? "404 Not Found" : "200 OK") + "\r\nContent-Type: text/xml\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n"));
                    stream.Write(body);
                }
            }
        }
    }
}
