// Stand-in for the HTML text engine's NGUI adapter (NGUIHTML, NGUIDevice, NGUILinkText): the markup's text goes into a UILabel, each link into a clickable child.
using System.Collections.Generic;
using System.Net;
using System.Text;
using HTMLEngine;
using HTMLEngine.Core;
using UnityEngine;

namespace HTMLEngine.NGUI
{
    public class NGUIDevice : HtDevice
    {
    }
}

public class NGUIHTML : MonoBehaviour
{
    public MonoBehaviour linkReceiver;
    private string html_ = string.Empty;
    private readonly List<GameObject> links_ = new List<GameObject>();

    public string html
    {
        get { return html_; }
        set
        {
            html_ = value ?? string.Empty;
            Render();
        }
    }

    private void Render()
    {
        foreach (GameObject old in links_) Destroy(old);
        links_.Clear();
        var text = new StringBuilder();
        StringBuilder linkText = null;
        string href = null;
        var reader = new Reader(html_);
        while (reader.Read())
        {
            if (!reader.IsTag)
            {
                string run = WebUtility.HtmlDecode(reader.Text);
                text.Append(run);
                if (linkText != null) linkText.Append(run);
            }
            else if (reader.TagName == "br" || reader.TagName == "p")
            {
                if (text.Length > 0 && text[text.Length - 1] != '\n') text.Append('\n');
            }
            else if (reader.TagName == "a" && !reader.IsClosing)
            {
                href = reader.GetAttribute("href");
                linkText = new StringBuilder();
            }
            else if (reader.TagName == "a" && linkText != null)
            {
                AddLink(href, linkText.ToString());
                linkText = null;
            }
        }
        UILabel label = GetComponent<UILabel>();
        if (label == null) label = gameObject.AddComponent<UILabel>();
        label.text = text.ToString().Trim();
    }

    private void AddLink(string href, string text)
    {
        var go = new GameObject("link" + links_.Count);
        go.transform.parent = transform;
        go.layer = gameObject.layer;
        go.AddComponent<UILabel>().text = text;
        NGUILinkText link = go.AddComponent<NGUILinkText>();
        link.linkText = href ?? string.Empty;
        link.owner = this;
        links_.Add(go);
    }
}

public class NGUILinkText : MonoBehaviour
{
    public string linkText;
    internal NGUIHTML owner;

    /// <summary>NGUI click: the link reports itself to the receiver's link function by name.</summary>
    public void OnClick()
    {
        if (owner != null && owner.linkReceiver != null)
        {
            owner.linkReceiver.SendMessage(HtEngine.LinkFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
