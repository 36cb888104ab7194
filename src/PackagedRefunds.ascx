<%@ Control Language="C#" Inherits="Welririx.Billing.PackagedRefunds" %>
