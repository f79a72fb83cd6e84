// Stands in for the app's backend: the version check and the device registration service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SyviTor.Server
{
    public class Registration
    {
        [JsonPropertyName("mobileDeviceId")]
        public string MobileDeviceId { get; set; }

        [JsonPropertyName("firebaseRegistrationId")]
        public string FirebaseRegistrationId { get; set; }

        [JsonPropertyName("deviceType")]
        public string DeviceType { get; set; }

        [JsonPropertyName("UserEmailAddress")]
        public string UserEmailAddress { get; set; }
    }

    public static class Program
    {
        static string user = "syvitorapp";
        static string password = "Tx7#mobile";
        static string androidVersion = "1.0";
        static string dataDir = Path.Combine(Path.GetTempPath(), "syvitor-server");

        public static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--data": dataDir = value; break;
                    case "--user": user = value; break;
                    case "--password": password = value; break;
                    case "--android-version": androidVersion = value; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            if (port <= 0 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: Server --port P [--data DIR] [--user U --password W] [--android-version V]");
                return 2;
            }
            Directory.CreateDirectory(dataDir);

            string prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Log("listening on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status;
                try
                {
                    status = Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    status = Send(context.Response, 500, "text/plain", "error");
                }
                Log(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
            }
        }

        static int Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (!Authorized(request.Headers["Authorization"]))
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"syvitor\"");
                return Send(response, 401, "text/plain", "unauthorized");
            }
            string[] parts = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            int n = parts.Length;
            string method = request.HttpMethod;

            if (method == "GET" && n >= 2 && Is(parts[n - 2], "AppVersion"))
            {
                string json = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    ["OS_Type"] = parts[n - 1],
                    ["Version"] = androidVersion,
                });
                return Send(response, 200, "application/json", json);
            }
            if (method == "POST" && n >= 2 && Is(parts[n - 2], "Device") && Is(parts[n - 1], "Register"))
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Registration registration;
                try
                {
                    registration = JsonSerializer.Deserialize<Registration>(body);
                }
                catch (JsonException)
                {
                    registration = null;
                }
                if (registration == null)
                {
                    return Send(response, 400, "text/plain", "bad registration");
                }
                Save(registration);
                return Send(response, 200, "application/json", "true");
            }
            if (method == "GET" && n >= 1 && Is(parts[n - 1], "Device"))
            {
                return Send(response, 200, "application/json", JsonSerializer.Serialize(LoadAll()));
            }
            return Send(response, 404, "text/plain", "not found");
        }

        static bool Is(string segment, string name)
        {
            return string.Equals(segment, name, StringComparison.OrdinalIgnoreCase);
        }

        static bool Authorized(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            try
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                return pair == user + ":" + password;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        static void Save(Registration registration)
        {
            // One file per device id; the name is the id in hex so any id is a safe file name.
            string id = registration.MobileDeviceId ?? "";
            string file = Path.Combine(dataDir, "device-" + Convert.ToHexString(Encoding.UTF8.GetBytes(id)) + ".json");
            File.WriteAllText(file, JsonSerializer.Serialize(registration));
        }

        static List<Registration> LoadAll()
        {
            return Directory.GetFiles(dataDir, "device-*.json")
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => JsonSerializer.Deserialize<Registration>(File.ReadAllText(f)))
                .ToList();
        }

        static int Send(HttpListenerResponse response, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
            return status;
        }

        static void Log(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }
}
