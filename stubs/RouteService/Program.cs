// Stand-in for the Bing Routes / Google Distance Matrix services, which can't be reached from here.
// An HTTP proxy on 127.0.0.1 (port: first argument, default 55480): the business code's requests reach it through
// App.config's <system.net><defaultProxy>, in absolute form (GET http://dev.virtualearth.net/REST/V1/Routes/Driving?... HTTP/1.1).
// A Bing Routes request (wp.0, wp.1 = "lat lon", sent as lat%20lon; "lat,lon" works too) is answered with
// {"resourceSets":[{"resources":[{"travelDistance":km}]}]}, km the great-circle (haversine) distance; anything else gets 404.
// The Google fallback is https (a CONNECT through the proxy), so it gets 404 too.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RouteService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 55480;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("RouteService listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        private static void Handle(TcpClient client)
        {
            using (client)
            {
                string line = "?";
                int status = 500;
                string body = "";
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    line = reader.ReadLine() ?? "";
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { } // the headers
                    string[] parts = line.Split(' ');
                    status = 404;
                    body = "{\"error\":\"not found\"}";
                    Uri uri;
                    if (parts.Length == 3 && parts[0] == "GET" && Uri.TryCreate(parts[1], UriKind.Absolute, out uri)
                        && uri.Scheme == "http" && uri.Host.Equals("dev.virtualearth.net", StringComparison.OrdinalIgnoreCase)
                        && uri.AbsolutePath.TrimEnd('/').Equals("/REST/V1/Routes/Driving", StringComparison.OrdinalIgnoreCase))
                    {
                        double lat0, lon0, lat1, lon1;
                        // Only coordinate waypoints are understood here; the real Routes service
                        // also accepts an address or place name as a waypoint, which this stub
                        // answers with 400.
                        if (ParsePoint(Query(uri, "wp.0"), out lat0, out lon0) && ParsePoint(Query(uri, "wp.1"), out lat1, out lon1))
                        {
                            status = 200;
                            // The real service measures travelDistance along the driving route, so
                            // its figures are usually larger than this straight great-circle
                            // distance, which is rounded here to whole metres.
                            double km = Math.Round(Haversine(lat0, lon0, lat1, lon1), 3);
                            // The real response carries more fields, such as a top-level
                            // statusCode and the route's travelDuration, while this body holds
                            // only the distance.
                            body = "{\"resourceSets\":[{\"resources\":[{\"travelDistance\":" + km.ToString("R", CultureInfo.InvariantCulture) + "}]}]}";
                        }
                        else
                        {
                            status = 400;
                            body = "{\"error\":\"wp.0 and wp.1 must be 'lat lon' or 'lat,lon'\"}";
                        }
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : status == 400 ? " Bad Request" : " Not Found")
                        + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                    client.Client.Shutdown(SocketShutdown.Send);
                }
                catch (Exception ex)
                {
                    body = ex.GetType().Name + ": " + ex.Message;
                }
                Console.WriteLine(line + " -> " + status + " " + body);
            }
        }

        private static string Query(Uri uri, string name)
        {
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)).Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            }
            return null;
        }

        // "lat lon" (decimal point or comma) or "lat,lon" (decimal point).
        private static bool ParsePoint(string text, out double lat, out double lon)
        {
            lat = lon = 0;
            if (text == null) return false;
            text = text.Trim();
            string[] p = text.IndexOfAny(new[] { ' ', '\t' }) >= 0
                ? text.Replace(',', '.').Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                : text.Split(',');
            return p.Length == 2
                && double.TryParse(p[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(p[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                && Math.Abs(lat) <= 90 && Math.Abs(lon) <= 180;
        }

        private static double Haversine(double lat0, double lon0, double lat1, double lon1)
        {
            const double R = 6371.0;
            double rad = Math.PI / 180;
            double dLat = (lat1 - lat0) * rad, dLon = (lon1 - lon0) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat0 * rad) * Math.Cos(lat1 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
