/*
 * Renders a breadcrumb trail of the pages a user has visited in the current session. The trail is
 * one list of nodes held in session state under a single fixed key. Each render first trims the
 * list back to the length it had when the referring page was rendered. It then adds the current
 * page, or cuts the trail back to an earlier visit of the same path, and finally writes the links.
 * The length saved after each render, keyed by the page's path, is what the next request's
 * trimming reads, so the three steps must run in that order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

namespace PathTrackingControlLib;

/// <summary>
/// The toolbox icon resource is located through the NamespaceTyper type's assembly and namespace.
/// </summary>
[
	ToolboxData("<{0}:PathTrackingControl runat=server></{0}:PathTrackingControl>"),
	ToolboxBitmap(typeof(PathTrackingControlLib.Resources.NamespaceTyper), "icon.bmp")
]
[DefaultProperty("Text")]
public class PathTrackingControl : WebControl
	{
	/// <summary>
	/// One trail entry holds the display title, the raw URL used as the link target, a tooltip
	/// description and an optional image URL; an empty description or icon means none.
	/// </summary>
	private struct Node
		{
		public string title;
		public string path;
		public string icon;
		public string description;

		public Node(string title, string path, string description, string icon)
			{
			this.title = title;
			this.path = path;
			this.description = description;
			this.icon = icon;
			}
		}


	[
	Bindable(true),
	Category("Appearance"),
	DefaultValue(""),
	Description("A CSS Class used for the link")
	]
	public string LinkCSSClass
		{
		get { return this.linkCSSClass; }
		set { this.linkCSSClass = value; }
		}
	[
	Bindable(true),
	Category("Appearance"),
	DefaultValue(""),
	Description("A CSS Class used for the table that embeds the hyperlinks")
	]
	public string TableCSSClass
		{
		get { return this.tableCSSClass; }
		set { this.tableCSSClass = value; }
		}
	[
	Bindable(true),
	Category("Appearance"),
	DefaultValue(""),
	Description("A CSS Class used for the row in the table that embeds the hyperlinks")
	]
	public string TableRowCSSClass
		{
		get { return this.tableRowCSSClass; }
		set { this.tableRowCSSClass = value; }
		}
	[
	Bindable(true),
	Category("Behavior"),
	DefaultValue(" > "),
	Description("HTML code to be put infront of each link (inside the Anchor tag)")
	]
	public string PreItemSeparatorInLink
		{
		get { return this.preItemSeparatorInLink; }
		set { this.preItemSeparatorInLink = value; }
		}
	[
	Bindable(true),
	Category("Behavior"),
	DefaultValue(""),
	Description("HTML code to be put infront of each link (outside the Anchor tag)")
	]
	public string PreItemSeparatorOutLink
		{
		get { return this.preItemSeparatorOutLink; }
		set { this.preItemSeparatorOutLink = value; }
		}
	[
	Bindable(true),
	Category("Behavior"),
	DefaultValue(""),
	Description("HTML code to be put after each link (inside the anchor tag)")
	]
	public string PostItemSeparatorInLink
		{
		get { return this.postItemSeparatorInLink; }
		set { this.postItemSeparatorInLink = value; }
		}
	[
	Bindable(true),
	Category("Behavior"),
	DefaultValue("&nbsp;"),
	Description("HTML code to be put after each link (outside the anchor tag)")
	]
	public string PostItemSeparatorOutLink
		{
		get { return this.postItemSeparatorOutLink; }
		set { this.postItemSeparatorOutLink = value; }
		}


	protected override void RenderContents(HtmlTextWriter output)
		{
		_PreProcessPathArray();
		_ProcessPath();
		_RenderCurrentPath(output);
		}

	private void _RenderCurrentPath(HtmlTextWriter output)
		{
		ArrayList pathArray = _GetPathArray();
		// The saved length is read back by _PreProcessPathArray on a later request whose referrer
		// is this page. Request.Path ignores the query string, so every query variant of a page
		// shares one count.
		Page.Session[_GetPageSpecificSessionName()] = pathArray.Count;
		if (pathArray.Count == 0)
			return;
		output.AddAttribute(HtmlTextWriterAttribute.Align, "center");
		output.RenderBeginTag(HtmlTextWriterTag.Center);
		output.AddAttribute(HtmlTextWriterAttribute.Class, this.tableCSSClass);
		output.RenderBeginTag(HtmlTextWriterTag.Table);
		output.AddAttribute(HtmlTextWriterAttribute.Class, this.tableRowCSSClass);
		output.RenderBeginTag(HtmlTextWriterTag.Tr);
		output.RenderBeginTag(HtmlTextWriterTag.Td);
		// Every entry except the last becomes a back link. With one entry this loop does nothing
		// and only the current-page link is written.
		for (int i = 0; i < pathArray.Count - 1 ; i++)
			{
			Node node = (Node)pathArray[i];
			string title = node.title;
			// The description goes only into the tooltip, after a newline, and not into the
			// visible link text.
			if (node.description != "")
				title += output.NewLine + node.description;

			output.AddAttribute(HtmlTextWriterAttribute.Class, this.linkCSSClass);
			output.AddAttribute(HtmlTextWriterAttribute.Title, "Go back to " + title);
			output.AddAttribute(HtmlTextWriterAttribute.Href, node.path);
			// Attributes added above are held until RenderBeginTag, so this text lands before the
			// opening anchor tag while the attributes still go on the anchor.
			output.Write(this.preItemSeparatorOutLink);
			output.RenderBeginTag(HtmlTextWriterTag.A);
			output.Write(this.preItemSeparatorInLink);

			if (node.icon != "")
				{
				output.AddAttribute(HtmlTextWriterAttribute.Border, "0");
				output.AddAttribute(HtmlTextWriterAttribute.Src, node.icon);
				output.RenderBeginTag(HtmlTextWriterTag.Img);
				output.RenderEndTag(); // Img tag
				output.Write("&nbsp;");
				}
			output.Write(node.title);
			output.Write(this.postItemSeparatorInLink);
			output.RenderEndTag(); // A tag
			output.Write(this.postItemSeparatorOutLink);
			}

		// Now the last one - the current page
		Node lastNode = (Node)pathArray[pathArray.Count - 1];
		string lastTitle = lastNode.title;
		if (lastNode.description != "")
			lastTitle += output.NewLine + lastNode.description;

		output.AddAttribute(HtmlTextWriterAttribute.Class, this.linkCSSClass);
		// The last entry is the current page, so its link points back to itself.
		output.AddAttribute(HtmlTextWriterAttribute.Title, "Refresh " + lastTitle);
		output.AddAttribute(HtmlTextWriterAttribute.Href, lastNode.path);
		output.Write(this.preItemSeparatorOutLink);
		output.RenderBeginTag(HtmlTextWriterTag.A);
		output.Write(this.preItemSeparatorInLink);

		if (lastNode.icon != "")
			{
			output.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			output.AddAttribute(HtmlTextWriterAttribute.Src, lastNode.icon);
			output.RenderBeginTag(HtmlTextWriterTag.Img);
			output.RenderEndTag(); // Img tag
			output.Write("&nbsp;");
			}
		output.Write(lastNode.title);
		output.Write(this.postItemSeparatorInLink);
		output.RenderEndTag(); // A tag
		output.Write(this.postItemSeparatorOutLink);

		output.RenderEndTag(); // Td
		output.RenderEndTag(); // Tr
		output.RenderEndTag(); // Table
		output.RenderEndTag(); // center tag
		}



	private void _PreProcessPathArray()
		{
		// The value -1 means no saved count was found, which leaves the trail untouched. With no
		// referrer, the lookup key is an empty string.
		int index = -1;
		if (Page.Session[_GetRefererPageSpecificSessionName()] != null)
			{
			index = (int)Page.Session[_GetRefererPageSpecificSessionName()];
			}

		if (Page.Session["PathTrackingControl.PathArray"] != null)
			{
			ArrayList pathArray = _GetPathArray();
			// Example: the referrer rendered with 3 entries and the trail now has 5, so
			// RemoveRange(3, 2) keeps the first 3 before the current page is processed.
			if (pathArray.Count > index && index != -1)
				{
				int count = pathArray.Count - index;
				pathArray.RemoveRange(index, count);
				}
			}
		}

	private void _ProcessPath()
		{
		ArrayList pathArray = null;
		if (Page.Session["PathTrackingControl.PathArray"] != null)
			{
			pathArray = _GetPathArray();
			}

		if (pathArray == null)
			{
			pathArray = new ArrayList();
			Page.Session["PathTrackingControl.PathArray"] = pathArray;
			}

		// These defaults stay when the page's first control is not literal markup or lacks the
		// matching tags.
		string title = "Unnamed page";
		string description = "";
		string icon = "";
		// Only the first control is searched, and only when it is a LiteralControl; tags in later
		// controls are never found.
		if (Page.Controls[0] is LiteralControl)
			{
			LiteralControl plainHtml = (LiteralControl)Page.Controls[0];
			// A failed match yields an empty group value, so description and icon stay empty,
			// while the title needs m.Success to replace its default. Because . excludes newlines,
			// each capture runs greedily to the last matching close on its line.
			Regex r = new Regex(@"<meta name=""description"" (C|c)ontent=""(?<desc>.*)"">");
			Match m = r.Match(plainHtml.Text);
			description = m.Groups["desc"].Value;
			r = new Regex(@"<title>(?<desc>.*)</title>");
			m = r.Match(plainHtml.Text);
			if (m.Success)
				title = m.Groups["desc"].Value;
			r = new Regex(@"<meta name=""icon"" (C|c)ontent=""(?<icon>.*)"">");
			m = r.Match(plainHtml.Text);
			icon = m.Groups["icon"].Value;
			}
		// RawUrl keeps the query string, so the link later returns to the exact URL first
		// recorded.
		Node newNode = new Node(title, Page.Request.RawUrl, description, icon);
		_ProcessNewPath(ref pathArray, ref newNode);
		}

	/// <summary>
	/// Returns null when the session holds no trail yet, which is why callers check the key first.
	/// </summary>
	private ArrayList _GetPathArray()
		{
		return (ArrayList)Page.Session["PathTrackingControl.PathArray"];
		}

	private string _GetPageSpecificSessionName()
		{
		return "PathTrackingControl.Page." + Page.Request.Path;
		}

	private string _GetRefererPageSpecificSessionName()
		{
		if (Page.Request.UrlReferrer == null)
			return "";
		return "PathTrackingControl.Page." + Page.Request.UrlReferrer.AbsolutePath;
		}

	private void _ProcessNewPath(ref ArrayList pathArray, ref Node node)
		{
		// Matching compares only the part before '?', so a new /b?x=2 matches a stored /b?x=1.
		for (int i = 0; i < pathArray.Count; i++)
			{
			Node currentNode = (Node)pathArray[i];

			string currentNodesPath = currentNode.path;
			string newNodesPath = node.path;
			// Strip away extra values in url (ASPXAUTH etc.) so the system can find back a queryless URL:
			int indexOfSign = currentNodesPath.IndexOf("?");
			if (indexOfSign != -1)
				{
				currentNodesPath = currentNodesPath.Remove(indexOfSign, currentNodesPath.Length - indexOfSign);
				}

			indexOfSign = newNodesPath.IndexOf("?");
			if (indexOfSign != -1)
				{
				newNodesPath = newNodesPath.Remove(indexOfSign, newNodesPath.Length - indexOfSign);
				}
			// Revisiting an entry drops every entry after it and keeps the stored node rather than
			// the new one. Example: trail /a, /b?x=1, /c plus new /b?x=2 leaves /a, /b?x=1.
			if (currentNodesPath == newNodesPath)
				{
				if (i < pathArray.Count - 1)
					{
					pathArray.RemoveRange(i + 1, pathArray.Count - (i + 1));
					}
				return;
				}
			}
		// A path not yet in the trail is appended as the newest entry.
		pathArray.Add(node);
		}



	/// <summary>
	/// These initial values match the DefaultValue attributes declared on the properties above.
	/// </summary>
	string linkCSSClass = "";
	string tableCSSClass = "";
	string tableRowCSSClass = "";
	string preItemSeparatorInLink = " > ";
	string preItemSeparatorOutLink = "";
	string postItemSeparatorInLink = "";
	string postItemSeparatorOutLink = "&nbsp;";
	}
