// Stand-in for the Unity engine's WWW and WWWForm. There is no network: a request to a host that has a
// registered stand-in (WWW.RegisterHost) is answered in-process by it, at once; any other fails as on a
// machine with no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>A request as a host stand-in sees it.</summary>
    public sealed class WWWRequest
    {
        public string Url { get; internal set; }
        /// <summary>"GET", or "POST" when the request has a body.</summary>
        public string Method { get; internal set; }
        public string Host { get; internal set; }
        public int Port { get; internal set; }
        /// <summary>The path, unescaped, from its leading '/'.</summary>
        public string Path { get; internal set; }
        /// <summary>The query string without its '?', as sent.</summary>
        public string Query { get; internal set; }
        public Dictionary<string, string> QueryParams { get; internal set; }
        /// <summary>The request headers; names compare ignoring case.</summary>
        public Dictionary<string, string> Headers { get; internal set; }
        public byte[] Body { get; internal set; }
        public string Text { get { return Encoding.UTF8.GetString(Body); } }
        /// <summary>The fields of a url-encoded or multipart body; Files holds the multipart files by field name.</summary>
        public Dictionary<string, string> Form { get; internal set; }
        public Dictionary<string, byte[]> Files { get; internal set; }
    }

    /// <summary>A host stand-in's answer: a status of 400 or more makes the WWW's error, such as "404 Not Found".</summary>
    public sealed class WWWResponse
    {
        public int Status { get; set; }
        public byte[] Bytes { get; set; }
        public string Text { get { return Encoding.UTF8.GetString(Bytes ?? new byte[0]); } set { Bytes = Encoding.UTF8.GetBytes(value ?? ""); } }
        public Dictionary<string, string> Headers { get; private set; }

        public WWWResponse() : this(200, new byte[0]) { }
        public WWWResponse(string text) : this(200, text) { }
        public WWWResponse(int status, string text) : this(status, new byte[0]) { Text = text; }

        public WWWResponse(int status, byte[] bytes)
        {
            Status = status;
            Bytes = bytes ?? new byte[0];
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly Dictionary<string, Func<WWWRequest, WWWResponse>> _hosts = new Dictionary<string, Func<WWWRequest, WWWResponse>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Answers every request to host (a name, or "name:port" for one port only) with handler.</summary>
        public static void RegisterHost(string host, Func<WWWRequest, WWWResponse> handler) { _hosts[host] = handler; }

        public static void UnregisterHost(string host) { _hosts.Remove(host); }

        /// <summary>Forgets every host stand-in.</summary>
        public static void ResetHosts() { _hosts.Clear(); }

        byte[] _bytes = new byte[0];

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        /// <summary>Null when the request succeeded.</summary>
        public string error { get; private set; }
        public byte[] bytes { get { return _bytes; } }
        public int size { get { return _bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        /// <summary>Names in capitals, as Unity gives them, with "STATUS" the status line.</summary>
        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            try { Send(postData, headers); }
            finally { isDone = true; }
        }

        void Send(byte[] postData, Dictionary<string, string> headers)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) { error = "<url> malformed"; return; }
            if (uri.Scheme == Uri.UriSchemeFile && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                if (File.Exists(uri.LocalPath)) _bytes = File.ReadAllBytes(uri.LocalPath);
                else error = "Couldn't open file " + uri.LocalPath;
                return;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { error = "<url> malformed"; return; }
            Func<WWWRequest, WWWResponse> handler;
            if (!_hosts.TryGetValue(uri.Host + ":" + uri.Port, out handler) && !_hosts.TryGetValue(uri.Host, out handler))
            {
                error = "Could not resolve host: " + uri.Host;
                return;
            }
            var request = new WWWRequest
            {
                Url = url,
                Method = postData != null ? "POST" : "GET",
                Host = uri.Host,
                Port = uri.Port,
                Path = Uri.UnescapeDataString(uri.AbsolutePath),
                Query = uri.Query.TrimStart('?'),
                Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase),
                Body = postData ?? new byte[0],
            };
            if (headers != null) foreach (var kv in headers) request.Headers[kv.Key] = kv.Value;
            if (postData != null && !request.Headers.ContainsKey("Content-Type")) request.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            request.QueryParams = ParseUrlEncoded(request.Query);
            request.Form = new Dictionary<string, string>();
            request.Files = new Dictionary<string, byte[]>();
            string type;
            if (request.Headers.TryGetValue("Content-Type", out type) && postData != null)
            {
                if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                    request.Form = ParseUrlEncoded(Encoding.UTF8.GetString(postData));
                else if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                    ParseMultipart(type, postData, request.Form, request.Files);
            }

            WWWResponse response;
            try { response = handler(request) ?? new WWWResponse(404, ""); }
            catch (Exception e)
            {
                Engine.LogException(e);
                response = new WWWResponse(500, "");
            }
            _bytes = response.Bytes ?? new byte[0];
            string status = response.Status + " " + Reason(response.Status);
            responseHeaders["STATUS"] = "HTTP/1.1 " + status;
            foreach (var kv in response.Headers) responseHeaders[kv.Key.ToUpperInvariant()] = kv.Value;
            // Redirect statuses such as 301 or 302 come back as they are, with their body and no
            // error; Unity follows the redirect instead.
            if (response.Status >= 400) error = status;
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 201: return "Created";
                case 204: return "No Content";
                case 301: return "Moved Permanently";
                case 302: return "Found";
                case 304: return "Not Modified";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 409: return "Conflict";
                case 500: return "Internal Server Error";
                case 502: return "Bad Gateway";
                case 503: return "Service Unavailable";
                default: return status < 400 ? "OK" : "Error";
            }
        }

        static Dictionary<string, string> ParseUrlEncoded(string s)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in (s ?? "").Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
                result[UnEscapeURL(key)] = UnEscapeURL(value);
            }
            return result;
        }

        static void ParseMultipart(string contentType, byte[] body, Dictionary<string, string> form, Dictionary<string, byte[]> files)
        {
            int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0) return;
            var boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(at + 9).Trim().Trim('"'));
            int pos = IndexOf(body, boundary, 0);
            while (pos >= 0)
            {
                int partStart = pos + boundary.Length + 2;
                int next = IndexOf(body, boundary, partStart);
                if (next < 0 || partStart > body.Length) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                if (headerEnd < 0 || headerEnd > next) break;
                var partHeaders = Encoding.UTF8.GetString(body, partStart, headerEnd - partStart);
                int dataStart = headerEnd + 4, dataEnd = next - 2;
                var data = new byte[Math.Max(0, dataEnd - dataStart)];
                Array.Copy(body, dataStart, data, 0, data.Length);
                string name = HeaderParam(partHeaders, "name");
                if (name != null)
                {
                    if (HeaderParam(partHeaders, "filename") != null) files[name] = data;
                    else form[name] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        static string HeaderParam(string headers, string param)
        {
            foreach (var piece in headers.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = piece.Trim();
                if (p.StartsWith(param + "=", StringComparison.OrdinalIgnoreCase)) return p.Substring(param.Length + 1).Trim('"');
            }
            return null;
        }

        internal static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = Math.Max(0, start); i + pattern.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        /// <summary>A new texture of the downloaded image on each read.</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                // When the bytes are neither a PNG nor a JPEG, LoadImage fails and this stub
                // returns the blank 2 by 2 texture, where Unity gives a small question-mark image;
                // LoadImageIntoTexture below likewise leaves tex unchanged in that case.
                tex.LoadImage(_bytes);
                return tex;
            }
        }

        /// <summary>Replaces tex's contents with the downloaded image, resizing it to the image's size.</summary>
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(_bytes); }

        /// <summary>
        /// Does nothing here: the request finished inside the constructor, so there is no download
        /// to stop, while Unity's Dispose aborts one still running and frees it.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        /// <summary>Percent-escapes all but letters, digits and "-_.~"; a space becomes '+'.</summary>
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (var b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '+') bytes.Add((byte)' ');
                else if (s[i] == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2])) { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.AddRange(e.GetBytes(s[i].ToString()));
            }
            return e.GetString(bytes.ToArray());
        }

        static bool IsHex(char c) { return Uri.IsHexDigit(c); }
    }

    /// <summary>Form fields: url-encoded, or multipart once binary data is added.</summary>
    public sealed class WWWForm
    {
        class Field { public string name; public byte[] value; public string fileName; public string mimeType; }

        readonly List<Field> _fields = new List<Field>();
        bool _multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            _fields.Add(new Field { name = fieldName, value = e.GetBytes(value ?? ""), mimeType = "text/plain; charset=\"utf-8\"" });
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            _multipart = true;
            _fields.Add(new Field { name = fieldName, value = contents ?? new byte[0], fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        // A boundary that occurs in none of the values.
        string Boundary()
        {
            // Unity picks a random boundary once per form. Here the first counter value whose text
            // appears in no field's bytes is chosen, and because the search repeats the same way,
            // headers and data agree as long as no field is added between reading them. Example:
            // if a file holds the bytes of the candidate for n = 0, the candidate for n = 1 is
            // tried next and used.
            for (int n = 0; ; n++)
            {
                var candidate = "WWWFormBoundary" + n.ToString("x8");
                var pattern = Encoding.ASCII.GetBytes(candidate);
                if (!_fields.Any(f => WWW.IndexOf(f.value, pattern, 0) >= 0)) return candidate;
            }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", _multipart ? "multipart/form-data; boundary=\"" + Boundary() + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                var output = new MemoryStream();
                Action<string> write = s => { var b = Encoding.UTF8.GetBytes(s); output.Write(b, 0, b.Length); };
                if (!_multipart)
                {
                    write(string.Join("&", _fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.value))).ToArray()));
                    return output.ToArray();
                }
                var boundary = Boundary();
                foreach (var f in _fields)
                {
                    write("--" + boundary + "\r\nContent-Type: " + f.mimeType + "\r\nContent-disposition: form-data; name=\"" + f.name + "\"");
                    if (f.fileName != null) write("; filename=\"" + f.fileName + "\"");
                    write("\r\n\r\n");
                    output.Write(f.value, 0, f.value.Length);
                    write("\r\n");
                }
                write("--" + boundary + "--\r\n");
                return output.ToArray();
            }
        }
    }
}
