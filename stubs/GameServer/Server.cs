// Stand-in for the game's servers (asset download server, game backend, save game store, weather, force-update file), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    // A small HTTP server on 127.0.0.1: the files of DataPath (ChangeLog.json, bundles) and the backend calls of the scripts.
    // Requests are routed by path only; the host names of the code reach it through UnityEngine.WWW.HostMappings (MapHosts).
    public partial class Server
    {
        // Every host that the scripts send requests to at run time.
        public static readonly string[] Hosts =
        {
            "api.game-backend.example",     // ServerCommunicationController's backend, StartLoadCachedWeather's default
            "api.example",                  // LaunchController.ServerURL (the backend of release builds)
            "assetbundles.example",         // LaunchController: ChangeLog.json and the bundles its entries point at
            "api.savegames.example",        // RecoverGameDataController: save_games/<user>_<slot>
            "s3-eu-west-1.amazonaws.com",   // ServerCommunicationController.AskForForceUpdate
            "graph.facebook.com"            // profile pictures of Facebook friends
        };

        const string TokenPrefix = "gs-";

        class User
        {
            public int Id;
            public string Token, Email, Password, FacebookId, InviteCode, Save, BugreportSave;
            public int Invited, Confirmed;
            public bool Redeemed;
            public List<string> Compensated = new List<string>();   // the keys of the compensations given (deleted) to the user
        }

        readonly object sync = new object();
        readonly List<User> users = new List<User>();
        readonly Dictionary<string, string> saveGames = new Dictionary<string, string>();
        readonly HashSet<string> loggedUnknown = new HashSet<string>();
        HttpListener listener;

        // Folder of the served files: GAME_SERVER_DATA, else data/server/ of the repository (the folder holding Game.sln).
        public string DataPath { get; set; } = FindDataPath();
        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        public static string FindDataPath()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (!string.IsNullOrEmpty(setting)) return setting;
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return Path.Combine(dir.FullName, "data", "server");
            return Path.Combine(AppContext.BaseDirectory, "data", "server");
        }

        // Its users and the cloud save games are kept in this file of its data folder, so that they outlast a run: one
        // player's invite code is found by another player's later start.
        string UsersFile { get { return Path.Combine(DataPath, "users.json"); } }

        void LoadUsers()
        {
            if (!File.Exists(UsersFile)) return;
            var kept = JsonNode.Parse(File.ReadAllText(UsersFile));
            users.Clear();
            foreach (JsonNode u in kept["users"].AsArray())
                users.Add(new User { Id = (int)u["Id"], Token = (string)u["Token"], Email = (string)u["Email"], Password = (string)u["Password"],
                    FacebookId = (string)u["FacebookId"], InviteCode = (string)u["InviteCode"], Save = (string)u["Save"], BugreportSave = (string)u["BugreportSave"],
                    Invited = (int)u["Invited"], Confirmed = (int)u["Confirmed"], Redeemed = (bool)u["Redeemed"],
                    Compensated = u["Compensated"] == null ? new List<string>() : u["Compensated"].AsArray().Select(key => (string)key).ToList() });
            saveGames.Clear();
            foreach (var entry in kept["saveGames"].AsObject()) saveGames[entry.Key] = (string)entry.Value;
        }

        void SaveUsers()
        {
            var list = new JsonArray();
            foreach (User u in users)
                list.Add(new JsonObject { ["Id"] = u.Id, ["Token"] = u.Token, ["Email"] = u.Email, ["Password"] = u.Password, ["FacebookId"] = u.FacebookId,
                    ["InviteCode"] = u.InviteCode, ["Save"] = u.Save, ["BugreportSave"] = u.BugreportSave, ["Invited"] = u.Invited,
                    ["Confirmed"] = u.Confirmed, ["Redeemed"] = u.Redeemed, ["Compensated"] = new JsonArray(u.Compensated.Select(key => (JsonNode)key).ToArray()) });
            var games = new JsonObject();
            foreach (var entry in saveGames) games[entry.Key] = entry.Value;
            string temp = UsersFile + "." + Port + ".tmp";
            File.WriteAllText(temp, new JsonObject { ["users"] = list, ["saveGames"] = games }.ToJsonString());
            File.Move(temp, UsersFile, true);
        }

        public void Start(int port = 0)
        {
            lock (sync) LoadUsers();
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            var running = listener;
            new Thread(() => Listen(running)) { IsBackground = true, Name = "GameServer" }.Start();
            Console.WriteLine("[GameServer] listening on " + BaseUrl + ", files from " + DataPath);
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        // Points every host of the code at address ("127.0.0.1:port").
        public static void MapHosts(string address)
        {
            lock (UnityEngine.WWW.HostMappings)
                foreach (string host in Hosts) UnityEngine.WWW.HostMappings[host] = address;
        }

        public void MapHosts() { MapHosts("127.0.0.1:" + Port); }

        void Listen(HttpListener running)
        {
            while (running.IsListening)
            {
                HttpListenerContext context;
                try { context = running.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                byte[] body;
                using (var copy = new MemoryStream()) { request.InputStream.CopyTo(copy); body = copy.ToArray(); }
                string path = request.Url.AbsolutePath;
                int status = 200;
                string contentType = "application/json";
                byte[] answer = Answer(path, request, body, ref status, ref contentType);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] " + e.Message);
                try { context.Response.Abort(); } catch (Exception) {}
            }
        }

        byte[] Answer(string path, HttpListenerRequest request, byte[] body, ref int status, ref string contentType)
        {
            string route = path.Trim('/');
            var fields = Fields(request.Url.Query.TrimStart('?'));
            if (!route.StartsWith("save_games/"))
                foreach (var f in Fields(Encoding.UTF8.GetString(body))) fields[f.Key] = f.Value;
            string token = request.Headers["froggy-auth"] ?? Field(fields, "oauth");   // the GET calls send it as "oauth"

            JsonObject json = Backend(route, request.Url.Query, fields, token, body);
            if (json != null) return Encoding.UTF8.GetBytes(json.ToJsonString());

            // The Graph API's <id>/picture gives that person's profile picture; here every such
            // two-part path, whatever the id, gets the same fixed image OnePixelPng.
            if (route.EndsWith("/picture") && route.Split('/').Length == 2)
            {
                contentType = "image/png";
                return Convert.FromBase64String(OnePixelPng);
            }

            string file = FindFile(path);
            if (file != null)
            {
                contentType = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json" : "application/octet-stream";
                return File.ReadAllBytes(file);
            }

            byte[] bundle = ZipBundleFolder(path);
            if (bundle != null)
            {
                contentType = "application/octet-stream";
                return bundle;
            }

            lock (sync)
                if (loggedUnknown.Add(path)) Console.WriteLine("[GameServer] unknown path " + request.HttpMethod + " " + path);
            status = 404;
            return Encoding.UTF8.GetBytes(new JsonObject { ["status"] = 1, ["error"] = "unknown path " + path }.ToJsonString());
        }

        // The file at the request's path under DataPath, else the file of that name directly in DataPath.
        string FindFile(string path)
        {
            string relative = Uri.UnescapeDataString(path).TrimStart('/');
            if (relative.Length == 0) return null;
            string file = Path.Combine(DataPath, relative.Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(file)) return file;
            file = Path.Combine(DataPath, Path.GetFileName(relative));
            return File.Exists(file) ? file : null;
        }

        // A bundle (<name>.unity3d) is kept in the repo as the folder <name>/ of its asset files: it is sent as
        // the zip of that folder, which is the bundle format of the engine stand-in's AssetBundle.
        byte[] ZipBundleFolder(string path)
        {
            string relative = Uri.UnescapeDataString(path).TrimStart('/');
            if (!relative.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase)) return null;
            string folder = Path.Combine(DataPath, relative.Substring(0, relative.Length - ".unity3d".Length).Replace('/', Path.DirectorySeparatorChar));
            if (!Directory.Exists(folder)) return null;
            using (var memory = new MemoryStream())
            {
                using (var zip = new System.IO.Compression.ZipArchive(memory, System.IO.Compression.ZipArchiveMode.Create))
                    foreach (string file in Directory.GetFiles(folder))
                        System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zip, file, Path.GetFileName(file));
                return memory.ToArray();
            }
        }

        // The answer of a backend call, or null when the route is none.
        JsonObject Backend(string route, string query, Dictionary<string, string> fields, string token, byte[] body)
        {
            lock (sync)
            {
                // Another phone's server (a host beside this one) may have kept users since: the file is read again first.
                if (Directory.Exists(DataPath)) LoadUsers();
                JsonObject answer = BackendAnswer(route, query, fields, token, body);
                if (answer != null && Directory.Exists(DataPath)) SaveUsers();
                return answer;
            }
        }

        JsonObject BackendAnswer(string route, string query, Dictionary<string, string> fields, string token, byte[] body)
        {
            {
                User user = FindUser(token);
                switch (route)
                {
                    case "user/register/guest":
                    {
                        User guest = NewUser();
                        return new JsonObject { ["status"] = 1005, ["token"] = guest.Token, ["inviteCode"] = guest.InviteCode };
                    }
                    case "user/register":
                    {
                        string email = Field(fields, "email"), facebookId = Field(fields, "facebook_id");
                        if (email != null && users.Exists(u => u.Email == email)) return Status(1010);
                        if (email == null && facebookId != null && users.Exists(u => u.FacebookId == facebookId)) return Status(1012);
                        User registered = NewUser();
                        registered.Email = email;
                        registered.Password = Field(fields, "password");
                        registered.FacebookId = facebookId;
                        return new JsonObject { ["status"] = 1000, ["token"] = registered.Token, ["inviteCode"] = registered.InviteCode };
                    }
                    case "user/login":
                    {
                        string email = Field(fields, "email"), facebookId = Field(fields, "facebook_id");
                        User found = email != null ? users.Find(u => u.Email == email) : users.Find(u => facebookId != null && u.FacebookId == facebookId);
                        if (found == null) return Status(email != null ? 1103 : 1151);
                        if (email != null && found.Password != Field(fields, "password")) return Status(1102);
                        return new JsonObject { ["status"] = 1100, ["token"] = found.Token };
                    }
                    case "user/login/token":
                        return Status(user != null ? 3000 : 3001);
                    case "savegame":
                    {
                        if (user == null) return Status(3001);
                        string posted = Field(fields, "Savegame");
                        if (posted != null)
                        {
                            if (query.Contains("isBugreport")) user.BugreportSave = posted;
                            else user.Save = posted;
                            return Status(2000);
                        }
                        if (user.Save == null) return Status(2001);
                        return new JsonObject { ["status"] = 2005, ["data"] = ParseOrText(user.Save) };
                    }
                    case "savegame/time":
                    {
                        if (user == null) return Status(3001);
                        var save = user.Save == null ? null : ParseOrText(user.Save) as JsonObject;
                        long time;
                        if (save == null || save["SaveTime"] == null || !long.TryParse(save["SaveTime"].ToString(), out time)) return Status(2051);
                        return new JsonObject { ["status"] = 2050, ["savetime"] = time };
                    }
                    case "tracking/activity":
                        return Status(4000);
                    case "iap/started":
                        return Status(1500);
                    case "iap/updated":
                        return Status(1510);
                    case "promo/get":
                        return Listed("Promotions.json", 1550, 1551);
                    case "compensation/get":
                        return Compensations(user);
                    case "compensation/delete":
                        return CompensationDeleted(user, Field(fields, "compensation_id") ?? string.Empty);
                    case "friend/code":
                        if (user == null) return Status(1313);
                        return new JsonObject { ["status"] = 1312, ["inviteCode"] = user.InviteCode, ["data"] = new JsonObject { ["inviteCode"] = user.InviteCode } };
                    case "friend/code/check":
                    {
                        string code = (Field(fields, "invite_code") ?? string.Empty).Trim().ToUpperInvariant();
                        User owner = users.Find(u => u.InviteCode == code);
                        if (user == null || owner == null || owner == user || user.Redeemed) return Status(1311);
                        user.Redeemed = true;
                        owner.Invited++;
                        return Status(1310);
                    }
                    case "friend/invited/new":
                        return new JsonObject { ["status"] = 1315, ["data"] = new JsonObject { ["count"] = user == null ? 0 : user.Invited - user.Confirmed } };
                    case "friend/invited/set":
                    {
                        int done;
                        if (user != null && int.TryParse(Field(fields, "done"), out done)) user.Confirmed = Math.Min(user.Invited, user.Confirmed + done);
                        return Status(1320);
                    }
                    case "weather/forecast":
                        return Forecast.Days(Number(fields, "latitude", 51.05), Number(fields, "longitude", 13.733), (int)Number(fields, "days", 3), DateTime.Today);
                    case "force-update/force-update.json":
                        // The versions that must or should update: force-update.json of the data folder when there is one.
                        string asked = Path.Combine(DataPath, "force-update.json");
                        if (File.Exists(asked)) return new JsonObject { ["status"] = 6000, ["data"] = JsonNode.Parse(File.ReadAllText(asked)) };
                        return new JsonObject { ["status"] = 6000, ["data"] = new JsonObject { ["showForceUpdate"] = new JsonArray(), ["showSoftUpdate"] = new JsonArray() } };
                }
                if (route.StartsWith("advert/")) return Advert(route, fields);
                if (route.StartsWith("save_games/"))
                {
                    // RecoverGameDataController: a POST keeps the body (the JSON {"save_game":{"options":{...}}}) under the key, a GET gives it back in "data".
                    string key = route.Substring("save_games/".Length);
                    if (body.Length > 0)
                    {
                        saveGames[key] = Encoding.UTF8.GetString(body);
                        return Status(2000);
                    }
                    string saved;
                    if (!saveGames.TryGetValue(key, out saved)) return null;
                    return new JsonObject { ["status"] = 2005, ["data"] = ParseOrText(saved) };
                }
                return null;
            }
        }

        User NewUser()
        {
            var user = new User { Id = users.Count + 1 };
            user.Token = TokenPrefix + user.Id + "-" + Guid.NewGuid().ToString("N");
            user.InviteCode = "FROG" + user.Id.ToString("D4");
            users.Add(user);
            return user;
        }

        // A token this server handed out; one from an earlier run of the server ("gs-<id>-…") is taken as that user again.
        User FindUser(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            User user = users.Find(u => u.Token == token);
            if (user != null || !token.StartsWith(TokenPrefix)) return user;
            user = NewUser();
            user.Token = token;
            return user;
        }

        static JsonObject Status(int status) { return new JsonObject { ["status"] = status }; }

        static JsonNode ParseOrText(string text)
        {
            try { return JsonNode.Parse(text); }
            catch (Exception) { return JsonValue.Create(text); }
        }

        static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        static double Number(Dictionary<string, string> fields, string name, double fallback)
        {
            double value;
            return double.TryParse(Field(fields, name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        static Dictionary<string, string> Fields(string encoded)
        {
            var fields = new Dictionary<string, string>();
            foreach (string part in encoded.Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
                fields[name] = eq < 0 ? string.Empty : WebUtility.UrlDecode(part.Substring(eq + 1));
            }
            return fields;
        }

        const string OnePixelPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";
    }
}
