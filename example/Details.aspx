<%@ Page Language="C#" %>
<%@ Register TagPrefix="ptc" Namespace="PathTrackingControlLib" Assembly="PathTrackingControlLib" %>
<html>
<head>
<title>Details page</title>
<meta name="description" content="One item in full">
<meta name="icon" content="icon.png">
</head>
<body>
<ptc:PathTrackingControl runat="server" LinkCSSClass="trail-link" TableCSSClass="trail" TableRowCSSClass="trail-row" PreItemSeparatorInLink="" PreItemSeparatorOutLink=" / " />
<h1>Details page</h1>
<p><a href="Default.aspx">Home</a> | <a href="Products.aspx">Products</a></p>
</body>
</html>
