// Cloud service stand-in (not the real service): catalogue look-ups — stages/subjects, schemes, structure trees,
// media/app types, groups, config lists, question types, knowledge points — computed from the seed data.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public static partial class Api
    {
        static void AddCatalog(Dictionary<string, Func<Req, object>> r)
        {
            r["ypt/resource/getStageSubject"] = q => new JObject { ["success"] = true, ["xd_subject_list"] = S.Arr("stages").DeepClone() };
            r["ypt/resource/getAllScheme"] = q => Ok(new JObject
            {
                ["version_list"] = new JArray(S.Arr("schemes").Where(s => (string)s["subject_id"] == q["subject_id"])
                    .Select(s => new JObject { ["version_id"] = s["scheme_id"], ["version_name"] = s["scheme_name"] }))
            });
            r["ypt/resource/getStructureAsyncInfo"] = Tree;
            r["structure/getOfficeStructureByScheme"] = OfficeStructures;
            r["ypt/media/getMediaType"] = q => MediaTypes(S.Arr("media_types"));
            r["ypt/resource/getMediaTypeByXdkm"] = q => MediaTypes(S.Arr("media_types").Where(m =>
                S.All("resources").Any(x => (string)x["subject_id"] == q["subject_id"] && (string)x["media_type"] == (string)m["id"])));
            r["ypt/apptype/get_apptype"] = q => S.Scheme(q["scheme_id"]) == null ? Fail("unknown scheme_id") : Ok(new JObject { ["list"] = S.Arr("app_types").DeepClone() });
            r["ypt/resource/getGroupList"] = q => Ok(new JObject { ["group_List"] = S.Arr("groups").DeepClone() });
            r["ypt/config/getSortFieldConfig"] = q =>
            {
                var f = S.Arr("sort_fields");
                return new JObject
                {
                    ["success"] = "true",
                    ["sort_config"] = new JObject { ["sort_value"] = new JObject { ["desc"] = "2", ["asc"] = "1" }, ["sj"] = f.DeepClone(), ["zy"] = f.DeepClone(), ["wk"] = f.DeepClone(), ["bk"] = f.DeepClone() }
                };
            };
            r["ypt/config/getMyInfoType"] = q => new JObject { ["success"] = "true", ["type_list"] = S.Arr("my_info_types").DeepClone() };
            r["ypt/config/getPaperType"] = q => new JObject
            {
                ["success"] = "true",
                ["type_list"] = new JArray(S.Arr("paper_app_types").Select(t => new JObject { ["type_id"] = t["id"], ["type_name"] = t["type_name"] }))
            };
            r["ypt/config/getShareRange"] = q => new JObject
            {
                ["success"] = "true",
                ["org_List"] = new JArray(UserOrgs(q).Select(o => new JObject { ["org_id"] = o["org_id"], ["org_name"] = o["org_name"], ["display"] = "1" })),
                ["group_List"] = S.Arr("groups").DeepClone()
            };
            r["ypt/config/getQueryRange"] = q => new JObject
            {
                ["success"] = "true",
                ["org_List"] = new JArray(UserOrgs(q).Select(o => new JObject { ["query_key"] = o["query_key"], ["org_name"] = o["org_name"] })),
                ["group_List"] = S.Arr("groups").DeepClone()
            };
            r["ypt/question/getQuesDifficultMeta"] = q => new JObject { ["success"] = "true", ["nd_list"] = S.Arr("difficulties").DeepClone() };
            r["ypt/type/getTypeList"] = q => new JObject
            {
                ["success"] = "true",
                ["list"] = S.Arr(q["system_id"] == "4" ? "beike_types" : q["system_id"] == "3" ? "paper_app_types" : "none").DeepClone()
            };
            r["ypt/question/getPaperTypeList"] = q => Ok(new JObject { ["paper_type_list"] = S.Arr("paper_app_types").DeepClone() });
            r["ypt/question/getQuestionType"] = q => Ok(new JObject
            {
                ["qt_list"] = new JArray(S.Arr("question_types").Where(t => (string)t["subject_id"] == q["subject_id"])
                    .Select(t => new JObject { ["qt_id"] = t["qt_id"], ["qt_name"] = t["qt_name"], ["qt_type"] = t["qt_type"] }))
            });
            r["ypt/question/getBasicAndComplexType"] = q => Ok(new JObject
            {
                ["basic_question_types"] = new JArray(S.Arr("question_types").Where(t => !(bool)t["complex"]).Select(t => (string)t["qt_name"]).Distinct()),
                ["complex_question_types"] = new JArray(S.Arr("question_types").Where(t => (bool)t["complex"]).Select(t => (string)t["qt_name"]).Distinct())
            });
            r["ypt/resupload/getResShareRange"] = q => new JObject { ["groupInfo"] = ShareRows(q).FirstOrDefault() };
            r["ypt/uploadres/getResShareRange"] = q =>
            {
                var org = UserOrgs(q).FirstOrDefault();
                return new JObject
                {
                    ["success"] = "true", ["hasGroupShare"] = true, ["groupInfo"] = new JArray(ShareRows(q)),
                    ["orgInfo"] = new JObject
                    {
                        ["ORG_ID"] = org == null ? "" : org["org_id"], ["ORG_NAME"] = org == null ? "" : org["org_name"],
                        ["PERSON_ID"] = q.User["person_id"], ["IDENTITY_ID"] = q.User["identity_id"],
                        ["BUREAU_ID"] = "", ["BUREAU_NAME"] = "", ["DISTRICT_ID"] = "", ["DISTRICT_NAME"] = "", ["CITY_ID"] = "", ["CITY_NAME"] = "", ["PROVINCE_ID"] = "", ["PROVINCE_NAME"] = ""
                    }
                };
            };
            r["ypt/resource/queryStrucByKey"] = q => new JObject
            {
                ["success"] = "true",
                ["table_List"] = new JArray(SubjectNodes(q["subject_id"]).Where(n => ((string)n["name"]).Contains(q["query_key"]))
                    .Select(n => new JObject { ["STRUCTURE_ID"] = n["id"], ["STRUCTURE_NAME"] = n["name"], ["PARENT_ID"] = n["pId"], ["IS_ROOT"] = (string)n["pId"] == "0" ? "1" : "0" }))
            };
            r["ypt/resource/getStructureBySubject"] = q => new JObject
            {
                ["success"] = "true", // a subject with no knowledge structure gets no structure_info
                ["structure_info"] = !SubjectNodes(q["subject_id"]).Any() ? null : new JArray(SubjectNodes(q["subject_id"]).Select(n => new JObject
                {
                    ["structure_id"] = n["id"], ["structure_name"] = n["name"], ["parent_id"] = n["pId"], ["structure_code"] = n["structure_code"],
                    ["scheme_id"] = n["scheme_id"], ["is_root"] = (string)n["pId"] == "0" ? "1" : "0"
                }))
            };
        }

        // The bare array of Tree nodes (the client wraps it as tree_list): the scheme's edition root (the chapters are its children), or the children of node id.
        static object Tree(Req q)
        {
            string id = q["id"], scheme = q["scheme_id"];
            var nodes = S.Arr("structures").Cast<JObject>().Where(n => id != "" ? (string)n["pId"] == id : (string)n["scheme_id"] == scheme && (string)n["pId"] == "0");
            return new JArray(nodes.Select(n => new JObject
            {
                ["id"] = n["id"], ["pId"] = n["pId"], ["name"] = n["name"], ["structure_code"] = n["structure_code"],
                ["isParent"] = S.Arr("structures").Any(c => (string)c["pId"] == (string)n["id"]) ? "true" : "false"
            }));
        }

        // StructureInfos (success, structures[]): every node of the scheme below its edition root as StructureInfo (the chapters as roots), or the client's "no structure" text.
        static object OfficeStructures(Req q)
        {
            var scheme = S.Scheme(q["scheme_id_char"]);
            var nodes = scheme == null ? new List<JObject>() : S.Arr("structures").Cast<JObject>().Where(n => (string)n["scheme_id"] == (string)scheme["scheme_id"]).ToList();
            string root = (string)nodes.FirstOrDefault(n => (string)n["pId"] == "0")?["id"];
            nodes.RemoveAll(n => (string)n["pId"] == "0");
            if (nodes.Count == 0) return "该office下没有结构";
            return Ok(new JObject
            {
                ["structures"] = new JArray(nodes.Select((n, i) => new JObject
                {
                    ["structure_id"] = (int)n["id"], ["structure_id_char"] = n["id"], ["structure_name"] = n["name"], ["structure_code"] = n["structure_code"],
                    ["parent_id"] = (string)n["pId"] == root ? 0 : (int)n["pId"], ["is_root"] = (string)n["pId"] == root ? 1 : 0, ["level"] = (string)n["pId"] == root ? 2 : 3,
                    ["scheme_id_int"] = scheme["scheme_id_int"], ["scheme_id_char"] = scheme["scheme_id"], ["ts"] = scheme["ts"],
                    ["type_id"] = 1, ["sort_id"] = i + 1, ["b_use"] = 1, ["show_type"] = (int?)n["show_type"] ?? 1, ["create_time"] = "2026-01-01 00:00:00"
                }))
            });
        }

        static JObject MediaTypes(IEnumerable<JToken> types)
        {
            return new JObject { ["success"] = "true", ["mt_list"] = new JArray(types.Select(m => new JObject { ["id"] = m["id"], ["media_type"] = m["media_type"] })) };
        }

        static IEnumerable<JToken> UserOrgs(Req q) { return S.Arr("orgs").Where(o => (string)o["org_id"] == (string)q.User["org_id"]); }

        static IEnumerable<JObject> ShareRows(Req q)
        {
            return UserOrgs(q).Select(o => new JObject
            {
                ["ID"] = o["org_id"], ["ORG_ID"] = o["org_id"], ["ORG_NAME"] = o["org_name"], ["MEMBER_TYPE"] = "1", ["STATE_ID"] = "1", ["B_REQUEST"] = "0", ["CREATE_TIME"] = "2026-01-01 00:00:00"
            });
        }

        static IEnumerable<JObject> SubjectNodes(string subjectId)
        {
            var schemes = S.Arr("schemes").Where(s => (string)s["subject_id"] == subjectId).Select(s => (string)s["scheme_id"]).ToList();
            return S.Arr("structures").Cast<JObject>().Where(n => schemes.Contains((string)n["scheme_id"]));
        }
    }
}
