/*
 * Drives the shared example site through Visitor objects, so each session cookie and Referer carry
 * across requests, then parses the trail's links out of the returned HTML. The tests check that
 * visited pages join the trail with title, description and icon, that an untitled page gets a
 * default name, and that revisiting a page or coming from an earlier one cuts the trail back.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace PathTrackingControlLib.Tests;

public class TrailTests : IClassFixture<ExampleSite>
	{
	private const string Img = "<img border=\"0\" src=\"icon.png\" />&nbsp;";

	// The trail's links, each as "title | href | what the anchor holds", the title's line break as \n.
	private static string[] Trail(string html)
		{
		// Line endings are normalised so the title's break compares as \n; Singleline lets .*?
		// span lines, and the lazy match stops at the first closing anchor.
		return Regex.Matches(html.Replace("\r\n", "\n"), "<a class=\"trail-link\" title=\"([^\"]*)\" href=\"([^\"]*)\">(.*?)</a>", RegexOptions.Singleline)
			.Select(m => m.Groups[1].Value + " | " + m.Groups[2].Value + " | " + m.Groups[3].Value)
			.ToArray();
		}

	private static string[] Hrefs(string html)
		{
		// Index 1 is the href, the middle of the three fields Trail joins.
		return Trail(html).Select(link => link.Split(" | ")[1]).ToArray();
		}

	// A visitor who went to Default, then Details?id=1
	private static ExampleSite.Visitor TwoPagesVisited()
		{
		ExampleSite.Visitor visitor = new ExampleSite.Visitor();
		visitor.Visit("Default.aspx");
		visitor.Visit("Details.aspx?id=1");
		return visitor;
		}

	[Fact]
	public void EachPageVisitedJoinsTheTrailWithItsTitleDescriptionAndIcon()
		{
		string html = TwoPagesVisited().Visit("Products.aspx");
		Assert.Equal(new[]
			{
			"Go back to Home page\nWhere the visit starts | /Default.aspx | " + Img + "Home page",
			"Go back to Details page\nOne item in full | /Details.aspx?id=1 | " + Img + "Details page",
			"Refresh Products page\nEverything we sell | /Products.aspx | " + Img + "Products page",
			}, Trail(html));
		// The current page's link is followed by &nbsp; and the table closes right after it, so no
		// separator follows the last link.
		Assert.Matches(@"Products page</a>&nbsp;</td>\s*</tr>\s*</table>\s*</center></span>", html);
		}

	[Fact]
	public void APageWithoutATitleJoinsTheTrailAsAnUnnamedPage()
		{
		string html = new ExampleSite.Visitor().Visit("Untitled.aspx");
		// The anchor has no icon and holds " > Unnamed page"; its leading space plus the join's
		// gives the double space.
		Assert.Equal(new[] { "Refresh Unnamed page | /Untitled.aspx |  > Unnamed page" }, Trail(html));
		}

	[Fact]
	public void RevisitingAPageWithAnotherQueryCutsTheTrailBackToIt()
		{
		ExampleSite.Visitor visitor = TwoPagesVisited();
		visitor.Visit("Products.aspx");
		string html = visitor.Visit("Details.aspx?id=2");
		// The second Details visit cuts the trail back to Details' place; the href kept is still
		// id=1, but its link now reads Refresh.
		Assert.Equal(new[] { "/Default.aspx", "/Details.aspx?id=1" }, Hrefs(html));
		Assert.StartsWith("Refresh Details page", Trail(html)[1]);
		}

	[Fact]
	public void ComingFromAnEarlierPageCutsTheTrailToItsLengthThere()
		{
		ExampleSite.Visitor visitor = TwoPagesVisited();
		visitor.Visit("Products.aspx");
		// Traced: the trail is Default, Details, Products; the Referer Default is where the trail
		// was one page long, so it is cut to Default and Products follows.
		string html = visitor.Visit("Products.aspx", "Default.aspx");
		Assert.Equal(new[] { "/Default.aspx", "/Products.aspx" }, Hrefs(html));
		}

	[Fact]
	public void AppearancePropertiesSetInTheMarkupShapeTheOutput()
		{
		string html = new ExampleSite.Visitor().Visit("Default.aspx");
		Assert.Contains("<table class=\"trail\">", html);
		Assert.Contains("<tr class=\"trail-row\">", html);
		Assert.Contains("<td> / <a class=\"trail-link\"", html);
		// Default's markup sets " / " as the separator, so the " > " seen on Untitled must not
		// appear.
		Assert.DoesNotContain(" > ", html);
		}
	}
