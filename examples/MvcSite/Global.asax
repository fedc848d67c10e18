<%@ Application Inherits="MvcSite.MvcApplication" Language="C#" %>
