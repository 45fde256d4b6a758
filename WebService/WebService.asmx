<%@ WebService Language="C#" Class="WebService.WebService" %>
