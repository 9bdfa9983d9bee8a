// Cloud service stand-in (not the real service): sign-in, avatar, CRM subject config and the last-used subject.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public static partial class Api
    {
        static void AddAccount(Dictionary<string, Func<Req, object>> r)
        {
            r["login/doLogin"] = Login;
            r["space/common/getAvatar"] = Avatar;
            r["office/getOfficeProductSchemeInfo"] = CrmSchemeInfo;
            r["ypt/resource/getPersonXdkm"] = q => LastSubject(q);
            r["ypt/resource/savePersonXdkm"] = SaveLastSubject;
        }

        // CookieMsg: success/person_id/person_name/identity/token/info (+ q_access_token, plat_name, user_crm_info.product_list).
        static object Login(Req q)
        {
            var u = S.UserByName(q["user"]);
            // a password, or (web sign-in) the token of a session the user already has
            if (u == null || ((string)u["pwd"] != q["pwd"] && S.UserByToken(q["token"]) != u))
                return new JObject { ["success"] = "false", ["info"] = "用户名或密码错误" };
            string token = S.SignIn(u);
            return new JObject
            {
                ["success"] = "true", ["info"] = "登录成功",
                ["person_id"] = u["person_id"], ["person_name"] = u["person_name"], ["identity"] = u["identity_id"],
                ["token"] = token, ["q_access_token"] = token, ["plat_name"] = "PCH",
                ["user_crm_info"] = new JObject { ["product_list"] = u["products"].DeepClone() }
            };
        }

        static object Avatar(Req q)
        {
            var u = S.UserById(q["person_id"]);
            if (u == null) return new JObject { ["success"] = false, ["avatar_file_id"] = "" };
            return new JObject { ["success"] = true, ["avatar_file_id"] = u["avatar_file_id"] ?? "" };
        }

        // XKConfigInfoList: one entry per asked subject (from the first product licensing it), with the subject's scheme and its edition root.
        static object CrmSchemeInfo(Req q)
        {
            var list = new JArray();
            foreach (string xkid in q["xkid"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                bool found = false;
                foreach (JObject p in q.User["products"])
                    foreach (JObject ssvt in p["ssvt_list"])
                    {
                        if ((string)ssvt["xk_id"] != xkid || found) continue; // one entry per subject
                        var versions = ssvt["version_list"].Select(v => (string)v["version_id"]).ToList();
                        var scheme = S.Arr("schemes").Cast<JObject>().FirstOrDefault(s => (string)s["subject_id"] == xkid && versions.Contains((string)s["scheme_id"]))
                                     ?? S.Arr("schemes").Cast<JObject>().FirstOrDefault(s => (string)s["subject_id"] == xkid);
                        var root = scheme == null ? null : S.Arr("structures").Cast<JObject>().FirstOrDefault(n => (string)n["scheme_id"] == (string)scheme["scheme_id"] && (string)n["pId"] == "0");
                        found = true;
                        list.Add(new JObject
                        {
                            ["id"] = p["product_id"] + "_" + xkid, ["product_id"] = p["product_id"], ["xkid"] = xkid,
                            ["xdid"] = scheme == null ? "" : (string)scheme["stage_id"], ["name"] = (string)ssvt["xd_name"] + (string)ssvt["xk_name"],
                            ["scheme_id"] = scheme == null ? "" : (string)scheme["scheme_id"],
                            ["structure_id"] = root == null ? "" : (string)root["id"], ["structure_name"] = root == null ? "" : (string)root["name"],
                            ["success"] = scheme != null, ["info"] = scheme == null ? "该学科没有教材版本" : ""
                        });
                    }
                if (!found) list.Add(new JObject { ["xkid"] = xkid, ["success"] = false, ["info"] = "该学科未授权" });
            }
            return Ok(new JObject { ["list"] = list });
        }

        // PersonXdkmList / LastLogin_list: [stage_id, subject_id, stage_name, subject_name, scheme_id, structure_id, is_root, pid_str]
        static JObject LastSubject(Req q)
        {
            var x = S.Reg["xdkm"][(string)q.User["person_id"]] as JArray;
            return new JObject { ["success"] = x != null, ["xdkm_list"] = x ?? new JArray() };
        }

        static object SaveLastSubject(Req q)
        {
            if (S.Scheme(q["scheme_id"]) == null) return Fail("unknown scheme_id");
            var x = new JArray(q["stage_id"], q["subject_id"], UnB64(q["stage_name"]), UnB64(q["subject_name"]),
                q["scheme_id"], q["structure_id"], q["is_root"], UnB64(q["pid_str"]));
            lock (S) { S.Reg["xdkm"][(string)q.User["person_id"]] = x; S.Save(); }
            return Ok();
        }
    }
}
