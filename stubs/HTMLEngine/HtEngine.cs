// Stand-in for the HTML text engine's core (HtEngine, HtColor, logger/device bases, PoolableObject, the markup Reader).
using System.Collections.Generic;
using System.Text;

namespace HTMLEngine
{
    public abstract class HtLogger
    {
        public abstract void Log(HtLogLevel level, string message);
    }

    public abstract class HtDevice
    {
    }

    public abstract class PoolableObject
    {
    }

    public struct HtColor
    {
        public byte R, G, B, A;

        public HtColor(byte r, byte g, byte b, byte a)
        {
            R = r; G = g; B = b; A = a;
        }

        /// <summary>Parses "#RRGGBB" or "#RRGGBBAA"; anything else gives opaque white.</summary>
        public static HtColor Parse(string text)
        {
            string hex = (text ?? "").TrimStart('#');
            uint v;
            if ((hex.Length != 6 && hex.Length != 8) ||
                !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out v))
            {
                return new HtColor(255, 255, 255, 255);
            }
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            return new HtColor((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }

    public static class HtEngine
    {
        private static HtLogger logger_;
        private static HtDevice device_;

        public static HtColor LinkHoverColor = HtColor.Parse("#FFFFFF");
        public static float LinkPressedFactor = 1f;
        public static string LinkFunctionName = "onLinkClicked";

        public static void RegisterLogger(HtLogger logger)
        {
            logger_ = logger;
        }

        public static void RegisterDevice(HtDevice device)
        {
            device_ = device;
        }

        internal static void Log(HtLogLevel level, string message)
        {
            if (logger_ != null) logger_.Log(level, message);
        }
    }
}

namespace HTMLEngine.Core
{
    /// <summary>Splits markup into text runs and tags (name, closing flag, attributes).</summary>
    public class Reader
    {
        private readonly string text_;
        private int pos_;
        private readonly Dictionary<string, string> attributes_ = new Dictionary<string, string>();

        public bool IsTag { get; private set; }
        public bool IsClosing { get; private set; }
        public string TagName { get; private set; }
        public string Text { get; private set; }

        public Reader(string text)
        {
            text_ = text ?? string.Empty;
        }

        public string GetAttribute(string name)
        {
            string value;
            return attributes_.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Reads the next text run or tag; false at the end.</summary>
        public bool Read()
        {
            if (pos_ >= text_.Length) return false;
            attributes_.Clear();
            int lt = text_.IndexOf('<', pos_);
            int gt = lt < 0 ? -1 : text_.IndexOf('>', lt);
            if (lt == pos_ && gt < 0)
            {
                HtEngine.Log(HtLogLevel.Warning, "Unclosed tag at " + pos_);
                lt = -1;
            }
            if (lt != pos_)
            {
                int end = lt < 0 ? text_.Length : lt;
                IsTag = false;
                Text = text_.Substring(pos_, end - pos_);
                pos_ = end;
                return true;
            }
            string body = text_.Substring(lt + 1, gt - lt - 1).Trim().TrimEnd('/');
            pos_ = gt + 1;
            IsTag = true;
            IsClosing = body.StartsWith("/");
            if (IsClosing) body = body.Substring(1);
            int i = 0;
            while (i < body.Length && !char.IsWhiteSpace(body[i])) i++;
            TagName = body.Substring(0, i).ToLowerInvariant();
            ReadAttributes(body.Substring(i));
            Text = null;
            return true;
        }

        private void ReadAttributes(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                int start = i;
                while (i < s.Length && s[i] != '=' && !char.IsWhiteSpace(s[i])) i++;
                string name = s.Substring(start, i - start).ToLowerInvariant();
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                var value = new StringBuilder();
                if (i < s.Length && s[i] == '=')
                {
                    i++;
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    char quote = i < s.Length && (s[i] == '"' || s[i] == '\'') ? s[i++] : '\0';
                    while (i < s.Length && (quote != '\0' ? s[i] != quote : !char.IsWhiteSpace(s[i]))) value.Append(s[i++]);
                    if (quote != '\0') i++;
                }
                if (name.Length > 0) attributes_[name] = value.ToString();
            }
        }
    }
}
