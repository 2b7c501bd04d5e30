// Stand-in for the Facebook SDK for Unity: the stand-in's own Facebook data behind FB. One user,
// who has no friends and no app requests; what the user posts (feed posts, photos, Open Graph
// actions, app requests) is kept, and can be read back or deleted by id.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook
{
    internal static class FacebookStandIn
    {
        public const string AppId = "100000000000000";
        public const string UserId = "100000000000001";
        public const string UserName = "Stand-in Player";
        public const string FirstName = "Stand-in";
        public const string AccessToken = "stand-in-access-token";

        public static readonly List<string> Granted = new List<string>();

        static readonly Dictionary<string, Dictionary<string, object>> _objects = new Dictionary<string, Dictionary<string, object>>();
        static long _lastId = 200000000000000;

        public static void Grant(string scope)
        {
            foreach (string permission in (scope ?? string.Empty).Split(','))
            {
                string p = permission.Trim();
                if (p.Length > 0 && !Granted.Contains(p))
                    Granted.Add(p);
            }
            if (!Granted.Contains("public_profile"))
                Granted.Insert(0, "public_profile");
        }

        static Dictionary<string, object> Me()
        {
            return new Dictionary<string, object>
            {
                { "id", UserId },
                { "name", UserName },
                { "first_name", FirstName },
                { "locale", "en_US" },
                { "picture", new Dictionary<string, object>
                    {
                        { "data", new Dictionary<string, object> { { "url", "https://graph.facebook.com/" + UserId + "/picture" }, { "is_silhouette", true } } },
                    }
                },
            };
        }

        static Dictionary<string, object> From()
        {
            return new Dictionary<string, object> { { "id", UserId }, { "name", UserName } };
        }

        /// <summary>Answers a Graph API path such as "/v2.1/me/friends?fields=id,name".</summary>
        public static FBResult Graph(string query, HttpMethod method)
        {
            string path = query ?? string.Empty;
            List<string> fields = null;
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string pair in path.Substring(q + 1).Split('&'))
                {
                    // Only the fields parameter is read; any other query parameter, such as limit,
                    // has no effect here. The Graph API honours limit when paging its lists.
                    if (pair.StartsWith("fields="))
                        fields = new List<string>(pair.Substring("fields=".Length).Split(','));
                }
                path = path.Substring(0, q);
            }
            path = path.Trim('/');
            if (path.StartsWith("v") && path.IndexOf('/') > 0 && char.IsDigit(path[1]))
                path = path.Substring(path.IndexOf('/') + 1);
            if (path == UserId)
                path = "me";
            else if (path.StartsWith(UserId + "/"))
                path = "me" + path.Substring(UserId.Length);

            switch (method)
            {
                case HttpMethod.GET:
                    if (path == "me")
                        return Ok(Filter(Me(), fields));
                    if (path == "me/friends" || path == "me/invitable_friends" || path == "me/apprequests")
                        return Ok(new Dictionary<string, object> { { "data", new List<object>() } });
                    if (path == "me/permissions")
                    {
                        var data = new List<object>();
                        foreach (string p in Granted)
                            data.Add(new Dictionary<string, object> { { "permission", p }, { "status", "granted" } });
                        return Ok(new Dictionary<string, object> { { "data", data } });
                    }
                    // Any other GET path, such as me/feed or another user's id, fails with error
                    // 803 here. The Graph API would list the user's posts or give another user's
                    // public fields; here, something that was posted can be read back only by its
                    // bare id.
                    if (_objects.ContainsKey(path))
                        return Ok(Filter(_objects[path], fields));
                    break;
                case HttpMethod.POST:
                    if (path.StartsWith("me/") && path.Length > 3)
                        return Post(path.Substring(3));
                    break;
                case HttpMethod.DELETE:
                    if (_objects.Remove(path))
                        return Ok(new Dictionary<string, object> { { "success", true } });
                    break;
            }
            return Fail(803, "(#803) Some of the aliases you requested do not exist: " + path);
        }

        /// <summary>Makes a new object of the user's on the given edge ("feed", "photos", "ns:action").</summary>
        public static FBResult Post(string edge)
        {
            string id = (++_lastId).ToString();
            // The kept object holds only its id, author and edge. The message, link or other
            // fields of a post are never stored and so never read back, unlike an object made
            // through the Graph API.
            var obj = new Dictionary<string, object> { { "id", id }, { "from", From() }, { "edge", edge } };
            _objects[id] = obj;
            if (edge == "feed")
                return Ok(new Dictionary<string, object> { { "post_id", UserId + "_" + id } });
            return Ok(new Dictionary<string, object> { { "id", id } });
        }

        public static FBResult Request(string[] to)
        {
            if (to == null || to.Length == 0)
                return Ok(new Dictionary<string, object> { { "cancelled", true } });
            string id = (++_lastId).ToString();
            _objects[id] = new Dictionary<string, object> { { "id", id }, { "from", From() }, { "edge", "apprequests" }, { "to", new List<string>(to) } };
            return Ok(new Dictionary<string, object> { { "request", id }, { "to", new List<string>(to) } });
        }

        public static FBResult NoSession()
        {
            return Fail(2500, "An active access token must be used to query information about the current user.");
        }

        public static FBResult PayCancelled()
        {
            return Fail(1383010, "User canceled the order.");
        }

        static Dictionary<string, object> Filter(Dictionary<string, object> obj, List<string> fields)
        {
            if (fields == null)
                return obj;
            var result = new Dictionary<string, object> { { "id", obj["id"] } };
            foreach (string f in fields)
            {
                if (obj.ContainsKey(f))
                    result[f] = obj[f];
            }
            return result;
        }

        internal static FBResult Ok(Dictionary<string, object> answer)
        {
            return new FBResult(Json.Serialize(answer));
        }

        static FBResult Fail(int code, string message)
        {
            var error = new Dictionary<string, object> { { "message", message }, { "code", code } };
            return new FBResult(Json.Serialize(new Dictionary<string, object> { { "error", error } }), message);
        }
    }
}
