/*
 * Loads the control assembly from the example's bin folder and checks that its embedded toolbox
 * icon is found under the namespace-plus-name resource name and is a 16-by-16 bitmap.
 */
using System.Reflection;
using Xunit;

namespace PathTrackingControlLib.Tests;

public class ToolboxTests
	{
	[Fact]
	public void TheToolboxBitmapIsEmbeddedUnderTheNameItsAttributeAsksFor()
		{
		// ToolboxBitmap(typeof(PathTrackingControlLib.Resources.NamespaceTyper), "icon.bmp"): the type's namespace, then the name
		Assembly control = Assembly.LoadFrom(Path.Combine(ExampleSite.ExampleFolder, "bin", "PathTrackingControlLib.dll"));
		using Stream? icon = control.GetManifestResourceStream("PathTrackingControlLib.Resources.icon.bmp");
		Assert.NotNull(icon);
		// 26 bytes reach the end of the height field: bytes 0 and 1 hold the BM signature, 18 to
		// 21 the width and 22 to 25 the height.
		byte[] header = new byte[26];
		icon.ReadExactly(header);
		Assert.Equal((byte)'B', header[0]);
		Assert.Equal((byte)'M', header[1]);
		Assert.Equal(16, BitConverter.ToInt32(header, 18)); // width
		Assert.Equal(16, BitConverter.ToInt32(header, 22)); // height
		}
	}
