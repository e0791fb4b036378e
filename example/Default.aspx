<%@ Page Language="C#" %>
<%@ Register TagPrefix="ptc" Namespace="PathTrackingControlLib" Assembly="PathTrackingControlLib" %>
<html>
<head>
<title>Home page</title>
<meta name="description" content="Where the visit starts">
<meta name="icon" content="icon.png">
</head>
<body>
<ptc:PathTrackingControl runat="server" LinkCSSClass="trail-link" TableCSSClass="trail" TableRowCSSClass="trail-row" PreItemSeparatorInLink="" PreItemSeparatorOutLink=" / " />
<h1>Home page</h1>
<p><a href="Products.aspx">Products</a> | <a href="Details.aspx?id=1">Details of item 1</a></p>
</body>
</html>
