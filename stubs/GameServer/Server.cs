// Stands in for the game's own server (the peer of BelviriaMysqlConnector and of the level download). Plain
// stand-in: an HTTP server on 127.0.0.1 that answers in the XML form the game's callers parse, keeps what is
// posted (in memory, and in <stateFolder>/shared_data.json and coupon_claims.json when given a folder), and
// serves the level XML. The host and the tests start it; port from BELVIRIA_SERVER_PORT (default 8085).
//
// Contract. Base: http://127.0.0.1:<port>/conn_fantasy_story/
// Fields are read from the query string and from a POST body (application/x-www-form-urlencoded or
// multipart/form-data). Every answer but GameLevel.xml is one XML element, text/xml UTF-8: <Data error="…" …/>
//   claim_coupon      fields: code, sID (the player's id; optional, default "")
//                     <Data error="0"  data="gold:500,energy:5"/>  claimed: comma-separated itemID:quantity
//                     <Data error="-1" data=""/>  unknown code      <Data error="-2" data=""/>  expired
//                     <Data error="-3" data=""/>  this sID has already claimed the code
//   get_constant      no fields.  <Data error="0" app_version="1.0" news="…"/>
//   post_shared_data  fields: sID, facebookID, gameVer, gameVerCode, level, used_character, village_data,
//                     heroes_data, level_data, furthest_level, total_score, total_star, inventory, golds,
//                     diamonds, energy (missing ones are kept as ""). Kept under sID (or facebookID when sID is
//                     empty), replacing the earlier record.  <Data error="0" data="saved"/>
//   get_shared_data   fields: sID, facebookID. Finds the record kept under sID, else one whose facebookID matches.
//                     found:     <Data error="0" isValid="1" gameVer="…" … energy="…"/> (the 14 posted fields)
//                     not found: <Data error="0" isValid="0"/>
//   GameLevel.xml     the level XML file the server was given (default: Resources/Levels/GameLevel_Easy.xml)
//   anything else     404, empty body.
// The coupons and the constants come from server_data.json beside this file (or the file the server is given).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        const string Root = "/conn_fantasy_story/";
        static readonly string[] SharedFields = {
            "gameVer", "gameVerCode", "level", "used_character", "village_data", "heroes_data", "level_data",
            "furthest_level", "total_score", "total_star", "inventory", "golds", "diamonds", "energy"
        };

        readonly string stateFolder, levelXmlPath;
        readonly JObject serverData;
        readonly object gate = new object();
        Dictionary<string, Dictionary<string, string>> shared = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, List<string>> claims = new Dictionary<string, List<string>>();
        HttpListener listener;

        /// <summary>The port named by BELVIRIA_SERVER_PORT, 8085 when unset.</summary>
        public static int PortFromSetting
        {
            get { int p; return int.TryParse(Environment.GetEnvironmentVariable("BELVIRIA_SERVER_PORT"), out p) ? p : 8085; }
        }

        /// <param name="stateFolder">where posted data and coupon claims are kept as JSON; null keeps them in memory only</param>
        /// <param name="levelXmlPath">the level XML to serve; null: Resources/Levels/GameLevel_Easy.xml</param>
        /// <param name="serverDataPath">coupons and constants; null: server_data.json beside this file</param>
        public Server(string stateFolder = null, string levelXmlPath = null, string serverDataPath = null)
        {
            this.stateFolder = stateFolder;
            this.levelXmlPath = levelXmlPath ?? FindFile("Resources/Levels/GameLevel_Easy.xml", "src/Resources/Levels/GameLevel_Easy.xml");
            serverData = JObject.Parse(File.ReadAllText(serverDataPath ?? FindFile("GameServer/server_data.json", "stubs/GameServer/server_data.json")));
            if (stateFolder != null) {
                shared = ReadState(shared, "shared_data.json");
                claims = ReadState(claims, "coupon_claims.json");
            }
        }

        public void Start() { Start(PortFromSetting); }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            HttpListener l = listener;
            Task.Run(async () => {
                while (l.IsListening) {
                    HttpListenerContext context;
                    try { context = await l.GetContextAsync(); } catch (Exception) { return; }
                    Handle(context);
                }
            });
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try {
                string path = context.Request.Url.AbsolutePath;
                NameValueCollection fields = ReadFields(context.Request);
                string body = null;
                if (path.StartsWith(Root)) {
                    switch (path.Substring(Root.Length)) {
                        case "claim_coupon": body = ClaimCoupon(fields["code"] ?? "", fields["sID"] ?? ""); break;
                        case "get_constant": body = Data("0", "app_version", (string)serverData["constant"]["app_version"], "news", (string)serverData["constant"]["news"]); break;
                        case "post_shared_data": body = PostSharedData(fields); break;
                        case "get_shared_data": body = GetSharedData(fields["sID"] ?? "", fields["facebookID"] ?? ""); break;
                        case "GameLevel.xml": body = File.ReadAllText(levelXmlPath); break;
                    }
                }
                Console.WriteLine("[GameServer] " + context.Request.HttpMethod + " " + path + (body == null ? " -> 404" : ""));
                if (body == null) {
                    response.StatusCode = 404;
                } else {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    response.ContentType = "text/xml; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            } catch (Exception e) {
                Console.WriteLine("[GameServer] " + e.Message);
                response.StatusCode = 500;
            }
            response.Close();
        }

        string ClaimCoupon(string code, string sID)
        {
            foreach (JObject coupon in (JArray)serverData["coupons"]) {
                if ((string)coupon["code"] != code) continue;
                if (DateTime.Parse((string)coupon["expires"], System.Globalization.CultureInfo.InvariantCulture) < DateTime.Now) return Data("-2", "data", "");
                lock (gate) {
                    List<string> claimed;
                    if (!claims.TryGetValue(sID, out claimed)) claims[sID] = claimed = new List<string>();
                    if (claimed.Contains(code)) return Data("-3", "data", "");
                    claimed.Add(code);
                    WriteState(claims, "coupon_claims.json");
                }
                return Data("0", "data", (string)coupon["items"]);
            }
            return Data("-1", "data", "");
        }

        string PostSharedData(NameValueCollection fields)
        {
            Dictionary<string, string> record = new Dictionary<string, string>();
            record["sID"] = fields["sID"] ?? "";
            record["facebookID"] = fields["facebookID"] ?? "";
            foreach (string f in SharedFields) record[f] = fields[f] ?? "";
            lock (gate) {
                shared[record["sID"] != "" ? record["sID"] : record["facebookID"]] = record;
                WriteState(shared, "shared_data.json");
            }
            return Data("0", "data", "saved");
        }

        string GetSharedData(string sID, string facebookID)
        {
            Dictionary<string, string> record = null;
            lock (gate) {
                if (!shared.TryGetValue(sID, out record) && facebookID != "")
                    foreach (Dictionary<string, string> r in shared.Values)
                        if (r["facebookID"] == facebookID) record = r;
            }
            if (record == null) return Data("0", "isValid", "0");
            List<string> attributes = new List<string> { "isValid", "1" };
            foreach (string f in SharedFields) { attributes.Add(f); attributes.Add(record[f]); }
            return Data("0", attributes.ToArray());
        }

        /// <summary>One Data element: error, then name/value pairs.</summary>
        static string Data(string error, params string[] nameValues)
        {
            XElement data = new XElement("Data", new XAttribute("error", error));
            for (int i = 0; i + 1 < nameValues.Length; i += 2) data.Add(new XAttribute(nameValues[i], nameValues[i + 1] ?? ""));
            return data.ToString(SaveOptions.DisableFormatting);
        }

        static NameValueCollection ReadFields(HttpListenerRequest request)
        {
            NameValueCollection fields = new NameValueCollection(request.QueryString);
            if (!request.HasEntityBody) return fields;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string type = request.ContentType ?? "";
            int b = type.IndexOf("boundary=");
            if (type.StartsWith("multipart/form-data") && b >= 0) {
                string boundary = "--" + type.Substring(b + 9).Trim('"');
                foreach (string part in body.Split(boundary)) {
                    int headerEnd = part.IndexOf("\r\n\r\n");
                    int n = part.IndexOf("name=\"");
                    if (headerEnd < 0 || n < 0 || n > headerEnd) continue;
                    string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    string value = part.Substring(headerEnd + 4);
                    fields[name] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
            } else {
                fields.Add(HttpUtility.ParseQueryString(body));
            }
            return fields;
        }

        T ReadState<T>(T empty, string file)
        {
            string path = Path.Combine(stateFolder, file);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : empty;
        }

        void WriteState(object state, string file)
        {
            if (stateFolder == null) return;
            Directory.CreateDirectory(stateFolder);
            File.WriteAllText(Path.Combine(stateFolder, file), JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        /// <summary>The file in the output folder, else the one in the source tree (found from this file's own path).</summary>
        static string FindFile(string inOutput, string inTree, [CallerFilePath] string thisFile = "")
        {
            string path = Path.Combine(AppContext.BaseDirectory, inOutput);
            return File.Exists(path) ? path : Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", inTree);
        }
    }
}
