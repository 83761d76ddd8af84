<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EncuestaPESVUC" %>
<asp:Label ID="lblTitulo" runat="server" />
<asp:Panel ID="pnlHabilitado" runat="server"></asp:Panel>
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlSeccional" runat="server" OnSelectedIndexChanged="ddlSeccional_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblCodSeccional" runat="server" />
<asp:TextBox ID="txtCodServidor" runat="server" />
<asp:TextBox ID="txtNombreServidor" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" OnTextChanged="txtCodCiudad_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:TextBox ID="txtCodEdificio" runat="server" OnTextChanged="txtCodEdificio_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEdificio" runat="server" />
<asp:TextBox ID="txtEdificio" runat="server" />
<asp:DropDownList ID="ddlSexo" runat="server" />
<asp:DropDownList ID="ddlRangoEdad" runat="server" />
<asp:TextBox ID="txtTipoContrato" runat="server" />
<asp:DropDownList ID="ddlAreaTrabajo" runat="server" />
<asp:TextBox ID="txtCargo" runat="server" />
<asp:DropDownList ID="ddlCargoConductor" runat="server" />
<asp:DropDownList ID="ddlLicenciaConduccion" runat="server" OnSelectedIndexChanged="ddlLicenciaConduccion_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlLicencia1" runat="server"></asp:Panel>
<asp:TextBox ID="txtCategoriaLicencia" runat="server" />
<asp:Panel ID="pnlLicencia2" runat="server"></asp:Panel>
<asp:TextBox ID="txtVigenciaLicencia" runat="server" />
<asp:TextBox ID="txtExperienciaConduccion" runat="server" />
<asp:DropDownList ID="ddlTenidoAccidente" runat="server" OnSelectedIndexChanged="ddlTenidoAccidente_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlAccidente" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlCircunstanciaAccidente" runat="server" />
<asp:DropDownList ID="ddlLugarAccidente" runat="server" />
<asp:DropDownList ID="ddlIncidenteTransito" runat="server" />
<asp:DropDownList ID="ddlInfraccionesTransito" runat="server" />
<asp:DropDownList ID="ddlFrecuenciaDesplazar" runat="server" />
<asp:DropDownList ID="ddlQuienPlanifica" runat="server" />
<asp:DropDownList ID="ddlConduceVehiculo" runat="server" />
<asp:DropDownList ID="ddlKilometrosMes" runat="server" />
<asp:DropDownList ID="ddlConduceMasSeis" runat="server" />
<asp:DropDownList ID="ddlHorasDiaConduce" runat="server" />
<asp:DropDownList ID="ddlMediosDesplazamiento" runat="server" />
<asp:DropDownList ID="ddlKilometrosDiarios" runat="server" />
<asp:DropDownList ID="ddlTiempoDesplazamiento" runat="server" />
<asp:DropDownList ID="ddlInspeccionVehiculo" runat="server" />
<asp:CheckBoxList ID="ddlFactoresInspeccion" runat="server" />
<asp:DropDownList ID="ddlRealizaMantenimiento" runat="server" />
<asp:DropDownList ID="ddlConsideracionSeguridad" runat="server" />
<asp:DropDownList ID="ddlPausasActivas" runat="server" />
<asp:DropDownList ID="ddlMantenimientoDescanso" runat="server" />
<asp:DropDownList ID="ddlHorasDormir" runat="server" />
<asp:DropDownList ID="ddlTiempoDescansar" runat="server" />
<asp:DropDownList ID="ddlChequeosMedicos" runat="server" OnSelectedIndexChanged="ddlChequeosMedicos_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlChequeoMedico" runat="server"></asp:Panel>
<asp:TextBox ID="txtChequeoMedicoDescripcion" runat="server" />
<asp:DropDownList ID="ddlCapacitacionesSeguridad" runat="server" OnSelectedIndexChanged="ddlCapacitacionesSeguridad_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlCapacitacionesSeguridad" runat="server"></asp:Panel>
<asp:CheckBoxList ID="chkCapacitacionesSeguridadCual" runat="server" />
<asp:DropDownList ID="ddlHabladoCelular" runat="server" />
<asp:DropDownList ID="ddlManosLibres" runat="server" />
<asp:DropDownList ID="ddlVelocidadSuperior" runat="server" />
<asp:DropDownList ID="ddlEfectosAlcohol" runat="server" />
<asp:DropDownList ID="ddlCinturonSeguridad" runat="server" />
<asp:DropDownList ID="ddlSobrecupo" runat="server" />
<asp:CheckBoxList ID="chkFactoresRiesgo" runat="server" />
<asp:CheckBoxList ID="chkCausasRiesgo" runat="server" />
<asp:DropDownList ID="ddlPreocupaRama" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
