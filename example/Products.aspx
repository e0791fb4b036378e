<%@ Page Language="C#" %>
<%@ Register TagPrefix="ptc" Namespace="PathTrackingControlLib" Assembly="PathTrackingControlLib" %>
<html>
<head>
<title>Products page</title>
<meta name="description" content="Everything we sell">
<meta name="icon" content="icon.png">
</head>
<body>
<ptc:PathTrackingControl runat="server" LinkCSSClass="trail-link" TableCSSClass="trail" TableRowCSSClass="trail-row" PreItemSeparatorInLink="" PreItemSeparatorOutLink=" / " />
<h1>Products page</h1>
<p><a href="Default.aspx">Home</a> | <a href="Details.aspx?id=1">Details of item 1</a></p>
</body>
</html>
