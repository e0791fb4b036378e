<%@ Page Language="C#" %>
<%@ Register TagPrefix="ptc" Namespace="PathTrackingControlLib" Assembly="PathTrackingControlLib" %>
<html>
<body>
<ptc:PathTrackingControl runat="server" LinkCSSClass="trail-link" />
<p>A page without a title: the trail names it "Unnamed page".</p>
</body>
</html>
