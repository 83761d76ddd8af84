<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionControles.LinkButtonUC" %>
<asp:LinkButton ID="lkb" runat="server" OnClick="lkb_Click" />
