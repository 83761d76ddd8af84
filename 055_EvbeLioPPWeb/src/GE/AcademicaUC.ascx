<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.AcademicaUC" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodTipoEstudio" runat="server" />
<asp:DropDownList ID="ddlCodModalidadAcademica" runat="server" />
<asp:DropDownList ID="ddlCodAreaConocimiento" runat="server" />
<asp:DropDownList ID="ddlCodNivelEducacion" runat="server" />
<asp:TextBox ID="txtPrograma" runat="server" />
<asp:TextBox ID="txtInstitucion" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtIntensidad" runat="server" />
<asp:DropDownList ID="ddlCodMedidaTiempo" runat="server" />
<asp:TextBox ID="txtPeriodoAprobado" runat="server" />
<asp:TextBox ID="txtTarjetaProfesional" runat="server" />
<asp:Label ID="lblActaGrado" runat="server" />
<asp:TextBox ID="txtActaGrado" runat="server" />
<asp:Label ID="lblFechaGrado" runat="server" />
<asp:TextBox ID="txtFechaGrado" runat="server" />
<asp:Label ID="lblFolio" runat="server" />
<asp:TextBox ID="txtFolio" runat="server" />
<asp:Label ID="lblLibro" runat="server" />
<asp:TextBox ID="txtLibro" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:CheckBox ID="chkAcreditado" runat="server" OnCheckedChanged="chkAcreditado_CheckedChanged" AutoPostBack="true" />
<asp:CheckBox ID="chkNivelEducacion" runat="server" />
<asp:TextBox ID="txtCodInstitucion" runat="server" />
<asp:Button ID="btnCodInstitucion" runat="server" />
<asp:TextBox ID="Textbox1" runat="server" />
<asp:Label ID="lblVerificaEstado" runat="server" />
<asp:DropDownList ID="ddlVerificaEstado" runat="server" OnSelectedIndexChanged="ddlVerificaEstado_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblVerificaFecha" runat="server" />
<asp:TextBox ID="txtVerificaFecha" runat="server" />
<asp:Label ID="lblVerificaMedio" runat="server" />
<asp:TextBox ID="txtVerificaMedio" runat="server" />
<asp:Label ID="lblVerificaObs" runat="server" />
<asp:TextBox ID="txtVerificaObs" runat="server" />
<asp:Label ID="lblTituloVerificacion" runat="server" />
<asp:Label ID="lblVerificaHistorial" runat="server" />
<asp:Panel ID="pnlMensajeEncabezado" runat="server" />
<asp:HiddenField ID="hdEsPortabilidad" runat="server" />
<asp:Panel ID="pnlMensajePie" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdConsecutivo" runat="server" />
<asp:DataGrid ID="dgAcademicaVerifica" runat="server" AutoGenerateColumns="true" AllowPaging="true">
    <Columns>
        <asp:TemplateColumn>
            <ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" /></ItemTemplate>
        </asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
