<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ImportarNovedadesUC" %>
<asp:Button ID="btnCargar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<input type="file" id="inFile" runat="server" />
<asp:DropDownList ID="ddlTipoNovedad" runat="server" />
<asp:DropDownList ID="ddlSeparador" runat="server" />
<asp:TextBox ID="txtSeparador" runat="server" />
<asp:ListBox ID="lstFiles" runat="server" />
<asp:Button ID="btnLeer" runat="server" />
<asp:Button ID="btnDescargar" runat="server" />
<asp:TextBox ID="txtRetorno" runat="server" />
<asp:LinkButton ID="lkbRetorno" runat="server" />
<asp:TextBox ID="txtErroneos" runat="server" />
<asp:TextBox ID="txtAceptados" runat="server" />
<asp:TextBox ID="txtProcesados" runat="server" />
<asp:Panel ID="pnlResultados" runat="server" />
<asp:Panel ID="pnlProgreso" runat="server" />
<asp:TextBox ID="txtserver" runat="server" />
<asp:HiddenField ID="hdCodProceso" runat="server" />
<asp:HiddenField ID="hdMostrarSpinner" runat="server" />
<asp:HiddenField ID="hdRutaArchivo" runat="server" />
<%-- the code asks ScriptManager.GetCurrent(Page) and runs a Timer: the host page has no ScriptManager, so the control brings it --%>
<asp:ScriptManager ID="smImportarNovedades" runat="server" />
<asp:Timer ID="tmrProceso" runat="server" Enabled="false" OnTick="tmrProceso_Tick" />
