// Stand-in for the game backend's lists that its operators fill (promotions, compensations, the app of the day), written
// for this project's scripts: each is read from a JSON file of the server's data folder.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        readonly System.Collections.Generic.HashSet<string> advertsClicked = new System.Collections.Generic.HashSet<string>();

        // The app of the day (AppOfTheDayController): advert/latest gives the one of AppOfTheDay.json; once the player has opened
        // it (advert/<id>/clicked), advert/latest/open answers that the app was installed, so that its reward is paid.
        JsonObject Advert(string route, System.Collections.Generic.Dictionary<string, string> fields)
        {
            string path = Path.Combine(DataPath, "AppOfTheDay.json");
            if (route == "advert/latest") return File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
            if (route == "advert/latest/open")
                return new JsonObject { ["response"] = advertsClicked.Contains(Field(fields, "advert_id") ?? string.Empty) ? "success" : "pending" };
            string[] parts = route.Split('/');
            if (parts.Length == 3 && parts[2] == "clicked") advertsClicked.Add(parts[1]);
            return new JsonObject { ["response"] = "success" };
        }

        // The compensations of Compensations.json ({"key", "rewardType", "rewardValue"} each) that the user has not been given yet:
        // each is given once, when the game deletes it (compensation/delete).
        JsonObject Compensations(User user)
        {
            JsonObject listed = Listed("Compensations.json", 1305, 1306);
            if (user == null || listed["data"] == null) return Status(1306);
            var open = new JsonArray(listed["data"].AsArray().Where(c => !user.Compensated.Contains((string)c["key"])).Select(c => c.DeepClone()).ToArray());
            return open.Count == 0 ? Status(1306) : new JsonObject { ["status"] = 1305, ["data"] = open };
        }

        JsonObject CompensationDeleted(User user, string key)
        {
            JsonObject listed = Listed("Compensations.json", 1305, 1306);
            bool known = listed["data"] != null && listed["data"].AsArray().Any(c => (string)c["key"] == key);
            if (user == null || !known) return new JsonObject { ["status"] = 1303, ["data"] = new JsonObject { ["key"] = key } };
            if (!user.Compensated.Contains(key)) user.Compensated.Add(key);
            return new JsonObject { ["status"] = 1302, ["data"] = new JsonObject { ["key"] = key } };
        }

        // The file's list as the answer's data with the status found, or the status none when it holds none.
        JsonObject Listed(string file, int found, int none)
        {
            string path = Path.Combine(DataPath, file);
            var list = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonArray : null;
            if (list == null || list.Count == 0) return Status(none);
            return new JsonObject { ["status"] = found, ["data"] = list.DeepClone() };
        }
    }
}
