<%@ Application Codebehind="Global.asax.cs" Inherits="CodeStash.MvcApplication" Language="C#" %>
