// Stand-in for the game backend's lists that its operators fill (promotions, compensations, the app of the day), written
// for this project's scripts: each is read from a JSON file of the server's data folder.
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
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
