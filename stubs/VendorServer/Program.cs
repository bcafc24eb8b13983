// Stand-in for the vendor's web service: a small HTTP/1.1 server on 127.0.0.1 that answers what the
// program asks of the real service, computing every answer from a data folder at request time.
//
// Start:  dotnet VendorServer.dll <port> <data folder>
//
// Addresses (the program's settings point siteLink, siteDownloadDataLink, mainSiteLink here):
//   POST .../generalServiceProcess.php   JSON body {firma_id, appKey, version, type, ...}: a request;
//                                        multipart/form-data with a part "file": an upload
//   GET  /desktopFiles/NAME.zip          a list file named in an earlier answer's fileAdress
//   GET  /files/NAME                     a file of the data folder's files/ (banner, required files)
//   GET  /sendOdealPOS?branchID=&salesCode=
//
// Data folder layout (JSON files may carry // comments):
//   appOptions.json               the getAppOptions answer (status defaults to true; licenseStatus
//                                 is always answered false: it stands for a licence server, which refuses)
//   appFiles.json                 the getAppFiles answer: status, downloadURL, files
//   banner.json                   the getBannerInfo answer: status, bannerURL, clickURL, show
//                                 ("{base}" in a string of these three files becomes http://127.0.0.1:PORT)
//   files/NAME                    served at /files/NAME
//   lists/FIRMID/TYPE.json        a JSON array of the rows the service's panel holds for that firm and
//                                 list type; a request of that type answers {"status":true,"fileAdress":
//                                 "NAME.zip"} (NAME.zip holds NAME.txt = gzip of {"Results":[rows]}),
//                                 with no file or no rows {"status":false}
//   lists/FIRMID/integrationList.json  optional; without it integrationList answers the rows
//                                 {"type":TYPE,"count":N} for every other list of that firm that has rows
//   uploads/FIRMID/TYPE/NNNN.zip  every upload as received (NNNN = 0001, 0002, ...);
//   uploads/FIRMID/TYPE/NNNN.json the JSON it holds, un-gzipped
//   odeal.jsonl                   one line per recorded sendOdealPOS request: {"id","branchID","salesCode","time"}
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace VendorServer
{
    static class Program
    {
        static string dataDir;
        static string baseUrl;
        static readonly object gate = new object();
        // List files handed out in answers, built when the answer is given: NAME.zip -> bytes.
        static readonly ConcurrentDictionary<string, byte[]> listFiles = new ConcurrentDictionary<string, byte[]>();
        static readonly ConcurrentQueue<string> listFileOrder = new ConcurrentQueue<string>();
        static readonly JsonSerializerOptions jsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonDocumentOptions jsonIn = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        static readonly Regex safeName = new Regex(@"^[A-Za-z0-9_][A-Za-z0-9_.]*$");

        static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: VendorServer <port> <data folder>");
                return 2;
            }
            dataDir = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(dataDir);
            baseUrl = "http://127.0.0.1:" + port;

            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Console.WriteLine("VendorServer (vendor web service stand-in) on " + baseUrl + "/, data " + dataDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                Task.Run(() => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            string method = ctx.Request.HttpMethod;
            string path = Regex.Replace(ctx.Request.RawUrl.Split('?')[0], "/{2,}", "/");
            string note = "";
            try
            {
                if (method == "POST" && path.EndsWith("/generalServiceProcess.php"))
                {
                    byte[] body = ReadAll(ctx.Request.InputStream);
                    string contentType = ctx.Request.ContentType ?? "";
                    JsonObject answer;
                    lock (gate)
                        answer = contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)
                            ? Upload(body, contentType, ref note)
                            : Request(body, contentType, ref note);
                    note += " -> " + answer.ToJsonString(jsonOut);
                    SendJson(ctx, answer);
                }
                else if (method == "GET" && path.StartsWith("/desktopFiles/"))
                {
                    string name = path.Substring("/desktopFiles/".Length);
                    if (listFiles.TryGetValue(name, out byte[] zip)) Send(ctx, 200, "application/zip", zip);
                    else Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
                else if (method == "GET" && path.StartsWith("/files/"))
                {
                    string name = path.Substring("/files/".Length);
                    string file = Path.Combine(dataDir, "files", name);
                    if (safeName.IsMatch(name) && File.Exists(file)) Send(ctx, 200, ContentType(name), File.ReadAllBytes(file));
                    else Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
                else if (method == "GET" && path == "/sendOdealPOS")
                {
                    JsonObject answer;
                    lock (gate)
                        answer = Odeal(ctx.Request.QueryString["branchID"] ?? "", ctx.Request.QueryString["salesCode"] ?? "");
                    note = answer.ToJsonString(jsonOut);
                    SendJson(ctx, answer);
                }
                else
                {
                    Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
                Console.WriteLine(method + " " + ctx.Request.RawUrl + " " + ctx.Response.StatusCode + " " + note);
            }
            catch (Exception e)
            {
                Console.WriteLine(method + " " + ctx.Request.RawUrl + " failed: " + e);
                try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch { }
            }
        }

        // ---- JSON requests -------------------------------------------------------------------

        static JsonObject Request(byte[] body, string contentType, ref string note)
        {
            JsonObject req = ParseRequest(Encoding.UTF8.GetString(body), contentType);
            string type = Text(req?["type"]);
            string firm = Text(req?["firma_id"]);
            note = "type=" + type + " firma_id=" + firm;
            switch (type)
            {
                case "getAppOptions":
                    JsonObject options = ReadJson("appOptions.json") as JsonObject;
                    if (options == null) return False();
                    if (options["status"] == null) options["status"] = true;
                    options["licenseStatus"] = false;
                    return options;
                case "getAppFiles":
                    return (ReadJson("appFiles.json") as JsonObject) ?? False();
                case "getBannerInfo":
                    return (ReadJson("banner.json") as JsonObject) ?? False();
            }
            if (!safeName.IsMatch(firm) || !safeName.IsMatch(type)) return False();
            JsonArray rows = Rows(firm, type);
            if (rows == null && type == "integrationList") rows = IntegrationRows(firm);
            if (rows == null) return False();
            string name = "list_" + firm + "_" + type + "_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            AddListFile(name + ".zip", ListZip(name + ".txt", rows));
            return new JsonObject { ["status"] = true, ["fileAdress"] = name + ".zip" };
        }

        // The body is the JSON itself; a form-encoded body is also taken, from its first JSON field.
        static JsonObject ParseRequest(string body, string contentType)
        {
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) && !body.TrimStart().StartsWith("{"))
            {
                foreach (string pair in body.Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    JsonObject o = TryParseObject(WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(eq + 1)));
                    if (o != null) return o;
                }
                return null;
            }
            return TryParseObject(body);
        }

        static JsonArray Rows(string firm, string type)
        {
            JsonArray rows = ReadJson(Path.Combine("lists", firm, type + ".json")) as JsonArray;
            return rows != null && rows.Count > 0 ? rows : null;
        }

        static JsonArray IntegrationRows(string firm)
        {
            string dir = Path.Combine(dataDir, "lists", firm);
            if (!Directory.Exists(dir)) return null;
            var rows = new JsonArray();
            foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                string type = Path.GetFileNameWithoutExtension(file);
                if (type == "integrationList" || !safeName.IsMatch(type)) continue;
                JsonArray list = Rows(firm, type);
                if (list != null) rows.Add(new JsonObject { ["type"] = type, ["count"] = list.Count });
            }
            return rows.Count > 0 ? rows : null;
        }

        // A zip holding one entry, txtName, which is the gzip of {"Results":[rows]}.
        static byte[] ListZip(string txtName, JsonArray rows)
        {
            byte[] json = Encoding.UTF8.GetBytes(new JsonObject { ["Results"] = rows }.ToJsonString(jsonOut));
            var gz = new MemoryStream();
            using (var g = new GZipStream(gz, CompressionLevel.Optimal, true)) g.Write(json, 0, json.Length);
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (Stream entry = archive.CreateEntry(txtName).Open())
                entry.Write(gz.ToArray(), 0, (int)gz.Length);
            return zip.ToArray();
        }

        static void AddListFile(string name, byte[] zip)
        {
            listFiles[name] = zip;
            listFileOrder.Enqueue(name);
            while (listFileOrder.Count > 1000 && listFileOrder.TryDequeue(out string old)) listFiles.TryRemove(old, out _);
        }

        // ---- uploads -------------------------------------------------------------------------

        // The part "file" is FIRMID-APPKEY-TYPE-RANDOM.zip holding one FIRMID-APPKEY-TYPE-RANDOM2.txt,
        // the gzip of the JSON request. Firm is the first field of the name, type the second-to-last.
        static JsonObject Upload(byte[] body, string contentType, ref string note)
        {
            Match b = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (!b.Success) return False();
            foreach (var (headers, content) in Parts(body, b.Groups[1].Value))
            {
                if (!Regex.IsMatch(headers, "(^|[;\\s])name=\"?file\"?(;|\\s|$)", RegexOptions.IgnoreCase | RegexOptions.Multiline)) continue;
                string fileName = Regex.Match(headers, "filename=\"?([^\";\\r\\n]*)\"?", RegexOptions.IgnoreCase).Groups[1].Value;
                note = "upload " + fileName;
                string[] fields = Path.GetFileNameWithoutExtension(Path.GetFileName(fileName)).Split('-');
                if (fields.Length < 4) return False();
                string firm = fields[0], type = fields[fields.Length - 2];
                if (!safeName.IsMatch(firm) || !safeName.IsMatch(type)) return False();

                string dir = Path.Combine(dataDir, "uploads", firm, type);
                Directory.CreateDirectory(dir);
                string number = (Directory.GetFiles(dir, "*.zip").Length + 1).ToString("D4");
                File.WriteAllBytes(Path.Combine(dir, number + ".zip"), content);
                string json = JsonInside(content);
                if (json == null) return False();
                File.WriteAllText(Path.Combine(dir, number + ".json"), json, new UTF8Encoding(false));
                note += " -> uploads/" + firm + "/" + type + "/" + number;
                return new JsonObject { ["status"] = true };
            }
            return False();
        }

        static string JsonInside(byte[] zip)
        {
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                {
                    ZipArchiveEntry entry = archive.Entries.FirstOrDefault(e => e.Name.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)) ?? archive.Entries.FirstOrDefault();
                    if (entry == null) return null;
                    using (var gz = new GZipStream(entry.Open(), CompressionMode.Decompress))
                    using (var reader = new StreamReader(gz, Encoding.UTF8))
                    {
                        string json = reader.ReadToEnd();
                        JsonDocument.Parse(json).Dispose();
                        return json;
                    }
                }
            }
            catch (Exception e) when (e is InvalidDataException || e is JsonException)
            {
                return null;
            }
        }

        // The parts of a multipart body: (header text, content bytes).
        static System.Collections.Generic.IEnumerable<(string, byte[])> Parts(byte[] body, string boundary)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] crlf2 = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int headStart = start + delimiter.Length;
                if (headStart + 2 > body.Length || (body[headStart] == '-' && body[headStart + 1] == '-')) yield break;
                int headEnd = IndexOf(body, crlf2, headStart);
                if (headEnd < 0) yield break;
                int next = IndexOf(body, Encoding.ASCII.GetBytes("\r\n--" + boundary), headEnd + 4);
                if (next < 0) yield break;
                string headers = Encoding.UTF8.GetString(body, headStart, headEnd - headStart);
                yield return (headers, body.Skip(headEnd + 4).Take(next - headEnd - 4).ToArray());
                start = next + 2;
            }
        }

        static int IndexOf(byte[] haystack, byte[] needle, int from)
        {
            for (int i = from; i <= haystack.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && haystack[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        // ---- Ödeal ---------------------------------------------------------------------------

        static JsonObject Odeal(string branchID, string salesCode)
        {
            if (salesCode.Trim().Length == 0) return new JsonObject { ["message"] = "Satış kodu eksik." };
            string file = Path.Combine(dataDir, "odeal.jsonl");
            int id = (File.Exists(file) ? File.ReadAllLines(file).Count(l => l.Trim().Length > 0) : 0) + 1;
            var record = new JsonObject { ["id"] = id, ["branchID"] = branchID, ["salesCode"] = salesCode, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
            File.AppendAllText(file, record.ToJsonString(jsonOut) + "\n", new UTF8Encoding(false));
            return new JsonObject { ["result"] = new JsonObject { ["id"] = id } };
        }

        // ---- helpers -------------------------------------------------------------------------

        static JsonObject False() => new JsonObject { ["status"] = false };

        static string Text(JsonNode node) => node == null ? "" : node.ToString();

        static JsonObject TryParseObject(string text)
        {
            try { return JsonNode.Parse(text, null, jsonIn) as JsonObject; }
            catch (JsonException) { return null; }
        }

        // A data folder file, read at request time; a test may be writing it, so a failed read is
        // tried again twice. "{base}" in its strings becomes this server's address.
        static JsonNode ReadJson(string relative)
        {
            string file = Path.Combine(dataDir, relative);
            for (int attempt = 0; ; attempt++)
            {
                if (!File.Exists(file)) return null;
                try
                {
                    return JsonNode.Parse(File.ReadAllText(file).Replace("{base}", baseUrl), null, jsonIn);
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    if (attempt == 2) return null;
                    Thread.Sleep(50);
                }
            }
        }

        static byte[] ReadAll(Stream s)
        {
            var ms = new MemoryStream();
            s.CopyTo(ms);
            return ms.ToArray();
        }

        static string ContentType(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".json": return "application/json";
                case ".txt": return "text/plain; charset=utf-8";
                case ".zip": return "application/zip";
                default: return "application/octet-stream";
            }
        }

        static void SendJson(HttpListenerContext ctx, JsonObject answer) =>
            Send(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToJsonString(jsonOut)));

        static void Send(HttpListenerContext ctx, int status, string contentType, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }
    }
}
