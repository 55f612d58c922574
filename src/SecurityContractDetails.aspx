<%@ Page Language="C#" Inherits="FrontEnd_SecurityContractDetails" %>
