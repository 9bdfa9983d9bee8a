// Cloud service stand-in (not the real service): OSS info and signatures, OSS-style object PUT / multipart upload,
// the plain multipart upload, and the registrations that make uploaded items appear in the "my" lists.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public static partial class Api
    {
        static void AddUpload(Dictionary<string, Func<Req, object>> r)
        {
            r["ypt/uploadres/getOssInfo"] = OssInfo;
            r["ypt/uploadres/getSignature"] = q =>
            {
                string date = DateTime.UtcNow.ToString("R");
                q.Ctx.Response.AddHeader("Signature", Sign(q["policy_pre"] + date + q["policy_next"]));
                q.Ctx.Response.AddHeader("DateTime", date);
                return "success";
            };
            r["ypt/uploadres/batchGetSignature"] = BatchSignature;
            r["ypt/uploadres/uploadFile"] = q =>
            {
                var parts = Multipart(q);
                var key = parts.FirstOrDefault(p => p.Item1 == "KeyPath");
                var file = parts.FirstOrDefault(p => p.Item1 == "upload_file");
                if (key == null || file == null) return Fail("KeyPath and upload_file are needed");
                File.WriteAllBytes(S.UploadPath(Encoding.UTF8.GetString(key.Item3).Trim()), file.Item3);
                return Ok(new JObject { ["info"] = file.Item3.Length + " bytes" });
            };
            r["ypt/uploadres/oss_upload_resource"] = RegisterResource;
            r["ypt/papers/saveUploadPaperData"] = RegisterPaper;
            r["ypt/services/uploadQuestion"] = UploadQuestions;
            r["ypt/question/isQuesExist"] = QuesExist;
            r["ypt/multiCheck/canShare"] = q => Ok(new JObject { ["can_share"] = q.User["products"].Any(p => p["module_list"].Any()) });
            r["ypt/secondary/getUploadInfoByID"] = q =>
            {
                var x = q["type"] == "1" ? S.Find("papers", "paper_base_id", q["obj_id_int"]) : S.Find("resources", "resource_id_int", q["obj_id_int"]);
                if (x == null) return Fail("no such item");
                var o = (JObject)(x["reg"] ?? new JObject
                {
                    ["structure_ids"] = x["structure_id"], ["scheme_id"] = x["scheme_id"], ["subject_id"] = x["subject_id"], ["share_type"] = x["share_type"],
                    ["share_ids"] = "", ["checkboxids"] = "", ["group_id"] = "2", ["media_type"] = x["media_type"], ["res_type"] = x["res_type"],
                    ["bk_type"] = x["bk_type"], ["bk_type_name"] = x["bk_type_name"], ["paper_app_type"] = x["paper_app_type"],
                    ["paper_app_type_name"] = x["paper_app_type_name"], ["paper_type"] = "2", ["obj_type"] = "", ["pub_target"] = ""
                }).DeepClone();
                foreach (var prop in o.Properties()) if (prop.Value.Type == JTokenType.Null) prop.Value = "";
                return Ok(o);
            };
            r["ypt/secondary/secondaryUpdateResOrBeike"] = q => Secondary(q, "resources", "resource_id_int", "resource_title", "resource_format");
            r["ypt/secondary/secondaryUpdatePaper"] = q => Secondary(q, "papers", "paper_base_id", "paper_name", "paper_format");
            r["ypt/secondary/saveUpdateRecord"] = q =>
            {
                var rec = new JObject { ["describe"] = q["describe"], ["time"] = Now() };
                foreach (var k in new[] { "new_obj_id_int", "old_obj_id_int", "new_person_id", "old_person_id", "type_id" }) rec[k] = q[k];
                S.Add("records", rec);
                return Ok();
            };
        }

        static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

        static string Sign(string text)
        {
            using (var h = new HMACSHA1(Encoding.UTF8.GetBytes((string)S.Seed["oss"]["secret"])))
            {
                string sig = Convert.ToBase64String(h.ComputeHash(Encoding.UTF8.GetBytes(text)));
                lock (S.Signatures) S.Signatures.Add(sig);
                return sig;
            }
        }

        // Body: the upload policy; headers: access id, buckets and the object paths.
        static object OssInfo(Req q)
        {
            var oss = S.Seed["oss"];
            var resp = q.Ctx.Response;
            resp.AddHeader("ID", (string)oss["access_id"]);
            resp.AddHeader("bucket", (string)oss["buckets"]);
            foreach (var k in new[] { "quesParsedPath", "quesPngPath", "quesPrimitivePath", "resourcePath" }) resp.AddHeader(k, (string)oss[k]);
            var policy = new JObject
            {
                ["expiration"] = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ss.000Z"),
                ["conditions"] = new JArray(new JArray("content-length-range", 0, 1073741824))
            };
            return B64(policy.ToString(Newtonsoft.Json.Formatting.None));
        }

        // SignatureReturn for {method:"PUT\n\ntype\n",signature_list:[{file_name,key:"\n/bucket/object"}]}, sent raw, base64 or gzipped base64.
        static object BatchSignature(Req q)
        {
            string text = q.Text.Trim();
            if (text.StartsWith("sign_json=")) text = UnB64(text.Substring(10));
            var req = JObject.Parse(text);
            string method = (string)req["method"] ?? "", date = DateTime.UtcNow.ToString("R");
            var list = new JArray(req["signature_list"].Select(s => new JObject
            {
                ["file_name"] = s["file_name"], ["key"] = s["key"], ["signature"] = Sign(method + date + (string)s["key"]), ["signature_time"] = date
            }));
            return new JObject { ["signature_count"] = list.Count, ["method"] = method, ["signature_list"] = list, ["info"] = "" };
        }

        // OSS-style object store at the object path: PUT, and POST ?uploads / PUT ?partNumber&uploadId / POST ?uploadId.
        static object OssObject(Req q, string key)
        {
            var auth = Regex.Match(q.Ctx.Request.Headers["Authorization"] ?? "", @"OSS\s*([^:]+):(.+)");
            bool known;
            lock (S.Signatures) known = auth.Success && S.Signatures.Contains(auth.Groups[2].Value.Trim());
            if (!known || auth.Groups[1].Value.Trim() != (string)S.Seed["oss"]["access_id"])
            {
                Send(q, 403, "<Error><Code>SignatureDoesNotMatch</Code></Error>", "application/xml");
                return null;
            }
            var resp = q.Ctx.Response;
            string uploadId = q.Query["uploadId"], parts = Path.Combine(S.Up, ".parts");
            if (q.Ctx.Request.Url.Query.TrimStart('?') == "uploads")
            {
                string id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.Combine(parts, id));
                Send(q, 200, "<InitiateMultipartUploadResult><Key>" + key + "</Key><UploadId>" + id + "</UploadId></InitiateMultipartUploadResult>", "application/xml");
                return null;
            }
            if (uploadId != null && !Regex.IsMatch(uploadId, "^[0-9a-f]{32}$")) throw new InvalidOperationException("bad uploadId");
            if (uploadId != null && q.Ctx.Request.HttpMethod == "PUT")
            {
                File.WriteAllBytes(Path.Combine(parts, uploadId, int.Parse(q.Query["partNumber"]).ToString()), q.Body);
                resp.AddHeader("ETag", "\"" + Md5(q.Body) + "\"");
                Send(q, 200, "", "text/plain");
                return null;
            }
            string target = S.UploadPath(key);
            if (uploadId != null)
            {
                var doc = new XmlDocument();
                doc.LoadXml(q.Text);
                using (var outf = File.Create(target))
                    foreach (XmlNode n in doc.SelectNodes("//Part/PartNumber"))
                    {
                        byte[] b = File.ReadAllBytes(Path.Combine(parts, uploadId, int.Parse(n.InnerText).ToString()));
                        outf.Write(b, 0, b.Length);
                    }
                Directory.Delete(Path.Combine(parts, uploadId), true);
                string etag = "\"" + Md5(File.ReadAllBytes(target)) + "\"";
                Send(q, 200, "<CompleteMultipartUploadResult><Key>" + key + "</Key><ETag>" + etag + "</ETag></CompleteMultipartUploadResult>", "application/xml");
                return null;
            }
            File.WriteAllBytes(target, q.Body);
            resp.AddHeader("ETag", "\"" + Md5(q.Body) + "\"");
            Send(q, 200, "", "text/plain");
            return null;
        }

        static string Md5(byte[] b) { using (var m = MD5.Create()) return BitConverter.ToString(m.ComputeHash(b)).Replace("-", ""); }

        // Parts of a multipart/form-data body: (name, filename, bytes). Tolerates the client's missing closing "--".
        static List<Tuple<string, string, byte[]>> Multipart(Req q)
        {
            var res = new List<Tuple<string, string, byte[]>>();
            string ct = q.Ctx.Request.ContentType ?? "";
            int bi = ct.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (bi < 0) return res;
            string b = ct.Substring(bi + 9).Trim('"', ' ');
            byte[] body = q.Body, first = Encoding.ASCII.GetBytes("--" + b), next = Encoding.ASCII.GetBytes("\r\n--" + b), blank = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(body, first, 0);
            while (pos >= 0)
            {
                int start = pos + first.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int hdrEnd = IndexOf(body, blank, start);
                if (hdrEnd < 0) break;
                string headers = Encoding.UTF8.GetString(body, start, hdrEnd - start);
                int end = IndexOf(body, next, hdrEnd + 4);
                int stop = end < 0 ? body.Length : end;
                byte[] content = new byte[stop - hdrEnd - 4];
                Array.Copy(body, hdrEnd + 4, content, 0, content.Length);
                res.Add(Tuple.Create(Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value, Regex.Match(headers, "filename=\"([^\"]*)\"").Groups[1].Value, content));
                pos = end < 0 ? -1 : end + 2;
            }
            return res;
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        // The registration parameters the client sends (kept so getUploadInfoByID can hand them back).
        static JObject RegParams(Req q, params string[] keys)
        {
            var o = new JObject();
            foreach (var k in keys) o[k] = q[k];
            return o;
        }

        static string[] SplitName(string fileName)
        {
            int dot = fileName.LastIndexOf('.');
            return dot < 0 ? new[] { fileName, "" } : new[] { fileName.Substring(0, dot), fileName.Substring(dot + 1).ToLower() };
        }

        // Registers an uploaded resource or lesson (body file_name=Title.ext); the file must be at down/Material/{xx}/{file_id}.{ext}.
        static object RegisterResource(Req q)
        {
            string fid = q["file_id"];
            var name = SplitName(q["file_name"]);
            if (S.MaterialFile(fid, name[1]) == null) return Fail("file " + fid + "." + name[1] + " was not uploaded");
            var reg = RegParams(q, "media_type", "structure_ids", "scheme_id", "subject_id", "share_type", "share_ids", "checkboxids", "res_type", "bk_type", "bk_type_name", "group_id", "obj_type", "pub_target");
            string media = q["media_type"];
            if (!Given(media))
            {
                var m = S.Arr("media_types").FirstOrDefault(t => ((string)t["formats"]).Split(',').Contains(name[1]));
                media = m == null ? "1" : (string)m["id"];
            }
            var x = new JObject
            {
                ["resource_id_int"] = S.NewId(), ["resource_id_char"] = Guid.NewGuid().ToString("N"), ["resource_title"] = name[0], ["file_id"] = fid,
                ["resource_format"] = name[1], ["media_type"] = media, ["res_type"] = Given(q["res_type"]) ? q["res_type"] : "1",
                ["bk_type"] = q["bk_type"], ["bk_type_name"] = q["bk_type_name"], ["app_type_id"] = q["app_type_id"],
                ["scheme_id"] = q["scheme_id"], ["subject_id"] = q["subject_id"], ["structure_id"] = q["structure_ids"].Split(',')[0],
                ["person_id"] = q.User["person_id"], ["share_type"] = q["share_type"] == "" ? "0" : q["share_type"], ["create_time"] = Now(),
                ["thumb_id"] = Thumb(fid, name[1]), ["down_count"] = 0, ["material_type"] = "101", ["reg"] = reg
            };
            S.Add("resources", x);
            return Ok(new JObject { ["media_type"] = media, ["resource_id_int"] = x["resource_id_int"], ["resource_id_char"] = x["resource_id_char"] });
        }

        // The thumbnail made of an uploaded file (down/Thumbs/{xx}/{thumb_id}.thumb): a picture scaled down, a plain grey image for other files.
        static string Thumb(string fileId, string ext)
        {
            string id = Guid.NewGuid().ToString("N");
            using (var bmp = new Bitmap(100, 75))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Gainsboro);
                if (new[] { "png", "jpg", "jpeg", "gif", "bmp" }.Contains(ext))
                    using (var img = Image.FromFile(S.MaterialFile(fileId, ext))) g.DrawImage(img, 0, 0, 100, 75);
                bmp.Save(S.UploadPath("down/Thumbs/" + id.Substring(0, 2) + "/" + id + ".thumb"), ImageFormat.Png);
            }
            return id;
        }

        static object RegisterPaper(Req q)
        {
            string fid = q["file_id"];
            var name = SplitName(q["file_name"]);
            if (S.MaterialFile(fid, name[1]) == null) return Fail("file " + fid + "." + name[1] + " was not uploaded");
            var x = new JObject
            {
                ["paper_base_id"] = S.NewId(), ["paper_id_char"] = Guid.NewGuid().ToString("N"), ["paper_name"] = name[0], ["file_id"] = fid, ["paper_format"] = name[1],
                ["paper_app_type"] = q["paper_app_type"], ["paper_app_type_name"] = q["paper_app_type_name"],
                ["scheme_id"] = q["scheme_id"], ["subject_id"] = q["subject_id"], ["structure_id"] = q["structure_ids"].Split(',')[0],
                ["person_id"] = q.User["person_id"], ["share_type"] = q["share_type"] == "" ? "0" : q["share_type"], ["create_time"] = Now(), ["thumb_id"] = Thumb(fid, name[1]),
                ["reg"] = RegParams(q, "structure_ids", "scheme_id", "subject_id", "paper_app_type", "paper_app_type_name", "share_type", "share_ids", "group_id", "paper_type")
            };
            S.Add("papers", x);
            return Ok(new JObject
            {
                ["paper_id_char"] = x["paper_id_char"], ["paper_base_id"] = x["paper_base_id"], ["paper_info_id"] = x["paper_base_id"], ["paper_myinfo_id"] = x["paper_base_id"]
            });
        }

        const string QuestionZipPassword = "<zip-password>"; // the password the client's ZipWordFile zips with

        // Multipart zip_file (password-protected) holding the question description JSON (FileMessage: p_title, scheme_id, structure_id, is_share, question_list[]).
        static object UploadQuestions(Req q)
        {
            var zip = Multipart(q).FirstOrDefault(p => p.Item1 == "zip_file" || p.Item2.EndsWith(".zip"));
            if (zip == null) return Fail("zip_file is needed");
            File.WriteAllBytes(S.UploadPath("questions/" + Guid.NewGuid().ToString("N") + ".zip"), zip.Item3);
            int count = 0;
            // Each question's type is in its question.json, uploaded with the question's files (its key runs on under one of them).
            var types = Directory.CreateDirectory(Path.Combine(S.Up, "down")).GetFiles("*question.json", SearchOption.AllDirectories)
                .Select(f => JObject.Parse(File.ReadAllText(f.FullName))).GroupBy(o => (string)o["question_id_char"]).ToDictionary(g => g.Key, g => g.Last());
            using (var za = Ionic.Zip.ZipFile.Read(new MemoryStream(zip.Item3)))
                foreach (var e in za.Entries.Where(e => e.FileName.EndsWith(".txt") || e.FileName.EndsWith(".json")))
                {
                    JObject msg;
                    var ms = new MemoryStream();
                    try { e.ExtractWithPassword(ms, QuestionZipPassword); msg = JObject.Parse(Encoding.UTF8.GetString(ms.ToArray())); }
                    catch { continue; }
                    foreach (JObject item in (msg["question_list"] as JArray) ?? new JArray())
                    {
                        count++;
                        if ((int?)item["is_ques_exist"] == 1 && (int?)item["is_struc_repeat"] == 1) continue;   // already stored under this structure (isQuesExist)
                        S.Add("questions", new JObject
                        {
                            ["question_id_char"] = item["question_id_char"], ["question_title"] = (string)item["question_title"] ?? (string)msg["p_title"],
                            ["qt_id"] = types.ContainsKey((string)item["question_id_char"]) ? types[(string)item["question_id_char"]]["qt_id"] : "", ["nd_id"] = item["nd_id"] ?? "", ["content_md5"] = item["content_md5"] ?? "",
                            ["scheme_id"] = msg["scheme_id"], ["subject_id"] = msg["subject_id"], ["structure_id"] = msg["structure_id"],
                            ["person_id"] = q.User["person_id"], ["share_type"] = (string)msg["is_share"] == "1" ? "1" : "0", ["create_time"] = Now()
                        });
                    }
                }
            return count == 0 ? Fail("no question_list in the zip") : Ok(new JObject { ["info"] = count + " questions" });
        }

        // QuesExistInfos: which of the sent questions (by content md5) are already stored, and under which structure.
        static object QuesExist(Req q)
        {
            var req = JObject.Parse(q["param_json"]);
            string sid = (string)req["structure_id"];
            var list = new JArray();
            foreach (JObject item in (req["ques_list"] as JArray) ?? new JArray())
            {
                string md5 = (string)item["content_md5"];
                var same = S.All("questions").FirstOrDefault(x => !string.IsNullOrEmpty(md5) && (string)x["content_md5"] == md5);
                list.Add(new JObject
                {
                    ["question_id_char"] = item["question_id_char"], ["file_id"] = Guid.NewGuid().ToString("N"),
                    ["is_ques_exist"] = same == null ? 0 : 1, ["file_exist"] = same == null ? 0 : 1,
                    ["exist_ques_id_char"] = same == null ? "-1" : (string)same["question_id_char"],
                    ["is_struc_repeat"] = same != null && (string)same["structure_id"] == sid ? 1 : 0,
                    ["repeat_structure"] = same == null ? "" : (string)same["structure_id"]
                });
            }
            return Ok(new JObject { ["ques_list"] = list });
        }

        // Secondary edit: the owner's item gets the new file, format and title (SecondaryModel reply).
        static object Secondary(Req q, string kind, string idField, string titleField, string formatField)
        {
            string id = kind == "papers" ? q["paper_id_int"] : q["resource_id_int"];
            var x = S.Find(kind, idField, id);
            if (x == null) return new JObject { ["success"] = "false", ["info"] = "no such item" };
            if ((string)x["person_id"] != (string)q.User["person_id"]) return new JObject { ["success"] = "false", ["info"] = "not the owner" };
            if (S.MaterialFile(q["file_id"], q["extension"]) == null) return new JObject { ["success"] = "false", ["info"] = "file was not uploaded" };
            string title = kind == "papers" ? q["paper_name"] : q["resource_title"];
            var upd = new JObject { ["file_id"] = q["file_id"], [formatField] = q["extension"] };
            if (title != "") upd[titleField] = title;
            S.Update(kind, idField, id, upd);
            return new JObject { ["success"] = "true", ["info"] = "" };
        }
    }
}
