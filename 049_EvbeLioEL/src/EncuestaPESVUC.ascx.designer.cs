using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public partial class EncuestaPESVUC
    {
        protected Label lblTitulo;
        protected Panel pnlHabilitado;
        protected TextBox txtFecha;
        protected DropDownList ddlSeccional;
        protected Label lblCodSeccional;
        protected TextBox txtCodServidor;
        protected TextBox txtNombreServidor;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCiudad;
        protected TextBox txtCodEdificio;
        protected Button btnCodEdificio;
        protected TextBox txtEdificio;
        protected DropDownList ddlSexo;
        protected DropDownList ddlRangoEdad;
        protected TextBox txtTipoContrato;
        protected DropDownList ddlAreaTrabajo;
        protected TextBox txtCargo;
        protected DropDownList ddlCargoConductor;
        protected DropDownList ddlLicenciaConduccion;
        protected Panel pnlLicencia1;
        protected TextBox txtCategoriaLicencia;
        protected Panel pnlLicencia2;
        protected TextBox txtVigenciaLicencia;
        protected TextBox txtExperienciaConduccion;
        protected DropDownList ddlTenidoAccidente;
        protected Panel pnlAccidente;
        protected DropDownList ddlCircunstanciaAccidente;
        protected DropDownList ddlLugarAccidente;
        protected DropDownList ddlIncidenteTransito;
        protected DropDownList ddlInfraccionesTransito;
        protected DropDownList ddlFrecuenciaDesplazar;
        protected DropDownList ddlQuienPlanifica;
        protected DropDownList ddlConduceVehiculo;
        protected DropDownList ddlKilometrosMes;
        protected DropDownList ddlConduceMasSeis;
        protected DropDownList ddlHorasDiaConduce;
        protected DropDownList ddlMediosDesplazamiento;
        protected DropDownList ddlKilometrosDiarios;
        protected DropDownList ddlTiempoDesplazamiento;
        protected DropDownList ddlInspeccionVehiculo;
        protected CheckBoxList ddlFactoresInspeccion;
        protected DropDownList ddlRealizaMantenimiento;
        protected DropDownList ddlConsideracionSeguridad;
        protected DropDownList ddlPausasActivas;
        protected DropDownList ddlMantenimientoDescanso;
        protected DropDownList ddlHorasDormir;
        protected DropDownList ddlTiempoDescansar;
        protected DropDownList ddlChequeosMedicos;
        protected Panel pnlChequeoMedico;
        protected TextBox txtChequeoMedicoDescripcion;
        protected DropDownList ddlCapacitacionesSeguridad;
        protected Panel pnlCapacitacionesSeguridad;
        protected CheckBoxList chkCapacitacionesSeguridadCual;
        protected DropDownList ddlHabladoCelular;
        protected DropDownList ddlManosLibres;
        protected DropDownList ddlVelocidadSuperior;
        protected DropDownList ddlEfectosAlcohol;
        protected DropDownList ddlCinturonSeguridad;
        protected DropDownList ddlSobrecupo;
        protected CheckBoxList chkFactoresRiesgo;
        protected CheckBoxList chkCausasRiesgo;
        protected DropDownList ddlPreocupaRama;
        protected Button btnAceptar;
        protected Label lblMensajes;
    }
}
