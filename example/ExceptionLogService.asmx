<%@ WebService Language="C#" Class="Ajax.Logging.ExceptionLogService" %>
