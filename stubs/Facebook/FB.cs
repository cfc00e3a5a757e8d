// Stands in for Facebook.Unity FB (the Facebook SDK). Plain stand-in: Init calls back at once; sign-in always
// succeeds as the local player; FB.API answers from a small JSON file of that player and friends, named by the
// setting BELVIRIA_FB_DATA (see fb_sample.json beside this file: "app_id", "me" and "friends"); with no such
// file every API answer carries an Error. Answered queries: "/me?fields=…" (the player, only the fields asked),
// "/me?fields=friends.limit(N)…" (the first N friends), "/me/picture?width=W&height=H" (a blank W×H Texture)
// and "me/photos" POST (an upload, logged). FB.Mobile.AppInvite answers a completed invite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        static int photoCount, inviteCount;

        static FB()
        {
            EngineLoop.OnReset += () => { IsInitialized = false; IsLoggedIn = false; };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Read afresh from the data file on every get, and empty when that file is missing, unlike
        /// the SDK, which takes the app id from its Facebook settings.
        /// </summary>
        public static string AppId
        {
            get {
                JObject data = LoadData();
                return data != null ? (string)data["app_id"] : string.Empty;
            }
        }

        /// <summary>
        /// onHideUnity is never called in this stub; the SDK calls it when its own dialogs hide or
        /// show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            JObject data = LoadData();
            string userId = data != null && data["me"] != null ? (string)data["me"]["id"] : "local_player";
            JObject raw = new JObject { ["user_id"] = userId, ["access_token"] = "local", ["granted_permissions"] = new JArray(permissions), ["declined_permissions"] = new JArray() };
            Debug.Log("[FB] signed in as " + userId);
            if (callback != null) callback(new FacebookResult { RawResult = raw.ToString(Newtonsoft.Json.Formatting.None) });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Debug.Log("[FB] signed out");
        }

        /// <summary>
        /// formData is ignored in this stub, whereas the SDK sends it as the body of a POST
        /// request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            FacebookResult result = Answer(query.TrimStart('/'), method);
            if (result.Error != null) Debug.Log("[FB] " + method + " " + query + ": " + result.Error);
            if (callback != null) callback(result);
        }

        static FacebookResult Answer(string query, HttpMethod method)
        {
            if (!IsLoggedIn) return new FacebookResult { Error = "Not logged in" };
            JObject data = LoadData();
            if (data == null) return new FacebookResult { Error = "No Facebook data: BELVIRIA_FB_DATA names no readable file" };
            JObject me = (JObject)data["me"] ?? new JObject();

            int q = query.IndexOf('?');
            string path = q < 0 ? query : query.Substring(0, q);
            string args = q < 0 ? string.Empty : query.Substring(q + 1);

            if (path == "me" && method == HttpMethod.GET) {
                string fields = Arg(args, "fields");
                Match friends = Regex.Match(fields ?? string.Empty, @"^friends(\.limit\((\d+)\))?");
                if (friends.Success) {
                    JArray all = (JArray)data["friends"] ?? new JArray();
                    JArray some = new JArray();
                    int limit = friends.Groups[2].Success ? int.Parse(friends.Groups[2].Value) : all.Count;
                    for (int i = 0; i < all.Count && i < limit; i++) some.Add(all[i]);
                    JObject answer = new JObject { ["friends"] = new JObject { ["data"] = some, ["summary"] = new JObject { ["total_count"] = all.Count } }, ["id"] = me["id"] };
                    return Raw(answer);
                }
                if (fields == null) return Raw(me);
                JObject picked = new JObject();
                foreach (string f in fields.Split(','))
                    if (me[f] != null) picked[f] = me[f];
                return Raw(picked);
            }
            if (path == "me/picture" && method == HttpMethod.GET) {
                int w, h;
                if (!int.TryParse(Arg(args, "width"), out w)) w = 50;
                if (!int.TryParse(Arg(args, "height"), out h)) h = 50;
                FacebookResult picture = Raw(new JObject { ["data"] = new JObject { ["width"] = w, ["height"] = h, ["url"] = me["picture"] } });
                picture.Texture = new Texture2D(w, h, TextureFormat.RGB24, false);
                return picture;
            }
            if (path == "me/photos" && method == HttpMethod.POST) {
                photoCount++;
                Debug.Log("[FB] photo " + photoCount + " posted");
                return Raw(new JObject { ["id"] = photoCount.ToString(), ["post_id"] = me["id"] + "_" + photoCount });
            }
            return new FacebookResult { Error = "Unsupported query: " + method + " " + query };
        }

        static FacebookResult Raw(JObject answer)
        {
            return new FacebookResult { RawResult = answer.ToString(Newtonsoft.Json.Formatting.None) };
        }

        static string Arg(string args, string name)
        {
            foreach (string pair in args.Split('&')) {
                int eq = pair.IndexOf('=');
                if (eq > 0 && pair.Substring(0, eq) == name) return Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return null;
        }

        static JObject LoadData()
        {
            string path = Environment.GetEnvironmentVariable("BELVIRIA_FB_DATA");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            return JObject.Parse(File.ReadAllText(path));
        }

        public static class Mobile
        {
            /// <summary>
            /// No dialog is shown and previewImageUrl is ignored; every call counts as a completed
            /// invite, with a callback_id that rises by one each time.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                inviteCount++;
                Debug.Log("[FB] app invite sent for " + appLinkUrl);
                if (callback != null)
                    callback(new FacebookResult { RawResult = new JObject { ["didComplete"] = true, ["callback_id"] = inviteCount.ToString() }.ToString(Newtonsoft.Json.Formatting.None) });
            }
        }
    }
}
