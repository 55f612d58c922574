<%@ Page Language="C#" Inherits="FrontEnd_SecurityContractDetails" ContentType="text/plain" %>
