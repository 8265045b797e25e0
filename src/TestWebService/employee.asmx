<%@ WebService Language="C#" CodeBehind="employee.asmx.cs" Class="TestWebService.employee" %>
