// Cloud service stand-in (not the real service): its data — seed JSON from the data folder, the items registered
// at run time (kept in data/uploads/registered.json beside the uploaded files) and the sign-in sessions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class Store
    {
        public readonly string Dir, Up;
        public readonly JObject Seed, Reg;
        readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();
        public readonly HashSet<string> Signatures = new HashSet<string>();
        int nextId;

        public Store(string dir)
        {
            Dir = dir;
            Up = Path.Combine(dir, "uploads");
            Directory.CreateDirectory(Up);
            Seed = JObject.Parse(File.ReadAllText(Path.Combine(dir, "seed.json")));
            string reg = Path.Combine(Up, "registered.json");
            Reg = File.Exists(reg) ? JObject.Parse(File.ReadAllText(reg)) : new JObject();
            foreach (var k in new[] { "resources", "papers", "questions", "records" })
                if (Reg[k] == null) Reg[k] = new JArray();
            if (Reg["xdkm"] == null) Reg["xdkm"] = new JObject();
            if (Reg["edits"] == null) Reg["edits"] = new JArray();
            foreach (JObject e in Reg["edits"])
            {
                var item = Find((string)e["kind"], (string)e["field"], (string)e["id"]);
                if (item != null) item.Merge(e["upd"]);
            }
            nextId = 1000 + All("resources").Concat(All("papers")).Select(r => (int?)r["resource_id_int"] ?? (int?)r["paper_base_id"] ?? 0).DefaultIfEmpty(0).Max();
        }

        public JArray Arr(string key) { return (JArray)Seed[key] ?? new JArray(); }
        public IEnumerable<JObject> All(string kind) { return Arr(kind).Concat((JArray)Reg[kind]).Cast<JObject>(); }
        public JObject Find(string kind, string field, string value) { return All(kind).FirstOrDefault(o => (string)o[field] == value); }
        public string NewId() { lock (this) return (++nextId).ToString(); }

        public void Add(string kind, JObject item) { lock (this) { ((JArray)Reg[kind]).Add(item); Save(); } }

        // Changes an item; changes to seed items are kept as edits and applied again on the next start.
        public void Update(string kind, string field, string id, JObject upd)
        {
            lock (this)
            {
                var item = Find(kind, field, id);
                item.Merge(upd);
                if (Arr(kind).Contains(item)) ((JArray)Reg["edits"]).Add(new JObject { ["kind"] = kind, ["field"] = field, ["id"] = id, ["upd"] = upd });
                Save();
            }
        }

        public void Save()
        {
            lock (this) File.WriteAllText(Path.Combine(Up, "registered.json"), Reg.ToString(Formatting.Indented));
        }

        public JObject UserByName(string name) { return Arr("users").Cast<JObject>().FirstOrDefault(u => (string)u["user"] == name); }
        public JObject UserById(string id) { return Arr("users").Cast<JObject>().FirstOrDefault(u => (string)u["person_id"] == id); }

        public string SignIn(JObject user)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (sessions) sessions[token] = user;
            return token;
        }

        public JObject UserByToken(string token) { JObject u; lock (sessions) return sessions.TryGetValue(token ?? "", out u) ? u : null; }

        // The cookie the client sends: person_id=..;identity_id=..;token=..;person_name=..
        public JObject UserByCookie(Dictionary<string, string> cookie)
        {
            string token, pid;
            if (!cookie.TryGetValue("token", out token) || !cookie.TryGetValue("person_id", out pid)) return null;
            JObject u;
            lock (sessions) if (!sessions.TryGetValue(token, out u)) return null;
            return (string)u["person_id"] == pid ? u : null;
        }

        // A file under uploads/ (first) or the data folder, never outside them.
        public string FindFile(string rel)
        {
            foreach (var root in new[] { Up, Dir })
            {
                string f = Path.GetFullPath(Path.Combine(root, rel.Replace('\\', '/')));
                if (f.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(f)) return f;
            }
            return null;
        }

        public string UploadPath(string key)
        {
            // Object keys are flat: a key may run on under another object's name (x.png/q/question.json);
            // such a key is kept beside that object as one file (x.png~q~question.json).
            var parts = key.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int i = Array.FindIndex(parts, p => p.Contains("."));
            if (i >= 0 && i < parts.Length - 1) key = string.Join("/", parts.Take(i)) + "/" + string.Join("~", parts.Skip(i));
            string f = Path.GetFullPath(Path.Combine(Up, key.TrimStart('/')));
            if (!f.StartsWith(Up + Path.DirectorySeparatorChar + "down" + Path.DirectorySeparatorChar) && !f.StartsWith(Up + Path.DirectorySeparatorChar + "questions" + Path.DirectorySeparatorChar))
                throw new InvalidOperationException("object keys live under down/: " + key);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            return f;
        }

        // The stored file of a file id: down/Material/{xx}/{file_id}.{ext}
        public string MaterialFile(string fileId, string ext)
        {
            if (string.IsNullOrEmpty(fileId) || fileId.Length < 2) return null;
            return FindFile("down/Material/" + fileId.Substring(0, 2) + "/" + fileId + "." + ext);
        }

        public JObject Scheme(string id) { return Arr("schemes").Cast<JObject>().FirstOrDefault(s => (string)s["scheme_id"] == id); }
        public JObject Node(string id) { return Arr("structures").Cast<JObject>().FirstOrDefault(s => (string)s["id"] == id); }

        // A structure node and everything below it.
        public HashSet<string> Subtree(string id, bool withChildren)
        {
            var set = new HashSet<string> { id };
            if (!withChildren) return set;
            for (bool grew = true; grew;)
            {
                grew = false;
                foreach (JObject n in Arr("structures"))
                    if (set.Contains((string)n["pId"]) && set.Add((string)n["id"])) grew = true;
            }
            return set;
        }
    }
}
