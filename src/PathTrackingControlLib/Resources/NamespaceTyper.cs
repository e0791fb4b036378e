/*
 * Empty class; the control's ToolboxBitmap attribute uses this type to locate its icon.
 */
namespace PathTrackingControlLib.Resources;

public class NamespaceTyper
	{

	}
