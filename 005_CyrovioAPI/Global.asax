<%@ Application Codebehind="Global.asax.cs" Inherits="Cyrovio.Procument.API.WebApiApplication" Language="C#" %>
