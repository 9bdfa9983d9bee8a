// Cloud service stand-in (not the real service): paged lists with keyword/structure/type filters — resources,
// lessons, questions, papers (public and "my"), packages, tool cases, workrooms and teachers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public static partial class Api
    {
        static void AddLists(Dictionary<string, Func<Req, object>> r)
        {
            r["ypt/resource/getResourceList"] = q => Page(q, ResFilter(q, Shared("resources")), x => ResView(q, x));
            r["ypt/personal/getResourceMyList"] = q => Page(q, ResFilter(q, Mine(q, "resources")), x => ResView(q, x));
            r["ypt/question/getQuestionList"] = q => Page(q, QuesFilter(q, Shared("questions")), QuesView);
            r["ypt/question/getQuestionMyList"] = q => Page(q, QuesFilter(q, Mine(q, "questions")), QuesView);
            r["ypt/papers/getPaperList"] = q => Page(q, PaperFilter(q, Shared("papers")), x => PaperView(q, x));
            r["ypt/papers/getPaperMyList"] = q => Page(q, PaperFilter(q, Mine(q, "papers")), x => PaperView(q, x));
            r["ypt/papers/downloadPaper"] = q =>
            {
                var p = S.Find("papers", "paper_base_id", q["paper_id"]) ?? S.Find("papers", "paper_id_char", q["paper_id"]);
                string url = p == null ? "" : MaterialUrl(q, (string)p["file_id"], (string)p["paper_format"]);
                return new JObject { ["success"] = p == null ? "false" : "true", ["forIsoUrl"] = B64(url), ["forUrlencoderUrl"] = B64(url) };
            };
            r["ypt/resource/getPackageById"] = q =>
            {
                var bag = S.Arr("packages").FirstOrDefault(b => (string)b["bag_id"] == q["bag_id"]);
                if (bag == null) return Fail("no such package");
                var ids = bag["resource_ids"].Select(i => (string)i).ToList();
                return Ok(new JObject { ["bag_name"] = bag["bag_name"], ["list"] = new JArray(S.All("resources").Where(x => ids.Contains((string)x["resource_id_int"])).Select(x => ResView(q, x))) });
            };
            r["ypt/resource/getCaseTool"] = q =>
            {
                var c = S.Find("resources", "resource_id_int", q["case_id"]);
                var tool = c == null ? null : S.Find("resources", "resource_id_int", (string)c["tool_id"] ?? (string)c["resource_id_int"]);
                return tool == null ? Fail("no such case") : new JObject { ["success"] = "true", ["res_info"] = ResView(q, tool) };
            };
            r["ypt/resource/getGenerationType"] = q =>
            {
                var x = S.Find("resources", "resource_id_int", q["id"]);
                return x == null ? Fail("no such resource") : Ok(new JObject { ["generation_type"] = (string)x["generation_type"] ?? "1" });
            };
            r["ypt/res/getResourceByChar"] = q =>
            {
                var x = S.Find("resources", "resource_id_char", q["resource_id_char"]);
                return x == null ? Fail("no such resource") : new JObject { ["success"] = "true", ["res_info"] = ResView(q, x) };
            };
            r["ypt/workroom/getWorkroomByPersonId"] = q =>
            {
                var u = S.UserById(q["person_id"]) ?? q.User;
                var rooms = S.Arr("workrooms").Where(w => u["workroom_ids"].Any(i => (int)i == (int)w["workroom_id"])).ToList();
                return new JObject
                {
                    ["success"] = "true", ["workroom_ids"] = string.Join(",", rooms.Select(w => (string)w["workroom_id"])),
                    ["workroom_list"] = new JArray(rooms.Select(w => new JObject { ["workroom_id"] = (string)w["workroom_id"], ["name"] = w["name"] }))
                };
            };
            r["workroom/getWorkroomDetailByWorkroomId"] = WorkroomDetail;
            r["workroom/getTeachersByWSS"] = q => Page(q, Teachers().Where(t => (string)t["workroom_id"] == q["workroom_id"]
                && (!Given(q["stage_id"]) || (string)t["stage_id"] == q["stage_id"]) && (!Given(q["subject_id"]) || (string)t["subject_id"] == q["subject_id"])), t => t);
            r["ypt/workroom/getTeacherById"] = q =>
            {
                var t = Teachers().FirstOrDefault(x => (string)x["teacher_id"] == q["teacher_id"]);
                if (t == null) return Fail("no such teacher");
                var w = S.Arr("workrooms").FirstOrDefault(x => (string)x["workroom_id"] == (string)t["workroom_id"]);
                t["success"] = "true"; t["workroom_name"] = w == null ? "" : w["name"]; t["workroom_logo_url"] = w == null ? "" : w["logo_url"];
                t["isteacher"] = (string)t["person_id"] == q["person_id"] ? "1" : "0"; t["iscur"] = t["isteacher"];
                return t;
            };
            r["workroom/getWorkRoomResList"] = q =>
            {
                var t = Teachers().FirstOrDefault(x => (string)x["teacher_id"] == q["teacher_id"]);
                var items = Shared("resources").Where(x => t != null && (string)x["person_id"] == (string)t["person_id"]);
                return Page(q, ResFilter(q, items), x => ResView(q, x));
            };
            r["ypt/teacher/classList"] = q => Ok(new JObject { ["list"] = new JArray(S.Arr("classes").Where(c => (string)c["person_id"] == q["currentPersonID"])) });
            r["ypt/topic/getALLTopicListByTeacherID"] = q => Ok(new JObject { ["list"] = new JArray(S.Arr("topics").Where(c => (string)c["person_id"] == q["currentPersonID"])) });
        }

        static IEnumerable<JObject> Shared(string kind) { return S.All(kind).Where(x => (string)x["share_type"] != "0"); }
        static IEnumerable<JObject> Mine(Req q, string kind) { return S.All(kind).Where(x => (string)x["person_id"] == (string)q.User["person_id"]); }

        // Filters every list shares: scheme, structure node (with its subtree unless cnode=0), keyword (base64 or plain).
        static IEnumerable<JObject> Filter(Req q, IEnumerable<JObject> items, string titleField, params string[] paramField)
        {
            string scheme = q["scheme_id"], nid = q["nid"], kw = UnB64(q["keyword"]);
            if (Given(scheme)) items = items.Where(x => (string)x["scheme_id"] == scheme);
            if (Given(nid) && q["is_root"] != "1")
            {
                var set = S.Subtree(nid, q["cnode"] != "0");
                items = items.Where(x => set.Contains((string)x["structure_id"]));
            }
            if (kw != "") items = items.Where(x => ((string)x[titleField] ?? "").IndexOf(kw, StringComparison.OrdinalIgnoreCase) >= 0);
            for (int i = 0; i + 1 < paramField.Length; i += 2)
            {
                string v = q[paramField[i]], f = paramField[i + 1];
                if (Given(v)) items = items.Where(x => (string)x[f] == v);
            }
            string st = q["sort_type"];
            Func<JObject, object> key = st == "2" ? x => (object)((int?)x["down_count"] ?? 0) : st == "3" ? (Func<JObject, object>)(x => (string)x[titleField]) : x => (string)x["create_time"];
            return q["sort_num"] == "1" ? items.OrderBy(key) : items.OrderByDescending(key);
        }

        static IEnumerable<JObject> ResFilter(Req q, IEnumerable<JObject> items)
        {
            return Filter(q, items, "resource_title", "rtype", "media_type", "res_type", "res_type", "app_type_id", "app_type_id", "beike_type", "bk_type");
        }
        static IEnumerable<JObject> QuesFilter(Req q, IEnumerable<JObject> items) { return Filter(q, items, "question_title", "qtype", "qt_id", "nd_id", "nd_id"); }
        static IEnumerable<JObject> PaperFilter(Req q, IEnumerable<JObject> items) { return Filter(q, items, "paper_name", "paper_app_type", "paper_app_type"); }

        // ZY_List-style page: success/totalRow/totalPage/pageNumber/pageSize/list.
        static JObject Page(Req q, IEnumerable<JObject> items, Func<JObject, JObject> view)
        {
            var all = items.ToList();
            int size, page;
            if (!int.TryParse(q["pageSize"], out size) || size <= 0) size = 20;
            if (!int.TryParse(q["pageNumber"], out page) || page <= 0) page = 1;
            return new JObject
            {
                ["success"] = "true", ["totalRow"] = all.Count.ToString(), ["totalPage"] = ((all.Count + size - 1) / size).ToString(),
                ["pageNumber"] = page.ToString(), ["pageSize"] = size.ToString(),
                ["list"] = new JArray(all.Skip((page - 1) * size).Take(size).Select(view))
            };
        }

        static string MaterialUrl(Req q, string fileId, string ext)
        {
            return "http://" + q.Host + "/down/Material/" + fileId.Substring(0, 2) + "/" + fileId + "." + ext;
        }

        static string Name(string personId) { var u = S.UserById(personId); return u == null ? "" : (string)u["person_name"]; }

        static JObject ResView(Req q, JObject x)
        {
            var v = (JObject)x.DeepClone();
            string fid = (string)x["file_id"], fmt = (string)x["resource_format"];
            var file = S.MaterialFile(fid, fmt);
            long size = file == null ? 0 : new FileInfo(file).Length;
            var media = S.Arr("media_types").FirstOrDefault(m => (string)m["id"] == (string)x["media_type"]);
            var node = S.Node((string)x["structure_id"]);
            var parent = node == null ? null : S.Node((string)node["pId"]);
            var scheme = S.Scheme((string)x["scheme_id"]);
            string url = MaterialUrl(q, fid, fmt);
            v["iid"] = x["resource_id_int"]; v["resource_type"] = x["media_type"]; v["resource_type_name"] = media == null ? "" : media["media_type"];
            v["beike_type"] = (string)x["bk_type"] ?? ""; v["bk_type_name"] = (string)x["bk_type_name"] ?? "";
            v["person_name"] = Name((string)x["person_id"]); v["scheme_id_int"] = scheme == null ? "" : (string)scheme["scheme_id_int"];
            v["parent_structure_name"] = parent == null ? (node == null ? "" : node["name"]) : parent["name"];
            v["resource_size_int"] = size.ToString(); v["resource_size"] = (size / 1024.0).ToString("0.0") + "KB";
            v["resource_page"] = "1"; v["preview_status"] = "1"; v["release_status"] = "1"; v["width"] = ""; v["height"] = "";
            v["down_count"] = ((int?)x["down_count"] ?? 0).ToString(); v["thumb_id"] = (string)x["thumb_id"] ?? ""; v["material_type"] = (string)x["material_type"] ?? "101";
            v["for_urlencoder_url"] = B64(url); v["for_iso_url"] = B64(url); v["url_code"] = "";
            return v;
        }

        static JObject QuesView(JObject x)
        {
            var v = (JObject)x.DeepClone();
            var qt = S.Arr("question_types").FirstOrDefault(t => (string)t["qt_id"] == (string)x["qt_id"]);
            var nd = S.Arr("difficulties").FirstOrDefault(t => (string)t["nd_id"] == (string)x["nd_id"]);
            v["qt_name"] = qt == null ? "" : qt["qt_name"]; v["nd_name"] = nd == null ? "" : nd["nd_name"];
            v["person_name"] = Name((string)x["person_id"]);
            return v;
        }

        static JObject PaperView(Req q, JObject x)
        {
            var v = (JObject)x.DeepClone();
            var file = S.MaterialFile((string)x["file_id"], (string)x["paper_format"]);
            string url = MaterialUrl(q, (string)x["file_id"], (string)x["paper_format"]);
            v["person_name"] = Name((string)x["person_id"]);
            v["paper_size"] = file == null ? "0" : new FileInfo(file).Length.ToString();
            v["for_urlencoder_url"] = B64(url); v["for_iso_url"] = B64(url);
            return v;
        }

        static IEnumerable<JObject> Teachers()
        {
            foreach (JObject t in S.Arr("teachers"))
            {
                var v = (JObject)t.DeepClone();
                var stage = S.Arr("stages").FirstOrDefault(s => (string)s["xd_id"] == (string)t["stage_id"]);
                var subj = stage == null ? null : stage["subject_list"].FirstOrDefault(s => (string)s["subject_id"] == (string)t["subject_id"]);
                v["person_name"] = Name((string)t["person_id"]); v["avatar_url"] = "";
                v["stage_name"] = stage == null ? "" : stage["xd_name"]; v["subject_name"] = subj == null ? "" : subj["subject_name"];
                yield return v;
            }
        }

        static object WorkroomDetail(Req q)
        {
            var w = S.Arr("workrooms").FirstOrDefault(x => (string)x["workroom_id"] == q["workroom_id"]);
            if (w == null) return Fail("no such workroom");
            var ts = Teachers().Where(t => (string)t["workroom_id"] == q["workroom_id"]).ToList();
            var me = ts.FirstOrDefault(t => (string)t["person_id"] == q["person_id"]);
            var stages = ts.GroupBy(t => (string)t["stage_id"]).Select(g => new JObject
            {
                ["stage_id"] = g.Key, ["stage_name"] = g.First()["stage_name"], ["teacher_num"] = g.Count().ToString(),
                ["subject"] = new JArray(g.GroupBy(t => (string)t["subject_id"]).Select(s => new JObject { ["subject_id"] = s.Key, ["subject_name"] = s.First()["subject_name"], ["teacher_num"] = s.Count().ToString() }))
            });
            return new JObject
            {
                ["success"] = "true", ["workroom_id"] = (string)w["workroom_id"], ["name"] = w["name"], ["description"] = w["description"],
                ["logo_url"] = w["logo_url"], ["region_id"] = w["region_id"], ["isteacher"] = me != null ? "1" : "0", ["iscur"] = me != null ? "1" : "0",
                ["teacher_id"] = me == null ? "" : me["teacher_id"], ["default_stage_id"] = ts.Count > 0 ? ts[0]["stage_id"] : "",
                ["default_subject_id"] = ts.Count > 0 ? ts[0]["subject_id"] : "", ["stage"] = new JArray(stages)
            };
        }
    }
}
