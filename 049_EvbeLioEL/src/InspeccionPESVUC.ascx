<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.InspeccionPESVUC" %>
<asp:TextBox ID="txtFecha" runat="server" />
<asp:TextBox ID="txtPlaca" runat="server" OnTextChanged="txtPlaca_TextChanged" AutoPostBack="true" />
<asp:Label ID="lblIdPlaca" runat="server" />
<asp:TextBox ID="txtMarca" runat="server" />
<asp:TextBox ID="txtModelo" runat="server" />
<asp:TextBox ID="txtIdentificacionConductor" runat="server" OnTextChanged="txtIdentificacionConductor_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtConductor" runat="server" />
<asp:Panel ID="pnlCompleto" runat="server"></asp:Panel>
<asp:TextBox ID="txtLicencia" runat="server" />
<asp:TextBox ID="txtCategoria" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtKilometraje" runat="server" />
<asp:DropDownList ID="ddlAplicaSeguroTerceros" runat="server" OnSelectedIndexChanged="ddlAplicaSeguroTerceros_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlSeguroTerceros" runat="server"></asp:Panel>
<asp:TextBox ID="txtVencimientoSeguroTerceros" runat="server" />
<asp:TextBox ID="txtVencimientoSOAT" runat="server" />
<asp:DropDownList ID="ddlAplicaTecnicomecanica" runat="server" OnSelectedIndexChanged="ddlAplicaTecnicomecanica_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlTecnicomecanica" runat="server"></asp:Panel>
<asp:TextBox ID="txtVencimientoTecnicomecanica" runat="server" />
<asp:TextBox ID="txtTarjetaOperacion" runat="server" />
<asp:DropDownList ID="ddlEncendidoMotor" runat="server" />
<asp:DropDownList ID="ddlLlantasRines" runat="server" />
<asp:DropDownList ID="ddlLucesParqueo" runat="server" />
<asp:DropDownList ID="ddlLucesDireccionales" runat="server" />
<asp:DropDownList ID="ddlLucesDelanteras" runat="server" />
<asp:DropDownList ID="ddlLucesTraseras" runat="server" />
<asp:Panel ID="pnlMoto1" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlLimpiabrisas" runat="server" />
<asp:DropDownList ID="ddlPitoPrincipal" runat="server" />
<asp:DropDownList ID="ddlCojineria" runat="server" />
<asp:DropDownList ID="ddlEspejoRetrovisor" runat="server" />
<asp:DropDownList ID="ddlTableroInstrumentos" runat="server" />
<asp:DropDownList ID="ddlPlacas" runat="server" />
<asp:Panel ID="pnlMoto2" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlSenalCarretera" runat="server" />
<asp:DropDownList ID="ddlBloquesTacos" runat="server" />
<asp:DropDownList ID="ddlChalecosReflectivos" runat="server" />
<asp:Panel ID="pnlMoto3" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlExtintor" runat="server" />
<asp:TextBox ID="txtExtintorCapacidad" runat="server" />
<asp:TextBox ID="txtExtintorVencimiento" runat="server" />
<asp:DropDownList ID="ddlBotiquin" runat="server" />
<asp:Panel ID="pnlMoto4" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlLinterna" runat="server" />
<asp:Panel ID="pnlMoto5" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlGato" runat="server" />
<asp:DropDownList ID="ddlPalanca" runat="server" />
<asp:DropDownList ID="ddlCruceta" runat="server" />
<asp:DropDownList ID="ddlJuegoLlaves" runat="server" />
<asp:Panel ID="pnlMoto6" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlLlantaRepuesto" runat="server" />
<asp:DropDownList ID="ddlAlicates" runat="server" />
<asp:DropDownList ID="ddlFrenoPrincipal" runat="server" />
<asp:DropDownList ID="ddlFrenoLiquido" runat="server" />
<asp:DropDownList ID="ddlAceiteMotor" runat="server" />
<asp:DropDownList ID="ddlNivelRefrigerante" runat="server" />
<asp:DropDownList ID="ddlMangueras" runat="server" />
<asp:DropDownList ID="ddlVentiladorCorreas" runat="server" />
<asp:DropDownList ID="ddlCablesElectricos" runat="server" />
<asp:DropDownList ID="ddlLubricacion" runat="server" />
<asp:DropDownList ID="ddlBateria" runat="server" />
<asp:DropDownList ID="ddlFugas" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
