/*
 * Reads and writes rows of Vinculacion_TPP and answers many single-value lookups on it and on
 * related tables. The constructor prepares reusable insert, update, delete and select commands on
 * one connection taken from Motor. Insertar, Actualizar and Borrar fill those commands by
 * parameter name, call the Motor.Seguridad checks, and reload the row into a separate audit
 * dataset so JSON snapshots can go to Motor.Auditoria. Most other methods build a short-lived
 * command, read one scalar and turn it into a bool, number, string or date. A few query through
 * the PPContexto or BDContextoVinculacion contexts, and the mail methods queue messages through
 * CorreoBD.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using System.Net.Mail;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using System.Linq;
using EvbeLio.PP.BD.Contexto;
using System.Collections.Generic;
using Newtonsoft.Json;
using EvbeLio.PE.BD;
using System.Web;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Docente_MPP = FendaNo.Modelo.PP.TO.Docente_MPP_TO;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Nombre: VinculacionBD
    /// Descripción: Clase que encapsula los Métodos de Acceso a la Tabla Vinculacion_TPP
    /// </summary>
    public class VinculacionBD : BaseBD
    {
        /// <summary>
        /// Filled by the permission-checked Seleccionar(decimal) and exposed to callers through
        /// DataSource, so a caller reading DataSource sees the row most recently loaded by that
        /// overload.
        /// </summary>
        private VinculacionDs dsVinculacion;
        /// <summary>
        /// Filled only by Seleccionar(decimal, bool) and serialized for audit trails, which keeps
        /// the audit reloads done inside Insertar, Actualizar and Borrar from overwriting what
        /// DataSource shows.
        /// </summary>
        private VinculacionDs dsVinculacionAuditoria;

        /// <summary>
        /// The insert, update, delete and select commands are built once in the constructor with
        /// named parameters. Each public call overwrites their parameter values through
        /// Motor.ValorParam before running them, so the parameter names used here and in the
        /// constructor must stay identical.
        /// </summary>
        private System.Data.IDbCommand dcIns;
        private System.Data.IDbCommand dcUpd;
        private System.Data.IDbCommand dcDel;
        private System.Data.IDbCommand dcSel;
        private System.Data.IDbCommand dcSelFiltro;
        /// <summary>
        /// Replaced by a newly created command on every validarRetiroFechaIniFrecuencia call and
        /// disposed at the end of that call.
        /// </summary>
        private System.Data.IDbCommand dcSelVal;

        /// <summary>
        /// Shared connection for the prepared commands and for most helper queries; several lookup
        /// methods instead open their own connection and dispose it when done.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel, so both Seleccionar overloads run the same SELECT and differ only in
        /// the dataset they load into.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;

        /// <summary>
        /// Values stored in the Origen column. ObtenerOrigen maps a NULL Origen to 1,
        /// ValidarVinculacionHistorica binds OrigenVinculacionHistorica, and Historico and
        /// CargarFiltro compare against the literal 6, which equals OrigenVinculacionHistorica.
        /// </summary>
        public const decimal OrigenVinculacion = 1;
        public const decimal OrigenSeleccionPersonal = 2;
        public const decimal OrigenVinculacionHistorica = 6;
        public const decimal OrigenVinculacionHistoricaPortab = 8;
        public const decimal OrigenImportacionNombramientoProrrogas = 15;
        public const int OpcionCategoriaVinculacion = 1;


        private BDContextoVinculacion _BDContexto { get; set; }

        /// <summary>
        /// Created lazily on first access from this instance's Motor and then kept for the life of
        /// the object; Filtro is the member in this class that reads it.
        /// </summary>
        private BDContextoVinculacion BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoVinculacion(this.Motor);

                return _BDContexto;
            }
        }

        /// <summary>
        /// Nombre: VinculacionBD
        /// Descripción: Constructor de la Clase
        /// </summary>
        /// <param name="MotorBD">Parámetro de tipo Motor con el Motor de BD a utilizar</param>
        public VinculacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            // Two separate datasets are needed so the audit reloads never replace the table a
            // caller is reading through DataSource.
            dsVinculacion = new VinculacionDs();
            dsVinculacionAuditoria = new VinculacionDs();

            // One connection is created here, and all four prepared commands and the adapter below
            // are bound to it.
            this.cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // The adapter is built around dcSel, so any change to dcSel's text or parameters also
            // changes what both Seleccionar overloads load.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Each Motor.CrearParam call registers a parameter on dcIns and returns its
            // placeholder text, so the column list and the placeholder list must stay in the same
            // order. Date columns are declared as DbType.Date. Insertar binds values by these
            // exact names, including CodActoAdmTipoRevoc, FechactoAdminRevo and
            // ActoAdminNumeroRevo.
            dcIns.CommandText = "Insert into Vinculacion_TPP(CodEmpleado,NumVinculacion,FechaIngresoNomina,FechaIngresoEmpresa,CodVinculacionCategoria,CodVinculacionEstado,CodVacacionesMetodo,CodCalendario,NombramientoCodActoAdmin,NombramientoFecha,NombramientoNumero,PosesionCodActoAdministrativo,PosesionFecha,PosesionNumero,Continuidad,ContinuidadEmpresa,ContinuidadFecha,RetiroFecha,RetiroFechaLiq,RetiroCodActoAdministrativo,RetiroFechaActoAdministrativo,RetiroNumeroActoAdministrativo,CodCausaRetiro,FechaCreacion,Usuario,Origen,DetOrigen,DetOrigen2,RetiroConfirmado,CodContinuidadMotivo,CodEmpresaContinuidad, CodEmpresaTraslado, RetiroDesligar, FechaPreescripcion, ProcesoIncremento, FechaEjecutoria, FechaFallecimiento, CodActoAdmTipoRevoc, FechactoAdminRevo, ActoAdminNumeroRevo) values(" +
                        Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                        Motor.CrearParam(dcIns, "NumVinculacion") + "," +
                        Motor.CrearParam(dcIns, "FechaIngresoNomina", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "FechaIngresoEmpresa", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "CodVinculacionCategoria") + "," +
                        Motor.CrearParam(dcIns, "CodVinculacionEstado") + "," +
                        Motor.CrearParam(dcIns, "CodVacacionesMetodo") + "," +
                        Motor.CrearParam(dcIns, "CodCalendario") + "," +
                        Motor.CrearParam(dcIns, "NombramientoCodActoAdmin") + "," +
                        Motor.CrearParam(dcIns, "NombramientoFecha", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "NombramientoNumero") + "," +
                        Motor.CrearParam(dcIns, "PosesionCodActoAdministrativo") + "," +
                        Motor.CrearParam(dcIns, "PosesionFecha", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "PosesionNumero") + "," +
                        Motor.CrearParam(dcIns, "Continuidad") + "," +
                        Motor.CrearParam(dcIns, "ContinuidadEmpresa") + "," +
                        Motor.CrearParam(dcIns, "ContinuidadFecha", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "RetiroFecha", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "RetiroFechaLiq", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "RetiroCodActoAdministrativo") + "," +
                        Motor.CrearParam(dcIns, "RetiroFechaActoAdministrativo", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "RetiroNumeroActoAdministrativo") + "," +
                        Motor.CrearParam(dcIns, "CodCausaRetiro") + "," +
                        Motor.CrearParam(dcIns, "FechaCreacion", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "Usuario") + "," +
                        Motor.CrearParam(dcIns, "Origen") + "," +
                        Motor.CrearParam(dcIns, "DetOrigen") + "," +
                        Motor.CrearParam(dcIns, "DetOrigen2") + "," +
                        Motor.CrearParam(dcIns, "RetiroConfirmado") + "," +
                        Motor.CrearParam(dcIns, "CodContinuidadMotivo") + "," +
                        Motor.CrearParam(dcIns, "CodEmpresaContinuidad") + "," +
                        Motor.CrearParam(dcIns, "CodEmpresaTraslado") + "," +
                        Motor.CrearParam(dcIns, "RetiroDesligar") + "," +
                        Motor.CrearParam(dcIns, "FechaPreescripcion", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "ProcesoIncremento") + "," +
                        Motor.CrearParam(dcIns, "FechaEjecutoria", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "FechaFallecimiento", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "CodActoAdmTipoRevoc") + "," +
                        Motor.CrearParam(dcIns, "FechactoAdminRevo", DbType.Date) + "," +
                        Motor.CrearParam(dcIns, "ActoAdminNumeroRevo") + ")";

            // FechaModificacion is stamped by the database through Motor.Sql.Now() rather than
            // passed in. The tail FechaMonitoreo=FechaMonitoreo leaves that column unchanged by
            // default, and Actualizar swaps this fragment for a timestamp when it detects a
            // monitored change. Only NumVinculacion is in the WHERE clause, so it selects the row
            // and all other fields are overwritten.
            dcUpd.CommandText = "Update Vinculacion_TPP set CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado")
    + ",FechaIngresoNomina=" + Motor.CrearParam(dcUpd, "FechaIngresoNomina", DbType.Date)
    + ",FechaIngresoEmpresa=" + Motor.CrearParam(dcUpd, "FechaIngresoEmpresa", DbType.Date)
    + ",CodVinculacionCategoria=" + Motor.CrearParam(dcUpd, "CodVinculacionCategoria")
    + ",CodVinculacionEstado=" + Motor.CrearParam(dcUpd, "CodVinculacionEstado")
    + ",CodVacacionesMetodo=" + Motor.CrearParam(dcUpd, "CodVacacionesMetodo")
    + ",CodCalendario=" + Motor.CrearParam(dcUpd, "CodCalendario")
    + ",NombramientoCodActoAdmin=" + Motor.CrearParam(dcUpd, "NombramientoCodActoAdmin")
    + ",NombramientoFecha=" + Motor.CrearParam(dcUpd, "NombramientoFecha", DbType.Date)
    + ",NombramientoNumero=" + Motor.CrearParam(dcUpd, "NombramientoNumero")
    + ",PosesionCodActoAdministrativo=" + Motor.CrearParam(dcUpd, "PosesionCodActoAdministrativo")
    + ",PosesionFecha=" + Motor.CrearParam(dcUpd, "PosesionFecha", DbType.Date)
    + ",PosesionNumero=" + Motor.CrearParam(dcUpd, "PosesionNumero")
    + ",Continuidad=" + Motor.CrearParam(dcUpd, "Continuidad")
    + ",ContinuidadEmpresa=" + Motor.CrearParam(dcUpd, "ContinuidadEmpresa")
    + ",ContinuidadFecha=" + Motor.CrearParam(dcUpd, "ContinuidadFecha", DbType.Date)
    + ",RetiroFecha=" + Motor.CrearParam(dcUpd, "RetiroFecha", DbType.Date)
    + ",RetiroFechaLiq=" + Motor.CrearParam(dcUpd, "RetiroFechaLiq", DbType.Date)
    + ",RetiroCodActoAdministrativo=" + Motor.CrearParam(dcUpd, "RetiroCodActoAdministrativo")
    + ",RetiroFechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "RetiroFechaActoAdministrativo", DbType.Date)
    + ",RetiroNumeroActoAdministrativo=" + Motor.CrearParam(dcUpd, "RetiroNumeroActoAdministrativo")
    + ",CodCausaRetiro=" + Motor.CrearParam(dcUpd, "CodCausaRetiro")
    + ",RetiroConfirmado=" + Motor.CrearParam(dcUpd, "RetiroConfirmado")
    + ",CodContinuidadMotivo=" + Motor.CrearParam(dcUpd, "CodContinuidadMotivo")
    + ",CodEmpresaContinuidad=" + Motor.CrearParam(dcUpd, "CodEmpresaContinuidad")
    + ",CodEmpresaTraslado=" + Motor.CrearParam(dcUpd, "CodEmpresaTraslado")
    + ",RetiroDesligar=" + Motor.CrearParam(dcUpd, "RetiroDesligar")
    + ",Usuario=" + Motor.CrearParam(dcUpd, "Usuario")
    + ",FechaModificacion=" + Motor.Sql.Now() + ""
     + ",FechaPreescripcion=" + Motor.CrearParam(dcUpd, "FechaPreescripcion")
    + ",ProcesoIncremento=" + Motor.CrearParam(dcUpd, "ProcesoIncremento")
    + ",FechaEjecutoria=" + Motor.CrearParam(dcUpd, "FechaEjecutoria")
    + ",FechaFallecimiento=" + Motor.CrearParam(dcUpd, "FechaFallecimiento")
    + ",CodActoAdmTipoRevoc=" + Motor.CrearParam(dcUpd, "CodActoAdmTipoRevoc")
    + ",FechactoAdminRevo=" + Motor.CrearParam(dcUpd, "FechactoAdminRevo")
    + ",ActoAdminNumeroRevo=" + Motor.CrearParam(dcUpd, "ActoAdminNumeroRevo")
    + ",FechaMonitoreo=FechaMonitoreo where  NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion");
            


            // Deletes by NumVinculacion alone; related detail tables are not touched by this
            // statement.
            dcDel.CommandText = "Delete from Vinculacion_TPP  where  NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion");
            
            // This column list is what the audit snapshots contain. DetOrigen, DetOrigen2,
            // FechaModificacion and FechaMonitoreo are not selected, so they never appear in the
            // serialized before and after data.
            dcSel.CommandText = "Select CodEmpleado,NumVinculacion,FechaIngresoNomina,FechaIngresoEmpresa,CodVinculacionCategoria,CodVinculacionEstado,CodVacacionesMetodo,CodCalendario,NombramientoCodActoAdmin,NombramientoFecha,NombramientoNumero,PosesionCodActoAdministrativo,PosesionFecha,PosesionNumero,Continuidad,ContinuidadEmpresa,ContinuidadFecha,RetiroFecha,RetiroFechaLiq,RetiroCodActoAdministrativo,RetiroFechaActoAdministrativo,RetiroNumeroActoAdministrativo,CodCausaRetiro,FechaCreacion,Usuario,RetiroConfirmado,Origen,CodContinuidadMotivo,CodEmpresaContinuidad,CodEmpresaTraslado,RetiroDesligar, FechaPreescripcion, ProcesoIncremento, FechaEjecutoria, FechaFallecimiento, CodActoAdmTipoRevoc, FechactoAdminRevo, ActoAdminNumeroRevo from Vinculacion_TPP  where  NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion");
         


        }

        /// <summary>
        /// When disposing is true it releases the shared connection, the main dataset and the four
        /// prepared commands. The fields are set to null in either case before the base class runs
        /// its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsVinculacion.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            this.cnBD = null;
            this.dsVinculacion = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
       
        /// <summary>
        /// Nombre: Insertar
        /// Descripción: Método que ejecuta un Insert en el Motor
        /// </summary>
        /// <param name="CodEmpleado">Parámetro de tipo Decimal con el CodEmpleado a Insertar</param>
        /// <param name="NumVinculacion">Parámetro de tipo Decimal con el NumVinculacion a Insertar</param>
        /// <param name="FechaIngresoNomina">Parámetro de tipo DateTime con el FechaIngresoNomina a Insertar</param>
        /// <param name="FechaIngresoEmpresa">Parámetro de tipo DateTime con el FechaIngresoEmpresa a Insertar</param>
        /// <param name="CodVinculacionCategoria">Parámetro de tipo Decimal con el CodVinculacionCategoria a Insertar</param>
        /// <param name="CodVinculacionEstado">Parámetro de tipo Decimal con el CodVinculacionEstado a Insertar</param>
        /// <param name="CodVacacionesMetodo">Parámetro de tipo Decimal con el CodVacacionesMetodo a Insertar</param>
        /// <param name="CodCalendario">Parámetro de tipo Decimal con el CodCalendario a Insertar</param>
        /// <param name="NombramientoCodActoAdmin">Parámetro de tipo Object con el NombramientoCodActoAdmin a Insertar</param>
        /// <param name="NombramientoFecha">Parámetro de tipo Object con el NombramientoFecha a Insertar</param>
        /// <param name="NombramientoNumero">Parámetro de tipo Object con el NombramientoNumero a Insertar</param>
        /// <param name="PosesionCodActoAdministrativo">Parámetro de tipo Object con el PosesionCodActoAdministrativo a Insertar</param>
        /// <param name="PosesionFecha">Parámetro de tipo Object con el PosesionFecha a Insertar</param>
        /// <param name="PosesionNumero">Parámetro de tipo Object con el PosesionNumero a Insertar</param>
        /// <param name="Continuidad">Parámetro de tipo String con el Continuidad a Insertar</param>
        /// <param name="ContinuidadEmpresa">Parámetro de tipo Object con el ContinuidadEmpresa a Insertar</param>
        /// <param name="ContinuidadFecha">Parámetro de tipo Object con el ContinuidadFecha a Insertar</param>
        /// <param name="RetiroFecha">Parámetro de tipo Object con el RetiroFecha a Insertar</param>
        /// <param name="RetiroFechaLiq">Parámetro de tipo Object con el RetiroFechaLiq a Insertar</param>
        /// <param name="RetiroCodActoAdministrativo">Parámetro de tipo Object con el RetiroCodActoAdministrativo a Insertar</param>
        /// <param name="RetiroFechaActoAdministrativo">Parámetro de tipo Object con el RetiroFechaActoAdministrativo a Insertar</param>
        /// <param name="RetiroNumeroActoAdministrativo">Parámetro de tipo Object con el RetiroNumeroActoAdministrativo a Insertar</param>
        /// <param name="CodCausaRetiro">Parámetro de tipo Object con el CodCausaRetiro a Insertar</param>
        /// <param name="FechaCreacion">Parámetro de tipo DateTime con el FechaCreacion a Insertar</param>
        /// <param name="Usuario">Parámetro de tipo String con el Usuario a Insertar</param>
        /// <param name="Origen">Parámetro de tipo Decimal con el Origen a Insertar</param>
        /// <param name="DetOrigen">Parámetro de tipo Object con el DetOrigen a Insertar</param>
        /// <param name="DetOrigen2">Parámetro de tipo Object con el DetOrigen2 a Insertar</param>
        /// <param name="RetiroConfirmado">Parámetro de tipo Object con el RetiroConfirmado a Insertar</param>
        /// <param name="CodContinuidadMotivo">Parámetro de tipo Object con el CodContinuidadMotivo a Insertar</param>
        /// <param name="CodEmpresaContinuidad">Parámetro de tipo Object con el CodEmpresaContinuidad a Insertar</param>
        /// <param name="CodEmpresaTraslado">Parámetro de tipo Object con el CodEmpresaTraslado a Insertar</param>
        /// <param name="RetiroDesligar">Parámetro de tipo Object con el RetiroDesligar a Insertar</param>
        public void Insertar(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIngresoNomina, DateTime FechaIngresoEmpresa, decimal CodVinculacionCategoria, decimal CodVinculacionEstado, decimal CodVacacionesMetodo, decimal CodCalendario, Object NombramientoCodActoAdmin, Object NombramientoFecha, Object NombramientoNumero, Object PosesionCodActoAdministrativo, Object PosesionFecha, Object PosesionNumero, String Continuidad, Object ContinuidadEmpresa, Object ContinuidadFecha, Object RetiroFecha, Object RetiroFechaLiq, Object RetiroCodActoAdministrativo, Object RetiroFechaActoAdministrativo, Object RetiroNumeroActoAdministrativo, Object CodCausaRetiro, DateTime FechaCreacion, String Usuario, decimal Origen, Object DetOrigen, Object DetOrigen2, Object RetiroConfirmado, Object CodContinuidadMotivo, Object CodEmpresaContinuidad, Object CodEmpresaTraslado, String RetiroDesligar, Object FechaPreescripcion, Object FechaEjecutoria, Object ProcesoIncremento, Object FechaFallecimiento, Object CodActoAdminRevoc, Object FechaActoAdminRevoc, Object ActoAdminNumeroRevoc)
        {            
            // Both permission checks are called before any parameter is filled or SQL runs. The
            // second check is scoped to the employee being written.
            Motor.Seguridad.Permiso("Vinculacion", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

            // Values are bound by name, so the order of this method's arguments does not need to
            // match the SQL. For example, FechaEjecutoria comes before ProcesoIncremento in the
            // signature but after it in the INSERT, and CodActoAdminRevoc feeds the parameter
            // named CodActoAdmTipoRevoc.
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "FechaIngresoNomina", FechaIngresoNomina);
            Motor.ValorParam(dcIns, "FechaIngresoEmpresa", FechaIngresoEmpresa);
            Motor.ValorParam(dcIns, "CodVinculacionCategoria", CodVinculacionCategoria);
            Motor.ValorParam(dcIns, "CodVinculacionEstado", CodVinculacionEstado);
            Motor.ValorParam(dcIns, "CodVacacionesMetodo", CodVacacionesMetodo);
            Motor.ValorParam(dcIns, "CodCalendario", CodCalendario);
            Motor.ValorParam(dcIns, "NombramientoCodActoAdmin", NombramientoCodActoAdmin);
            Motor.ValorParam(dcIns, "NombramientoFecha", NombramientoFecha);
            Motor.ValorParam(dcIns, "NombramientoNumero", NombramientoNumero);
            Motor.ValorParam(dcIns, "PosesionCodActoAdministrativo", PosesionCodActoAdministrativo);
            Motor.ValorParam(dcIns, "PosesionFecha", PosesionFecha);
            Motor.ValorParam(dcIns, "PosesionNumero", PosesionNumero);
            Motor.ValorParam(dcIns, "Continuidad", Continuidad);
            Motor.ValorParam(dcIns, "ContinuidadEmpresa", ContinuidadEmpresa);
            Motor.ValorParam(dcIns, "ContinuidadFecha", ContinuidadFecha);
            Motor.ValorParam(dcIns, "RetiroFecha", RetiroFecha);
            Motor.ValorParam(dcIns, "RetiroFechaLiq", RetiroFechaLiq);
            Motor.ValorParam(dcIns, "RetiroCodActoAdministrativo", RetiroCodActoAdministrativo);
            Motor.ValorParam(dcIns, "RetiroFechaActoAdministrativo", RetiroFechaActoAdministrativo);
            Motor.ValorParam(dcIns, "RetiroNumeroActoAdministrativo", RetiroNumeroActoAdministrativo);
            Motor.ValorParam(dcIns, "CodCausaRetiro", CodCausaRetiro);
            Motor.ValorParam(dcIns, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcIns, "Usuario", Usuario);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcIns, "DetOrigen2", DetOrigen2);
            Motor.ValorParam(dcIns, "RetiroConfirmado", RetiroConfirmado);
            Motor.ValorParam(dcIns, "CodContinuidadMotivo", CodContinuidadMotivo);
            Motor.ValorParam(dcIns, "CodEmpresaContinuidad", CodEmpresaContinuidad);
            Motor.ValorParam(dcIns, "CodEmpresaTraslado", CodEmpresaTraslado);
            Motor.ValorParam(dcIns, "RetiroDesligar", RetiroDesligar);
            Motor.ValorParam(dcIns, "FechaPreescripcion", FechaPreescripcion);
            Motor.ValorParam(dcIns, "ProcesoIncremento", ProcesoIncremento);
            Motor.ValorParam(dcIns, "FechaEjecutoria", FechaEjecutoria);
            Motor.ValorParam(dcIns, "FechaFallecimiento", FechaFallecimiento);
            Motor.ValorParam(dcIns, "CodActoAdmTipoRevoc", CodActoAdminRevoc);
            Motor.ValorParam(dcIns, "FechactoAdminRevo", FechaActoAdminRevoc);
            Motor.ValorParam(dcIns, "ActoAdminNumeroRevo", ActoAdminNumeroRevoc);

            
            // After the INSERT, the new row is reloaded into the audit dataset using the
            // caller-supplied NumVinculacion, serialized to JSON and recorded under the employee
            // code with action "I".
            Motor.EjecutarNoQuery(dcIns);
            // If the provider is SqlClient and a transaction is active, Seleccionar(decimal, bool)
            // skips the reload. The audit table then still holds whatever it held before, or
            // nothing on a fresh instance.
            this.Seleccionar(NumVinculacion, false);
            string datosSerializados = this.Motor.Auditoria.SerializarJson(this.dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Vinculacion", "I", datosSerializados);
        }

        /// <summary>
        /// Follows a fixed order: permission checks, bind every parameter, snapshot the row before
        /// the change, choose whether FechaMonitoreo is stamped, execute, snapshot again, raise an
        /// automatic escalation, and record the audit trail with both snapshots. FechaCreacion,
        /// Origen, DetOrigen and DetOrigen2 are not part of the UPDATE, so those columns keep their
        /// inserted values.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIngresoNomina, DateTime FechaIngresoEmpresa, decimal CodVinculacionCategoria, decimal CodVinculacionEstado, decimal CodVacacionesMetodo, decimal CodCalendario, Object NombramientoCodActoAdmin, Object NombramientoFecha, Object NombramientoNumero, Object PosesionCodActoAdministrativo, Object PosesionFecha, Object PosesionNumero, String Continuidad, Object ContinuidadEmpresa, Object ContinuidadFecha, Object RetiroFecha, Object RetiroFechaLiq, Object RetiroCodActoAdministrativo, Object RetiroFechaActoAdministrativo, Object RetiroNumeroActoAdministrativo, Object CodCausaRetiro, String Usuario, Object RetiroConfirmado, Object CodContinuidadMotivo, Object CodEmpresaContinuidad, Object CodEmpresaTraslado, String RetiroDesligar, Object FechaPreeinscripcion, Object FechaEjecutoria, Object ProcesoIncremento, Object FechaFallecimiento, Object CodActoAdminRevoc, Object FechaActoAdminRevoc, Object ActoAdminNumeroRevoc)
       
        {
            Motor.Seguridad.Permiso("Vinculacion", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            
            

            // Every column in the prepared UPDATE is rebound on each call, so passing DBNull or
            // null for an optional field clears that column rather than leaving it as it was.
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "FechaIngresoNomina", FechaIngresoNomina);
            Motor.ValorParam(dcUpd, "FechaIngresoEmpresa", FechaIngresoEmpresa);
            Motor.ValorParam(dcUpd, "CodVinculacionCategoria", CodVinculacionCategoria);
            Motor.ValorParam(dcUpd, "CodVinculacionEstado", CodVinculacionEstado);
            Motor.ValorParam(dcUpd, "CodVacacionesMetodo", CodVacacionesMetodo);
            Motor.ValorParam(dcUpd, "CodCalendario", CodCalendario);
            Motor.ValorParam(dcUpd, "NombramientoCodActoAdmin", NombramientoCodActoAdmin);
            Motor.ValorParam(dcUpd, "NombramientoFecha", NombramientoFecha);
            Motor.ValorParam(dcUpd, "NombramientoNumero", NombramientoNumero);
            Motor.ValorParam(dcUpd, "PosesionCodActoAdministrativo", PosesionCodActoAdministrativo);
            Motor.ValorParam(dcUpd, "PosesionFecha", PosesionFecha);
            Motor.ValorParam(dcUpd, "PosesionNumero", PosesionNumero);
            Motor.ValorParam(dcUpd, "Continuidad", Continuidad);
            Motor.ValorParam(dcUpd, "ContinuidadEmpresa", ContinuidadEmpresa);
            Motor.ValorParam(dcUpd, "ContinuidadFecha", ContinuidadFecha);
            Motor.ValorParam(dcUpd, "RetiroFecha", RetiroFecha);
            Motor.ValorParam(dcUpd, "RetiroFechaLiq", RetiroFechaLiq);
            Motor.ValorParam(dcUpd, "RetiroCodActoAdministrativo", RetiroCodActoAdministrativo);
            Motor.ValorParam(dcUpd, "RetiroFechaActoAdministrativo", RetiroFechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "RetiroNumeroActoAdministrativo", RetiroNumeroActoAdministrativo);
            Motor.ValorParam(dcUpd, "CodCausaRetiro", CodCausaRetiro);
            Motor.ValorParam(dcUpd, "Usuario", Usuario);
            Motor.ValorParam(dcUpd, "RetiroConfirmado", RetiroConfirmado);
            Motor.ValorParam(dcUpd, "CodContinuidadMotivo", CodContinuidadMotivo);
            Motor.ValorParam(dcUpd, "CodEmpresaContinuidad", CodEmpresaContinuidad);
            Motor.ValorParam(dcUpd, "CodEmpresaTraslado", CodEmpresaTraslado);
            Motor.ValorParam(dcUpd, "RetiroDesligar", RetiroDesligar);
            // The FechaPreeinscripcion argument feeds the FechaPreescripcion parameter; the names
            // differ, but the binding is by the parameter name registered in the constructor.
            Motor.ValorParam(dcUpd, "FechaPreescripcion", FechaPreeinscripcion);
            Motor.ValorParam(dcUpd, "ProcesoIncremento", ProcesoIncremento);
            Motor.ValorParam(dcUpd, "FechaEjecutoria", FechaEjecutoria);
            Motor.ValorParam(dcUpd, "FechaFallecimiento", FechaFallecimiento);
            Motor.ValorParam(dcUpd, "CodActoAdmTipoRevoc", CodActoAdminRevoc);
            Motor.ValorParam(dcUpd, "FechactoAdminRevo", FechaActoAdminRevoc);
            Motor.ValorParam(dcUpd, "ActoAdminNumeroRevo", ActoAdminNumeroRevoc);
            
            
            // The before snapshot must be taken before the UPDATE runs. It is used both for the
            // monitoring decision and as the previous data in the audit trail and escalation.
            this.Seleccionar(NumVinculacion, false);
            string datosSeleccionadosSerializados = this.Motor.Auditoria.SerializarJson(this.dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);
            dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=" + Motor.Sql.Now() + " ", "FechaMonitoreo=FechaMonitoreo");
            // EsCambioMonitoreo receives the bound command, the before snapshot and configuration
            // value 5106 (empty string fallback). If it returns true, the next line makes this
            // UPDATE stamp FechaMonitoreo with the database time. The cast requires the provider
            // command to derive from System.Data.Common.DbCommand; otherwise the cast throws
            // InvalidCastException.
            if (EVROLIN.HG.Comun.Validar.EsCambioMonitoreo((System.Data.Common.DbCommand)dcUpd, datosSeleccionadosSerializados, Motor.LeerConfiguracion(5106, string.Empty)))
                dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=FechaMonitoreo", "FechaMonitoreo=" + Motor.Sql.Now() + " ");

            // Only now does the UPDATE execute, with whichever FechaMonitoreo fragment was chosen
            // above.
            Motor.EjecutarNoQuery(dcUpd);

            // The after snapshot is reloaded under the same SqlClient-transaction condition as the
            // before snapshot, so both come from the same path.
            this.Seleccionar(NumVinculacion, false);
            string datosActualizadosSerializados = this.Motor.Auditoria.SerializarJson(this.dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);

			// The escalation helper gets the before snapshot and the executed command, with its
			// parameter values still set. The helper is disposed right after creating the
			// escalation.
			using (EscalamientoBD bd = new EscalamientoBD(Motor))
			{
                bd.CrearEscalamientoAutomatico(EnumAreaEscalamiento.PlantaPersonal, EnumAreaEscalamiento.PlantaPersonaldireccionpp, EnumMotivoEscalamiento.CambioenelcampoFError, EnumTipoOrigenEscalamiento.Vinculaciondelaplanta, new string[] { NumVinculacion.ToString() }, datosSeleccionadosSerializados, dcUpd);
			}

            // Pista takes the new data first and the previous data second, the reverse of the
            // order in which they were captured above.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Vinculacion", "U", datosActualizadosSerializados, datosSeleccionadosSerializados);
        }

        /// <summary>
        /// Nombre: Seleccionar
        /// Descripción: Método que ejecuta un Select en el Motor
        /// </summary>
        /// <param name="NumVinculacion">Parámetro de tipo Decimal con el NumVinculacion a Seleccionar</param>
        public void Seleccionar(decimal NumVinculacion)
        {
            // The public select checks read permission and access to this specific vinculacion
            // before loading. It then records a read audit entry, so each call leaves an "S" trail
            // keyed by NumVinculacion.
            Motor.Seguridad.Permiso("Vinculacion", "S");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            
            // Loads into dsVinculacion, which DataSource exposes, unlike the two-argument overload
            // that feeds the audit dataset.
            Motor.CargarDatos(dsVinculacion, daDatos, "Vinculacion_TPP");
            string datosSerializados = this.Motor.Auditoria.SerializarJson(this.dsVinculacion.Tables["Vinculacion_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "Vinculacion", "S", datosSerializados);
        }

        /// <summary>
        /// Used internally to refresh the audit dataset. The condition reduces to "provider is not
        /// SqlClient, or no transaction is active". Under SqlClient inside a transaction nothing is
        /// loaded, and the audit table keeps its previous contents. The second argument does not
        /// affect the outcome.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, bool auditoriaConsulta)
        {
            if (this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);

                Motor.CargarDatos(dsVinculacionAuditoria, daDatos, "Vinculacion_TPP");
            }
        }

        /// <summary>
        /// Nombre: SeleccionarModelo
        /// Descripción: Devuelve el modelo de la vinculación, opcionalmente filtrado también por el empleado
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación</param>
        /// <param name="CodEmpleado">Código del empleado; cero para no filtrar por empleado</param>
        /// <returns>Modelo de la vinculación o null</returns>
        public Vinculacion_MPP SeleccionarModelo(decimal NumVinculacion, decimal CodEmpleado = 0M)
        {
            Vinculacion_MPP Modelo = null;
            using (PPContexto Contexto = new PPContexto(this.Motor))
            {
                // Passing zero for CodEmpleado (the default) searches by NumVinculacion only. Any
                // other value also requires the row to belong to that employee. With no match,
                // FirstOrDefault yields null.
                if (CodEmpleado.Equals(decimal.Zero))
                    Modelo = Contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == NumVinculacion);
                else
                    Modelo = Contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == NumVinculacion && x.CODEMPLEADO == CodEmpleado);
            }

            return Modelo;
        }

        /// <summary>
        /// Nombre: SeleccionarInfoDocente
        /// Descripción: Devuelve la información docente asociada a la vinculación
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación</param>
        /// <returns>Modelo docente o null</returns>
        public Docente_MPP SeleccionarInfoDocente(decimal NumVinculacion)
        {
            // Returns the first Docente_MPP row for the vinculacion, or null when none exists; the
            // context is disposed before the model is returned.
            Docente_MPP Modelo = null;
            using (PPContexto Contexto = new PPContexto(this.Motor))
            {
                Modelo = Contexto.Docente_MPP.FirstOrDefault(x => x.NUMVINCULACION == NumVinculacion);
            }

            return Modelo;
        }

        /// <summary>
        /// Nombre: Borrar
        /// Descripción: Método que ejecuta un Delete en el Motor
        /// </summary>
        /// <param name="NumVinculacion">Parámetro de tipo Decimal con el NumVinculacion a Eliminar</param>
        public void Borrar(decimal NumVinculacion)
        {
            // Delete permission and access to this vinculacion are checked before anything else is
            // prepared.
            Motor.Seguridad.Permiso("Vinculacion", "D");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            // The snapshot has to be taken before the DELETE, because the row no longer exists
            // afterwards. It becomes the previous data in the audit trail.
            this.Seleccionar(NumVinculacion, false);
            string datosSerializados = this.Motor.Auditoria.SerializarJson(this.dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);
            // The audit entry is recorded with empty new data before the DELETE executes.
            Motor.Auditoria.Pista(NumVinculacion, "PP", "Vinculacion", "D", "", datosSerializados);
            Motor.EjecutarNoQuery(dcDel);
        }
        
        /// <summary>
        /// Returns the NumVinculacion of the employee's row with the given Origen and, when
        /// supplied, DetOrigen and DetOrigen2, as text. It calls the insert permission check.
        /// Cedula is compared against CodEmpleado.
        /// </summary>
        public string BuscarNumVinculacionxOrigen(decimal Cedula, string Origen, string DetOrigen, string DetOrigen2)
        {
            string sSql = "";
            string resultado = "";
            string lsFiltro = "";
            Motor.Seguridad.Permiso("Vinculacion", "I");
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                // Cedula is written into the SQL as text, while Origen is bound as a parameter.
                sSql = " Select Numvinculacion from Vinculacion_TPP where CodEmpleado=" + Cedula.ToString()
                            + " and Origen=" + Motor.CrearParam(dcTemp, "Origen", Origen);

                // An empty DetOrigen or DetOrigen2 means "don't filter on it". For example,
                // DetOrigen "" with DetOrigen2 "7" appends only " and DetOrigen2=<param>", because
                // lsFiltro starts empty.
                if (DetOrigen != "")
                    lsFiltro = " and DetOrigen=" + Motor.CrearParam(dcTemp, "DetOrigen", DetOrigen);
                if (DetOrigen2 != "")
                    lsFiltro = lsFiltro + " and DetOrigen2=" + Motor.CrearParam(dcTemp, "DetOrigen2", DetOrigen2);

                sSql = sSql + lsFiltro;
                dcTemp.CommandText = sSql;
                // The scalar is converted with ToString, so the fallback "" is what callers see
                // when no matching row is found.
                resultado = Motor.LeerEscalar(dcTemp, "").ToString();
            }

            return resultado;

        }

        /// <summary>
        /// Returns true when the vinculacion has a detail row of TIPOREG '2' whose frequency starts
        /// after the given liquidation retirement date. The comparison is strict, so a frequency
        /// starting on that same date does not count.
        /// </summary>
        public bool validarRetiroFechaIniFrecuencia(string NumVinculacion, DateTime FechaRetiroLiq)
        {
            bool resultado = false;
            // The new command is stored both in the field and in a local, and the SQL below
            // registers its parameters on the field.
            IDbCommand commandDC = dcSelVal = Motor.CrearCommand(cnBD);

            string sql = "select 'X' from FRECUENCIA_TCL FC inner join VINCULACIONDET_TPP VD " +
                     "on FC.CODFRECUENCIA=vd.CODFRECUENCIA where VD.NUMVINCULACION=" + Motor.CrearParam(dcSelVal, "NumVinculacion") + " and VD.TIPOREG='2' and FC.FECHAINI > " +
                     Motor.CrearParam(dcSelVal, "FechaRetiroLiq", DbType.Date);

            Motor.ValorParam(dcSelVal, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSelVal, "FechaRetiroLiq", FechaRetiroLiq);
            dcSelVal.CommandText = sql;

            // The query selects the literal 'X', so the result is true only when a row matched;
            // the "" fallback gives false.
            resultado = (Motor.LeerEscalar(dcSelVal, "")).ToString() == "X";

            dcSelVal.Dispose();
            return resultado;
        }

        /// <summary>
        /// Nombre: CargarFiltro
        /// Descripción: Método que trae el filtro para el Motor
        /// </summary>
        /// <param name="CodEmpleado">Parámetro de tipo Decimal con la información a filtrar</param>
        /// <param name="FechaIngresoNomina">Parámetro de tipo String que contiene la fecha inicial del filtro</param>
        /// <param name="FechaIngresoEmpresa">Parámetro de tipo String que contiene la fecha final del filtro</param>
        public IDbCommand CargarFiltro(Object CodEmpleado, string FechaIngresoNomina, string FechaIngresoEmpresa, Object CodVinculacionCategoria, Object CodVinculacionEstado, Object CodCalendario, Object CodVacacionesMetodo, string EstadoRetriro, bool OrigenHistorico)
        {
            // Builds only a chain of " AND ..." conditions with no SELECT or WHERE, so whatever
            // uses the command text must supply the statement these conditions are appended to. A
            // filter is added only for the inputs that carry a value.
            using (IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                // Object inputs count as empty when ToString yields "", so an empty string skips
                // the filter. A numeric zero becomes "0" and still filters.
                if (CodEmpleado.ToString() != "") 
                    dcSelFiltro.CommandText += " AND CODEMPLEADO=" + Motor.CrearParam(dcSelFiltro, "CODEMPLEADO", CodEmpleado);
                // Dates arrive as strings and are added only when Validar.EsFecha accepts them.
                // They are written into the SQL as literals built by Motor.Sql.Fecha from the
                // short date text, not as parameters.
                if (Validar.EsFecha(FechaIngresoNomina)) 
                    dcSelFiltro.CommandText += " AND FECHAINGRESONOMINA=" + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIngresoNomina).ToShortDateString());
                if (Validar.EsFecha(FechaIngresoEmpresa)) 
                    dcSelFiltro.CommandText += " AND FECHAINGRESOEMPRESA=" + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIngresoEmpresa).ToShortDateString());
                if (CodVinculacionCategoria.ToString() != "") 
                    dcSelFiltro.CommandText += " AND CODVINCULACIONCATEGORIA=" + Motor.CrearParam(dcSelFiltro, "CODVINCULACIONCATEGORIA", CodVinculacionCategoria.ToString());
                if (CodVinculacionEstado.ToString() != "") 
                    dcSelFiltro.CommandText += " AND CODVINCULACIONESTADO=" + Motor.CrearParam(dcSelFiltro, "CODVINCULACIONESTADO", CodVinculacionEstado.ToString());
                if (CodCalendario.ToString() != "") 
                    dcSelFiltro.CommandText += " AND CODCALENDARIO=" + Motor.CrearParam(dcSelFiltro, "CODCALENDARIO", CodCalendario.ToString());
                if (CodVacacionesMetodo.ToString() != "") 
                    dcSelFiltro.CommandText += " AND CODVACACIONESMETODO=" + Motor.CrearParam(dcSelFiltro, "CODVACACIONESMETODO", CodVacacionesMetodo.ToString());
                // EstadoRetriro "C" keeps confirmed retirements (RETIROCONFIRMADO = 'S'). "N"
                // keeps rows with a retirement cause that are not confirmed. Any other value adds
                // no retirement filter.
                if (EstadoRetriro == "C") 
                    dcSelFiltro.CommandText += " AND RETIROCONFIRMADO=" + Motor.CrearParam(dcSelFiltro, "RETIROCONFIRMADO", "S");
                // Under standard SQL comparison rules, a NULL RETIROCONFIRMADO makes "!= 'S'"
                // unknown, so rows with a cause but no confirmation value at all are excluded by
                // this branch.
                if (EstadoRetriro == "N") 
                    dcSelFiltro.CommandText += " AND CODCAUSARETIRO IS NOT NULL AND RETIROCONFIRMADO != 'S' ";
                // The historic filter binds 6M, the same value as OrigenVinculacionHistorica.
                if (OrigenHistorico) 
                    dcSelFiltro.CommandText += " AND ORIGEN=" + Motor.CrearParam(dcSelFiltro, "ORIGEN", 6M);

                return dcSelFiltro;
            }
        }

        /// <summary>
        /// Nombre: DataSourceFiltro
        /// Descripción: DataTable con la información del Filtro
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Nombre: DataSource
        /// Descripción: Propiedad que retorna el "Vinculacion_TPP" de la Base de Datos
        /// </summary>
        public DataTable DataSource
        {
            // Exposes the table loaded by the permission-checked Seleccionar(decimal); the audit
            // dataset is not reachable through it.
            get { return dsVinculacion.Tables["Vinculacion_TPP"]; }
        }

        /// <summary>
        /// Reads the Vinculacion column of the Vinculacion_VIPP view for the number, with
        /// NumVinculacion written into the SQL as text and "" as fallback.
        /// </summary>
        public string ValidarVinculacion(decimal NumVinculacion)
        {
            string sSql = "Select Vinculacion From Vinculacion_VIPP "
                                + " Where NumVinculacion =" + NumVinculacion.ToString();
            string resultado = Motor.LeerEscalar(sSql, "").ToString();
            return resultado;
        }

        /// <summary>
        /// Returns true when another of the employee's vinculaciones has the same company entry
        /// date, comparing dates after converting both sides to text and back. Modo "U" adds an SQL
        /// filter, and any other mode reads every row for the employee.
        /// </summary>
        public bool ValidarFechaIngresoEmpresa(decimal CodEmpleado, string FechaIngresoEmpresa, string Modo)
        {

            string FchVinculacion = "";
            bool fchIgual = false;
            DataTable dt;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT FechaIngresoEmpresa FROM Vinculacion_TPP WHERE CodEmpleado = " + CodEmpleado.ToString();

                // In mode "U", rows whose stored date equals the given one are removed by the
                // query. The loop below can then match only rows that differ in SQL but are equal
                // once both sides are reduced to a date, for example a stored value that carries a
                // time of day.
                if (Modo == "U")
                {
                    dc.CommandText += " AND FechaIngresoEmpresa != " + Motor.CrearParam(dc, "FechaIngresoEmpresa", DbType.Date);
                    Motor.ValorParam(dc, "FechaIngresoEmpresa", FechaIngresoEmpresa);
                }

                dt = Motor.CargarDatos(dc);
            }

            // The outer loop stops at the first row found equal, and the inner break leaves the
            // single selected column. So the result is true as soon as one matching date is seen,
            // and false for an empty result.
            for (int r = 0; r <= dt.Rows.Count - 1; r++)
            {
                if (!fchIgual)
                {
                    for (int c = 0; c <= dt.Columns.Count - 1; c++)
                    {
                        FchVinculacion = dt.Rows[r][c].ToString();

                        // The stored value is turned to text, parsed, and reformatted as the
                        // current culture's short date before comparing. A NULL column gives an
                        // empty string, which DateTime.Parse rejects with a FormatException.
                        FchVinculacion = String.Format("{0:d}", DateTime.Parse(FchVinculacion));                            
                        

                        if (Fecha.ParseFecha(FchVinculacion) != Fecha.ParseFecha(FechaIngresoEmpresa))
                            continue;
                        fchIgual = true;

                        break;
                    }
                }
                else
                    break;
            }

            return fchIgual;
        }

        /// <summary>
        /// Same check as ValidarFechaIngresoEmpresa, applied to FechaIngresoNomina: true when any
        /// of the employee's rows (in mode "U", excluding those equal in SQL) has the same date
        /// after both sides are parsed.
        /// </summary>
        public bool ValidarFechaIngresoNomina(decimal CodEmpleado, string FechaIngresoNomina, string Modo)
        {

            string FchInNom = "";
            bool fchIgual = false;
            DataTable dt;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT FechaIngresoNomina FROM Vinculacion_TPP WHERE CodEmpleado = " + CodEmpleado.ToString();

                if (Modo == "U")
                {
                    dc.CommandText += " AND FechaIngresoNomina != " + Motor.CrearParam(dc, "FechaIngresoNomina", DbType.Date);
                    Motor.ValorParam(dc, "FechaIngresoNomina", FechaIngresoNomina);
                }

                dt = Motor.CargarDatos(dc);
            }

            for (int r = 0; r <= dt.Rows.Count - 1; r++)
            {
                if (!fchIgual)
                {
                    for (int c = 0; c <= dt.Columns.Count - 1; c++)
                    {
                        FchInNom = dt.Rows[r][c].ToString();

                        FchInNom = String.Format("{0:d}", DateTime.Parse(FchInNom));

                        if (Fecha.ParseFecha(FchInNom) != Fecha.ParseFecha(FechaIngresoNomina))
                            continue;
                        fchIgual = true;

                        break;
                    }
                }
                else
                    break;
            }

            return fchIgual;
        }

        /// <summary>
        /// Returns true when another vinculacion of the employee already has the given liquidation
        /// retirement date. Mode "I" checks all of the employee's rows, and mode "U" excludes the
        /// vinculacion being edited.
        /// </summary>
        public bool ValidarFechaRetiroLiq(decimal CodEmpleado, DateTime RetiroFechaLiq, String Modo, decimal NumVinculacion = 0M)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // In insert mode the stored date is truncated with Motor.Sql.TruncDate and
                // compared with the argument's Date part, so a stored time of day does not prevent
                // a match.
                if (Modo == "I")
                {
                    dc.CommandText = "SELECT 1 FROM Vinculacion_TPP WHERE CodEmpleado = " + Motor.CrearParam(dc, "CodEmpleado", CodEmpleado) + " AND " +
                                        Motor.Sql.TruncDate("RetiroFechaLiq") + " = " + Motor.CrearParam(dc, "RetiroFechaLiq", RetiroFechaLiq.Date);
                }
                // Update mode needs a non-zero NumVinculacion to exclude the current row. Here the
                // date is compared untruncated against the full argument value.
                if (Modo == "U" && NumVinculacion != decimal.Zero)
                {
                    dc.CommandText += "SELECT 1 FROM VINCULACION_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(dc, "CodEmpleado", CodEmpleado) + " AND NUMVINCULACION!=" + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + " AND RETIROFECHALIQ=" + Motor.CrearParam(dc, "RetiroFechaLiq", RetiroFechaLiq);
                }

                // The query returns the literal 1 when a row matches. The "0" fallback parses to
                // zero, which gives false.
                if (decimal.Parse((Motor.LeerEscalar(dc, "0")).ToString()) == 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True when another vinculacion of the same employee has the same FechaIngresoNomina,
        /// comparing truncated dates so times of day are ignored; the given NumVinculacion is
        /// excluded.
        /// </summary>
        public bool ValidarFechaIngresoNominaXVinculacion(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIngresoNomina)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT 1 FROM Vinculacion_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(dc, "CodEmpleado", CodEmpleado) + " AND NumVinculacion != " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + " " +
                                        "AND " + Motor.Sql.TruncDate("FechaIngresoNomina") + " = " + Motor.CrearParam(dc, "FechaIngresoNomina", FechaIngresoNomina.Date);

                if (decimal.Parse((Motor.LeerEscalar(dc, "0")).ToString()) == 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True when another vinculacion of the same employee has the same RetiroFechaLiq by date,
        /// excluding the given NumVinculacion.
        /// </summary>
        public bool ValidarFechaRetiroLiqXVinculacion(decimal CodEmpleado, decimal NumVinculacion, DateTime RetiroFechaLiq)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT 1 FROM Vinculacion_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(dc, "CodEmpleado", CodEmpleado) + " AND NumVinculacion != " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + " " +
                                        "AND " + Motor.Sql.TruncDate("RetiroFechaLiq") + " = " + Motor.CrearParam(dc, "RetiroFechaLiq", RetiroFechaLiq.Date);

                if (decimal.Parse((Motor.LeerEscalar(dc, "0")).ToString()) == 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True only when the vinculacion has both RETIROFECHALIQ and RETIROFECHA filled and
        /// RETIROCONFIRMADO is 'S'; a row missing either date gives false.
        /// </summary>
        public bool ValidarRetiroXVinculacion(decimal NumVinculacion)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT 1 FROM VINCULACION_TPP WHERE NUMVINCULACION = " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + " " +
                                        "AND RETIROFECHALIQ IS NOT NULL AND RETIROFECHA IS NOT NULL AND RETIROCONFIRMADO='S'";

                if (decimal.Parse((Motor.LeerEscalar(dc, "0")).ToString()) == 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Counts detail rows in VinculacionDet_TPP for the number, with NumVinculacion
        /// concatenated as text; any count above zero gives true.
        /// </summary>
        public bool ExistenDetalles(decimal NumVinculacion)
        {
            string sSql;
            decimal Existe;

            Existe = 0;
            sSql = " Select Count(*) From VinculacionDet_TPP "
                        + " Where NumVinculacion =" + NumVinculacion.ToString();

            Existe = decimal.Parse(Motor.LeerEscalar(sSql, "0").ToString());

            if (Existe > decimal.Zero)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Derives the next sequence suffix from the employee's highest NumVinculacion. No value
        /// returns 0. A highest value equal to CodEmpleado returns 1. Otherwise the leading
        /// characters matching the length of CodEmpleado's text are stripped and the remainder plus
        /// one is returned.
        /// </summary>
        public decimal CalculaNumVinculacion(decimal CodEmpleado)
        {
            string sSql = "Select max(NumVinculacion) From Vinculacion_TPP where CodEmpleado=" + CodEmpleado.ToString();
            string NumVin = Motor.LeerEscalar(sSql, "").ToString();
            // An empty string means LeerEscalar fell back to "", so the employee has no
            // vinculacion yet and 0 is returned.
            if (NumVin == "")
                return 0;
            else
            {
                // A highest number equal to the employee code means only the base number exists;
                // for example, employee 123 with max 123 returns 1.
                if (decimal.Parse(NumVin) == CodEmpleado)
                {
                    return 1;
                }
                else
                {
                    int Lon;
                    string Cod = CodEmpleado.ToString();
                    Lon = Cod.Length;
                    // Length is measured on CodEmpleado.ToString(), so a decimal carrying scale
                    // such as 123.0 counts five characters. A max no longer than the code (for
                    // example max 99 for employee 123) returns 1.
                    if (Lon >= NumVin.Length)
                        return 1;
                    else
                    {
                        // Worked example: employee 123 with max 1234 keeps "4" and returns 5, and
                        // max 12310 keeps "10" and returns 11.
                        NumVin = NumVin.Substring(Lon);
                        return decimal.Parse(NumVin) + 1;
                    }
                }
            }

        }

        /// <summary>
        /// Returns one NumVinculacion of the employee as text, or "". With several rows and no
        /// ORDER BY, which one is returned depends on the row order the database produces.
        /// </summary>
        public string BuscarNumVinculacion(decimal CodEmpleado)
        {
            string sSql = "Select NumVinculacion From Vinculacion_TPP where CodEmpleado=" + CodEmpleado.ToString();
            string num = Motor.LeerEscalar(sSql, "").ToString();
            return num;
        }

        /// <summary>
        /// Obtiene la Vinculación actual con estado VIGENTE
        /// </summary>
        /// <param name="dCodEmpleado">COdigo COD_EMPLEADO</param>
        /// <returns>NUM_VINCULACION</returns>
        public decimal ObtieneVinculacionActual(decimal dCodEmpleado)
        {
            // Returns a NumVinculacion of the employee whose CodVinculacionEstado is 1, with -1 as
            // the fallback.
            decimal dNumVinculacion;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "Select NumVinculacion from Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado = " + Motor.CrearParam(oComando, "CodEmpleado");
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                // The unboxing cast requires the scalar to come back as a decimal, which is also
                // why the fallback is written as -1M.
                dNumVinculacion = (decimal)Motor.LeerEscalar(oComando, -1M);
                oComando.Dispose();
            }
            return dNumVinculacion;
        }

        public decimal ObtieneMaximaVinculacionActual(decimal dCodEmpleado)
        {
            // Like ObtieneVinculacionActual but takes the highest NumVinculacion among the
            // employee's rows with state 1, with -1 as fallback.
            decimal dNumVinculacion;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "Select max(NumVinculacion) from Vinculacion_TPP where CodEmpleado = " + Motor.CrearParam(oComando, "CodEmpleado") + " AND CODVINCULACIONESTADO = 1";
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                dNumVinculacion = (decimal)Motor.LeerEscalar(oComando, -1M);
                oComando.Dispose();
            }
            return dNumVinculacion;
        }

        public bool SiTienteLiquidacion(decimal dNumvinculacion)
        {
            // Counts LIQUIDACION_TCL rows for the vinculacion; any non-zero count returns true.
            // The single-argument LeerEscalar gives no explicit fallback.
            decimal dExisteLiqui;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "SELECT COUNT(*) FROM LIQUIDACION_TCL WHERE NumVinculacion=" + Motor.CrearParam(oComando, "Numvinculacion");
                Motor.ValorParam(oComando, "Numvinculacion", dNumvinculacion);

                dExisteLiqui = decimal.Parse((Motor.LeerEscalar(oComando)).ToString());
                if (dExisteLiqui != 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns a state-1 vinculacion of the employee that has a TIPOREG 2 or 3 detail whose
        /// labour situation is not in the comma-separated exclusion list, with -1 as fallback.
        /// </summary>
        public decimal ObtieneVinculacionActual(decimal dCodEmpleado, string SituacionLaborales)
        {
            decimal dNumVinculacion;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                // The exclusion list is expanded by CrearParamsLista into one parameter per code,
                // so the list must contain numeric codes only.
                oComando.CommandText = @"SELECT V.NUMVINCULACION FROM VINCULACION_TPP V 
                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                            WHERE V.CODEMPLEADO = " + Motor.CrearParam(oComando, "CodEmpleado") + @" 
                            AND V.CODVINCULACIONESTADO = 1 
                            AND VD.TIPOREG IN (2, 3) 
                            AND VD.CODSITUACIONLABORAL NOT IN (" + CrearParamsLista(oComando, "SitLab", SituacionLaborales) + ") ";
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);

                dNumVinculacion = (decimal)Motor.LeerEscalar(oComando, -1M);
                oComando.Dispose();
            }
            return dNumVinculacion;
        }

        /// <summary>
        /// Same as the previous overload but takes the maximum and also requires retirement data on
        /// the vinculacion.
        /// </summary>
        public decimal ObtieneMaximaVinculacionActual(decimal dCodEmpleado, string SituacionLaborales)
        {
            decimal dNumVinculacion;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                // The last condition accepts a row with both a retirement cause and a retirement
                // date, or any non-null RETIROCONFIRMADO.
                oComando.CommandText = @"SELECT max(V.NUMVINCULACION) FROM VINCULACION_TPP V 
                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                            WHERE V.CODEMPLEADO = " + Motor.CrearParam(oComando, "CodEmpleado") + @" 
                            AND V.CODVINCULACIONESTADO = 1 
                            AND VD.TIPOREG IN (2, 3) 
                            AND VD.CODSITUACIONLABORAL NOT IN (" + CrearParamsLista(oComando, "SitLab", SituacionLaborales) + @") 
                            AND((V.CODCAUSARETIRO IS NOT NULL AND V.RETIROFECHA IS NOT NULL) OR(V.RETIROCONFIRMADO IS NOT NULL OR V.RETIROCONFIRMADO = 'S'))";
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                dNumVinculacion = (decimal)Motor.LeerEscalar(oComando, -1M);
                oComando.Dispose();
            }
            return dNumVinculacion;
        }

        /// <summary>
        /// Returns the labour situation name of the employee's most recent situation, or "Error" as
        /// fallback. Most recent means the highest VINCULACIONDET with a FECHAINI inside the
        /// employee's highest NumVinculacion.
        /// </summary>
        public string ObtieneNombreSituacion(decimal dCodEmpleado, string SituacionLaborales)
        {
            string dNombreSitu;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                // The second subquery refers to CodEmpleado through Motor.NombreParam, which
                // reuses the parameter already registered by CrearParam instead of adding a second
                // one with the same name.
                oComando.CommandText = @"SELECT 
                            S.SITUACIONLABORAL 
                            FROM VINCULACION_TPP V 
                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                            INNER JOIN SITUACIONLABORAL_TPP S ON S.CODSITUACIONLABORAL = VD.CODSITUACIONLABORAL
                            WHERE V.NUMVINCULACION=(SELECT MAX(NUMVINCULACION) FROM VINCULACION_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(oComando, "CodEmpleado") + @")
                            AND VD.VINCULACIONDET=(SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION=(SELECT MAX(NUMVINCULACION) FROM VINCULACION_TPP WHERE CODEMPLEADO=" + Motor.NombreParam("CodEmpleado") + ") AND FECHAINI IS NOT NULL)" + @"
                            AND VD.CODSITUACIONLABORAL NOT IN (" + CrearParamsLista(oComando, "SitLab", SituacionLaborales) + ")" + @"
                            AND (((V.CODCAUSARETIRO IS NULL OR V.CODCAUSARETIRO != '') OR(V.RETIROFECHA IS NULL OR V.RETIROFECHA != '')) OR(V.RETIROCONFIRMADO IS NULL OR V.RETIROCONFIRMADO = 'S'))";
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                // The string cast requires a text scalar; the "Error" fallback is returned as-is.
                dNombreSitu = (string)Motor.LeerEscalar(oComando, "Error");
                oComando.Dispose();
            }
            return dNombreSitu;
        }

        /// <summary>
        /// Finds the employee's vinculacion whose company entry date matches the given date after
        /// truncating the stored value, with -1 as fallback.
        /// </summary>
        public decimal ObtieneVinculacionXFechaIngresoEmpresa(decimal codEmpleado,DateTime fechaIngresoEmpresa)
        {
            decimal dNumVinculacion;
            // This local dcSel is a new command that hides the prepared field of the same name, so
            // the class's prepared SELECT is left untouched.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = @" SELECT NumVinculacion 
                                FROM VINCULACION_TPP 
                                WHERE CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado") + @" 
                                      AND " + Motor.Sql.TruncDate("FechaIngresoEmpresa") +" = "+ Motor.CrearParam(dcSel, "FechaIngresoEmpresa");
                Motor.ValorParam(dcSel, "CodEmpleado", codEmpleado);
                Motor.ValorParam(dcSel, "FechaIngresoEmpresa", fechaIngresoEmpresa);
                dNumVinculacion = (decimal)Motor.LeerEscalar(dcSel, -1M);
                dcSel.Dispose();
            }
            return dNumVinculacion;
        }

        /// <summary>
        /// Reads CODVINCULACIONESTADO from the Vinculacion_vuPP view for the employee and returns
        /// true when it equals 2.
        /// </summary>
        public bool EstodoVinculacion(decimal dCodEmpleado)
        {
            decimal dCodVinCat;
            dCodVinCat = 0;

            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "Select CODVINCULACIONESTADO from Vinculacion_vuPP where CodEmpleado = " + Motor.CrearParam(oComando, "CodEmpleado");
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                dCodVinCat = decimal.Parse((Motor.LeerEscalar(oComando)).ToString());
                if (dCodVinCat == 2)
                    return true;
                else
                    return false;
            }

        }
        
        /// <summary>
        /// Reads ORIGEN from the Vinculacion_vuPP view and compares its text with "6", the value of
        /// OrigenVinculacionHistorica.
        /// </summary>
        public bool Historico(decimal dCodEmpleado)
        {
            string dCodVinCat = string.Empty;

            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "Select ORIGEN from Vinculacion_vuPP where CodEmpleado =" + Motor.CrearParam(oComando, "CodEmpleado");
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                dCodVinCat = (Motor.LeerEscalar(oComando)).ToString();
                if (dCodVinCat == "6")
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// True only when exactly one state-1 vinculacion exists; zero or two or more give false.
        /// </summary>
        public bool ExisteUnicaVinculacionActiva(decimal dCodEmpleado)
        {
            decimal sUnica;
            sUnica = VinculacionesActivas(dCodEmpleado);
            if (sUnica == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Counts the employee's rows in Vinculacion_TPP with CodVinculacionEstado 1.
        /// </summary>
        public decimal VinculacionesActivas(decimal dCodEmpleado)
        {
            decimal sUnica;
            sUnica = 0;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "Select count(*) from Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado = " + Motor.CrearParam(oComando, "CodEmpleado");
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                sUnica = decimal.Parse((Motor.LeerEscalar(oComando)).ToString());
            }
            return sUnica;
        }

        /// <summary>
        /// Same single-count rule as the other overload, but counts through the detail join below.
        /// </summary>
        public bool ExisteUnicaVinculacionActiva(decimal dCodEmpleado, string SituacionLaboral)
        {
            decimal sUnica;
            sUnica = VinculacionesActivas(dCodEmpleado, SituacionLaboral);
            if (sUnica == 1)
                return true;
            else
                return false;
        }

        public decimal VinculacionesActivas(decimal dCodEmpleado, string SituacionLaboral)
        {
            decimal sUnica;
            sUnica = 0;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                // COUNT(*) counts joined rows, not vinculaciones. One state-1 vinculacion with two
                // qualifying TIPOREG 2 or 3 details yields 2, which makes
                // ExisteUnicaVinculacionActiva(decimal, string) return false.
                oComando.CommandText = @"SELECT COUNT(*) FROM VINCULACION_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                WHERE V.CODEMPLEADO = " + Motor.CrearParam(oComando, "CodEmpleado") + @"
                                AND V.CODVINCULACIONESTADO = 1
                                AND VD.TIPOREG IN (2, 3)
                                AND VD.CODSITUACIONLABORAL NOT IN (" + CrearParamsLista(oComando, "SitLab", SituacionLaboral) + ")";
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                sUnica = decimal.Parse((Motor.LeerEscalar(oComando)).ToString());
            }
            return sUnica;
        }

        /// <summary>
        /// Checks the latest detail with FECHAINI of the given NumVinculacion, but only when that
        /// number is also the employee's highest NumVinculacion. Returns true when that detail's
        /// situation is outside the exclusion list. The vinculacion state is not checked here.
        /// </summary>
        public bool ExisteUnicaVinculacionActiva(decimal dCodEmpleado, string SituacionLaboral, decimal NumVinculacion)
        {
            decimal sUnica;
            sUnica = 0;
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                // The outer filter ties the row to the employee's maximum NumVinculacion, while
                // the detail subquery uses the passed NumVinculacion. If the two differ, no row
                // joins and the count is 0.
                oComando.CommandText = @"SELECT COUNT(*) FROM VINCULACION_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                WHERE  V.NUMVINCULACION=(SELECT MAX(NUMVINCULACION) FROM VINCULACION_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(oComando, "CodEmpleado") + @")
                                AND VD.VINCULACIONDET=(SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(oComando, "NumVinculacion") + " AND FECHAINI IS NOT NULL)" + @"
                                AND VD.CODSITUACIONLABORAL NOT IN (" + CrearParamsLista(oComando, "SitLab", SituacionLaboral) + ")";
                Motor.ValorParam(oComando, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(oComando, "NumVinculacion", NumVinculacion);

                sUnica = decimal.Parse((Motor.LeerEscalar(oComando)).ToString());
            }
            if (sUnica == 1)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Obtiene Origen de la vinculacion
        /// </summary>
        /// <param name="NumVinculacion">NumVinculacion</param>
        public decimal ObtenerOrigen(decimal NumVinculacion)
        {
            // A NULL Origen is reported as 1, the value of OrigenVinculacion. A missing
            // vinculacion gives the 0M fallback.
            string sSql = "Select Case  When Origen is null then 1 else Origen end From Vinculacion_TPP where NumVinculacion=" + NumVinculacion.ToString();
            decimal Origen = (decimal)Motor.LeerEscalar(sSql, 0M);
            return Origen;
        }

        /// <summary>
        /// Método que obtiene las opciones de la categoría de la vinculación
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <returns>OPCIONES</returns>
        public decimal ObtenerOpcionVinculacion(decimal NumVinculacion)
        {
            // Two lookups: first the vinculacion's category, then that category's opciones. A
            // missing vinculacion sends category 0 into the second query, and a missing category
            // returns 0.
            string sSql = "Select codvinculacioncategoria From Vinculacion_TPP where NumVinculacion=" + NumVinculacion.ToString();
            decimal codvinculacioncategoria = (decimal)Motor.LeerEscalar(sSql, 0M);

            sSql = "Select opciones FROM VINCULACIONCATEGORIA_TPP WHERE codvinculacioncategoria=" + codvinculacioncategoria.ToString();
            decimal Opciones = (decimal)Motor.LeerEscalar(sSql, 0M);
            return Opciones;
        }


        /// <summary>
        /// Returns the company name from Empresadirectorio_TH for the code, or "" when not found.
        /// </summary>
        public string ValidaEmpresaTraslado(string CodEmpresaTraslado)
        {
            string sSql;
            string codempresa = "";
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                sSql = "Select empresa From Empresadirectorio_TH  "
                                    + " Where codempresa=" + Motor.CrearParam(dcTemp, "CodEmpresa", CodEmpresaTraslado);
                dcTemp.CommandText = sSql;

                codempresa = (string)Motor.LeerEscalar(dcTemp, "");
            }

            return codempresa;
        }
             

        /// <summary>
        /// Runs on its own connection rather than the shared one, and disposes it after the read.
        /// Returns true when the vinculacion exists with CodVinculacionEstado 1.
        /// </summary>
        public bool EsVinculacionActiva(decimal NumVinculacion)
        {
            IDbConnection cnBD2;
            IDbCommand dcTemp;
            string Estado;
            cnBD2 = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnBD2))
            {
                dcTemp.CommandText = "Select 'X' From Vinculacion_TPP "
                                + "WHERE NumVinculacion =" + NumVinculacion.ToString()
                                + " AND CodVinculacionEstado = 1";
                Estado = (string)Motor.LeerEscalar(dcTemp, "");
            }

            cnBD2.Dispose();

            if (Estado != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns a NumVinculacion of the employee whose state is anything but 2, as text, on a
        /// temporary connection; with several matches, the database's row order decides.
        /// </summary>
        public string BuscarNumVinculacionEstado(decimal CodEmpleado)
        {
            string num;
            IDbConnection cnTemp = Motor.CrearConnection();
            using (IDbCommand dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "Select NumVinculacion From Vinculacion_TPP " +
                                    " where CodEmpleado=" + Motor.CrearParam(dcTemp, "CodEmpleado", CodEmpleado) +
                                    " And CodVinculacionEstado not in (2)";

                num = Motor.LeerEscalar(dcTemp, "").ToString();
            }

            cnTemp.Dispose();
            return num;
        }
            
        /// <summary>
        /// Joins the vinculacion to its category and returns the category's Opciones as an int,
        /// with fallback 0.
        /// </summary>
        public int ObtenerOpcionesCategoria(decimal NumVinculacion)
        {
            string sSql = "SELECT Opciones FROM Vinculacion_TPP v, VinculacionCategoria_TPP vc " +
                " WHERE v.NumVinculacion =" + NumVinculacion.ToString() +
                " AND vc.CodVinculacionCategoria = v.CodVinculacionCategoria";
            int Opciones = (int.Parse(Motor.LeerEscalar(sSql, 0).ToString()));
            return Opciones;
        }

        /// <summary>
        /// Returns the vinculacion's employee code or 0M; Filtro calls this through a second
        /// instance.
        /// </summary>
        public decimal ObtenerCodEmpleado(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            decimal CodEmpleado;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion =" + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion);
                CodEmpleado = (decimal)Motor.LeerEscalar(dcTemp, 0M);
            }

            cnTemp.Dispose();
            return CodEmpleado;
        }

        /// <summary>
        /// Looks the employee code up by document number in Empleado_Tpp, with fallback 0, on a
        /// temporary connection.
        /// </summary>
        public decimal ObtenerCodEmpleadoxNumDocumento(decimal NumDocumento)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            decimal CodEmpleado;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT CodEmpleado FROM Empleado_Tpp WHERE Numdocumento =" + Motor.CrearParam(dcTemp, "Numdocumento", NumDocumento);
                CodEmpleado = decimal.Parse((Motor.LeerEscalar(dcTemp, 0)).ToString());
            }

            cnTemp.Dispose();
            return CodEmpleado;
        }

        /// <summary>
        /// Returns the employee name from the Empleado_VIPP view for the vinculacion's employee, or
        /// "".
        /// </summary>
        public string ObtenerEmpleado(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            string Empleado;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT e.Empleado FROM Vinculacion_TPP v, Empleado_VIPP e " +
                    " WHERE e.CodEmpleado = v.CodEmpleado AND v.NumVinculacion =" + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion);
                Empleado = (string)Motor.LeerEscalar(dcTemp, "");
            }

            cnTemp.Dispose();
            return Empleado;
        }

        /// <summary>
        /// Returns the Vinculacion column of the Vinculacion_VIPP view for the number, or "".
        /// </summary>
        public string ObtenerVinculacion(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            string Vinculacion;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT Vinculacion FROM Vinculacion_VIPP WHERE NumVinculacion =" + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion);
                Vinculacion = (string)Motor.LeerEscalar(dcTemp, "");
            }

            cnTemp.Dispose();
            return Vinculacion;
        }

        public Object ObtenerFecha(decimal NumVinculacion, string Tipo)
        {

            // The column name cannot be bound as a parameter, so it is limited to an identifier: a
            // letter or underscore followed by letters, digits or underscores. "RetiroFecha"
            // passes; "a b" or a null Tipo throws ArgumentException.
            if (Tipo == null || !Regex.IsMatch(Tipo, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nombre de columna no válido", "Tipo");

            // Returns the named column's value as an object, with DBNull.Value as fallback, so
            // callers must check for DBNull before converting.
            string sSql = "Select " + Tipo + " from Vinculacion_TPP  where NumVinculacion=" + NumVinculacion.ToString();

            Object resultado = Motor.LeerEscalar(sSql, DBNull.Value);
            return resultado;

        }

        private string CrearParamsLista(IDbCommand comando, string prefijo, string lista)
        {
            // Expands a comma-separated list into numbered parameters. For example, prefix
            // "SitLab" and "3, 5" create SitLab0=3 and SitLab1=5 and return their two placeholders
            // joined by a comma. An empty entry fails in decimal.Parse with FormatException, and a
            // null list throws NullReferenceException.
            return string.Join(",", lista.Split(',').Select((valor, i) => Motor.CrearParam(comando, prefijo + i, decimal.Parse(valor.Trim()))));
        }

        public decimal ObtenerVacacionesMetodo(decimal NumVinculacion)
        {
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                // The join to VacacionesMetodo_TCL means a method code missing from that table
                // returns the "0" fallback, as if no method were set.
                dcTemp.CommandText = "SELECT v.CodVacacionesMetodo FROM Vinculacion_TPP v, VacacionesMetodo_TCL vm " +
                    "WHERE vm.CodVacacionesMetodo = v.CodVacacionesMetodo AND v.NumVinculacion = " + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion);
                return decimal.Parse((Motor.LeerEscalar(dcTemp, "0")).ToString());
            }
        }

        public Object ObtenerFechaIngreso(decimal CodEmpleado)
        { 
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object FechaIngreso;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT FechaIngresoEmpresa FROM " +
                                    " Vinculacion_TPP" +
                                    " WHERE CodEmpleado=" + CodEmpleado.ToString() + " AND CodVinculacionEstado= 1";
                // The fallback is the int 0, so the result is either the date value or the int 0,
                // and callers must check the type.
                FechaIngreso = Motor.LeerEscalar(dcTemp, 0);
            }

            cnTemp.Dispose();

            return FechaIngreso;
        }


        /// <summary>
        /// Returns the latest FECHAFIN in NOVVINCULACION_TPP for the vinculacion, with the int 0 as
        /// fallback.
        /// </summary>
        public Object ObtenerMaximaAusencia(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object FechaAusencia;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT MAX(FECHAFIN) FROM " +
                                    " NOVVINCULACIOn_TPP" +
                                    " WHERE NumVinculacion=" + NumVinculacion.ToString();
                FechaAusencia = Motor.LeerEscalar(dcTemp, 0);
            }

            cnTemp.Dispose();

            return FechaAusencia;
        }


        /// <summary>
        /// Despite the local's name, the value read is REFNUMVINCULACION from the open detail
        /// (FECHAFIN NULL); the string "0" is the fallback.
        /// </summary>
        public Object ValidarVinculacionReemplazo(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object FechaAusencia;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT REFNUMVINCULACION FROM " +
                                    " VINCULACIONDET_TPP" +
                                    " WHERE NumVinculacion=" + NumVinculacion.ToString() +
                                    " AND FECHAFIN IS NULL";
                FechaAusencia = Motor.LeerEscalar(dcTemp, "0");
            }

            cnTemp.Dispose();

            return FechaAusencia;
        }


        /// <summary>
        /// Returns a situation code for the employee that belongs to the given comma-separated
        /// list, read directly from VINCULACIONDET_TPP, with the string "-1" as fallback.
        /// </summary>
        public Object ObtenerCodSituacionLaboral(decimal CodEmpleado, string SituacionesValidar)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object CodSituacionLaboral;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT CODSITUACIONLABORAL FROM " +
                                    " VINCULACIONDET_TPP" +
                                    " WHERE CodSituacionLaboral IN (" + CrearParamsLista(dcTemp, "SitLab", SituacionesValidar) + ") AND CodEmpleado=" + CodEmpleado.ToString();
                CodSituacionLaboral = Motor.LeerEscalar(dcTemp, "-1");
            }

            cnTemp.Dispose();

            return CodSituacionLaboral;
        }

        /// <summary>
        /// Returns FECHAFIN of the TipoReg 2 detail of the vinculacion, with the string "-1" as
        /// fallback.
        /// </summary>
        public Object ObtenerFechaSituacionLaboral(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object FechaSituacion;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT FECHAFIN FROM " +
                                    " VINCULACIONDET_TPP" +
                                    " WHERE TipoReg = 2 AND NumVinculacion=" + NumVinculacion.ToString();
                FechaSituacion = Motor.LeerEscalar(dcTemp, "-1");
            }

            cnTemp.Dispose();

            return FechaSituacion;
        }

        /// <summary>
        /// Returns VINCULACIONDET of the TipoReg 2 detail, parsed as decimal, with 0 as fallback.
        /// </summary>
        public decimal ObtenerVinculacionDetActivo(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            decimal VinculacionDet;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT VINCULACIONDET FROM " +
                                    " VINCULACIONDET_TPP" +
                                    " WHERE TipoReg = 2 AND NumVinculacion=" + NumVinculacion.ToString();
                VinculacionDet = decimal.Parse((Motor.LeerEscalar(dcTemp, 0)).ToString());
            }

            cnTemp.Dispose();

            return VinculacionDet;
        }


        /// <summary>
        /// Returns CODFRECUENCIA for one specific detail row, with 0 as fallback.
        /// </summary>
        public decimal ObtenerFrecuenciaVinActiva(decimal NumVinculacion, decimal VinculacionDet)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            decimal Frecuencia;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT CODFRECUENCIA FROM " +
                                    " VINCULACIONDET_TPP" +
                                    " WHERE NumVinculacion=" + NumVinculacion.ToString() +
                                    " AND VINCULACIONDET =" + VinculacionDet.ToString();
                Frecuencia = decimal.Parse((Motor.LeerEscalar(dcTemp, 0)).ToString());
            }

            cnTemp.Dispose();

            return Frecuencia;
        }


        public DateTime ObtenerRetiroFecha(decimal NumVinculacion)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            DateTime FechaRetiro;
            FechaRetiro = new DateTime();
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT RETIROFECHA FROM " +
                                    " VINCULACION_TPP" +
                                    " WHERE NumVinculacion=" + NumVinculacion.ToString() +
                                    " AND RETIROCONFIRMADO='S'";
                // The fallback new DateTime() is DateTime.MinValue, so a vinculacion without a
                // confirmed retirement returns MinValue. The value round-trips through ToString
                // and DateTime.Parse in the current culture.
                FechaRetiro = DateTime.Parse((Motor.LeerEscalar(dcTemp, new DateTime())).ToString());
            }

            cnTemp.Dispose();

            return FechaRetiro;
        }

        /// <summary>
        /// Returns FECHAINI of the frequency code, or DateTime.MinValue through the same text round
        /// trip.
        /// </summary>
        public DateTime ObtenerFechaIniFrecxCodF(decimal CodFrecuencia)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            DateTime FechaRetiro;
            FechaRetiro = new DateTime();
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT FECHAINI FROM " +
                                    " FRECUENCIA_TCL" +
                                    " WHERE CODFRECUENCIA=" + CodFrecuencia.ToString();
                FechaRetiro = DateTime.Parse((Motor.LeerEscalar(dcTemp, new DateTime())).ToString());
            }

            cnTemp.Dispose();

            return FechaRetiro;
        }

        /// <summary>
        /// Returns FECHACORTE (not a field named FECHAFIN) of the frequency code, or
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ObtenerFechaFinFrecxCodF(decimal CodFrecuencia)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            DateTime FechaRetiro;
            FechaRetiro = new DateTime();
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT FECHACORTE FROM " +
                                    " FRECUENCIA_TCL" +
                                    " WHERE CODFRECUENCIA=" + CodFrecuencia.ToString();
                FechaRetiro = DateTime.Parse((Motor.LeerEscalar(dcTemp, new DateTime())).ToString());
            }

            cnTemp.Dispose();

            return FechaRetiro;
        }

        /// <summary>
        /// Returns the situation name for the code, or "".
        /// </summary>
        public Object ObtenerNombreCodSituacionLaboral(decimal CodSituacionLaboral)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object NombreSituacion;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                dcTemp.CommandText = "SELECT SITUACIONLABORAL FROM " +
                                    " SITUACIONLABORAL_TPP" +
                                    " WHERE CodSituacionLaboral=" + CodSituacionLaboral.ToString();
                NombreSituacion = Motor.LeerEscalar(dcTemp, "");
            }

            cnTemp.Dispose();

            return NombreSituacion;
        }


        /// <summary>
        /// Column order matters: the senders read the address as ItemArray[1], so EMAIL must stay
        /// second.
        /// </summary>
        public DataTable CargarEmailsRetIncap()
        {
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "SELECT NOMBRE, EMAIL FROM RETINCAPCORREO_TPP ";
                DataTable dtTemp = new DataTable();
                Motor.CargarDatos(dtTemp, dcTemp);
                return dtTemp;
            }
        }


        /// <summary>
        /// Reads subject, body and format from the CORREOPLANTILLA_TH template 'RETINCAP', fills
        /// the placeholders, and queues one message per non-null address in RETINCAPCORREO_TPP.
        /// </summary>
        public void EnviarCorreoRetIncap(string CodEmpleado, DateTime FechaRetiro, DateTime FechaIncapacidad)
        {
            string Email = "";
            string Asunto = "";
            string Cuerpo = "";
            string Formato = "";

            Asunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='RETINCAP'", "").ToString();
            Cuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='RETINCAP'", "").ToString();
            Formato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='RETINCAP'", "").ToString();
            // Placeholders are replaced literally, and dates use the current culture's short date
            // format; a placeholder missing from the template is simply left out.
            Cuerpo = Cuerpo.Replace("<CodEmpleado>", CodEmpleado);
            Cuerpo = Cuerpo.Replace("<FechaRetiro>", FechaRetiro.ToShortDateString());
            Cuerpo = Cuerpo.Replace("<FechaIncapacidad>", FechaIncapacidad.ToShortDateString());

            DataTable dt;
            dt = CargarEmailsRetIncap();

            // A row with a NULL EMAIL is skipped. Each remaining address gets its own message id
            // from the global "Correo" sequence and its own CorreoBD instance.
            foreach (DataRow dr in dt.Rows)
            {
                if (!dr.IsNull("EMAIL"))
                {
                    using (CorreoBD bd = new CorreoBD(Motor))
                    {
                        bd.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), dr.ItemArray[1].ToString(), Asunto, Cuerpo, Formato);
                    }
                }
            }
        }


        /// <summary>
        /// Same layout as CargarEmailsRetIncap, read from RETSITLABCORREO_TPP; EMAIL must stay the
        /// second column.
        /// </summary>
        public DataTable CargarEmailsRetSit()
        {
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "SELECT NOMBRE, EMAIL FROM RETSITLABCORREO_TPP ";
                DataTable dtTemp = new DataTable();
                Motor.CargarDatos(dtTemp, dcTemp);
                return dtTemp;
            }
        }


        /// <summary>
        /// Same flow as EnviarCorreoRetIncap with template 'RETSITLAB', filling only
        /// &lt;CodEmpleado&gt; and &lt;FechaRetiro&gt;.
        /// </summary>
        public void EnviarCorreoRetSit(string CodEmpleado, DateTime FechaRetiro)
        {
            string Email = "";
            string Asunto = "";
            string Cuerpo = "";
            string Formato = "";

            Asunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='RETSITLAB'", "").ToString();
            Cuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='RETSITLAB'", "").ToString();
            Formato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='RETSITLAB'", "").ToString();
            Cuerpo = Cuerpo.Replace("<CodEmpleado>", CodEmpleado);
            Cuerpo = Cuerpo.Replace("<FechaRetiro>", FechaRetiro.ToShortDateString());

            DataTable dt;
            dt = CargarEmailsRetSit();

            foreach (DataRow dr in dt.Rows)
            {
                if (!dr.IsNull("EMAIL"))
                {
                    using (CorreoBD bd = new CorreoBD(Motor))
                    {
                        bd.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), dr.ItemArray[1].ToString(), Asunto, Cuerpo, Formato);
                    }
                }
            }
        }


        /// <summary>
        /// Recipient list for the 'NOTCASOSPLANTA' notices; EMAIL must stay the second column.
        /// </summary>
        public DataTable CargarEmailsNotCasosPlanta()
        {
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "SELECT NOMBRE, EMAIL FROM NOTCASOPLANTACORREO_TPP ";
                DataTable dtTemp = new DataTable();
                Motor.CargarDatos(dtTemp, dcTemp);
                return dtTemp;
            }
        }


        /// <summary>
        /// Same flow with template 'NOTCASOSPLANTA'; it also fills the replacement employee code.
        /// </summary>
        public void EnviarCorreoNotcasosPlanta(string CodEmpleado, DateTime FechaRetiro, string CodEmpleadoReemplazo)
        {
            string Email = "";
            string Asunto = "";
            string Cuerpo = "";
            string Formato = "";

            Asunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='NOTCASOSPLANTA'", "").ToString();
            Cuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='NOTCASOSPLANTA'", "").ToString();
            Formato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='NOTCASOSPLANTA'", "").ToString();
            Cuerpo = Cuerpo.Replace("<CodEmpleado>", CodEmpleado);
            // The FechaRetiro argument fills the <FechaNovedad> placeholder.
            Cuerpo = Cuerpo.Replace("<FechaNovedad>", FechaRetiro.ToShortDateString());
            Cuerpo = Cuerpo.Replace("<CodEmpleadoReemplazo>", CodEmpleadoReemplazo);

            DataTable dt;
            dt = CargarEmailsNotCasosPlanta();

            foreach (DataRow dr in dt.Rows)
            {
                if (!dr.IsNull("EMAIL"))
                {
                    using (CorreoBD bd = new CorreoBD(Motor))
                    {
                        bd.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), dr.ItemArray[1].ToString(), Asunto, Cuerpo, Formato);
                    }
                }
            }
        }

        /// <summary>
        /// Returns FechaIngresoEmpresa of the vinculacion, or DBNull.Value as fallback, on a
        /// temporary connection.
        /// </summary>
        public Object ObtenerFechaIngresoPorVinculacion(decimal NumVinculacion)
        {


            IDbCommand dcTemp;
            IDbConnection cnTemp;
            object FechaIngreso;
            cnTemp = Motor.CrearConnection();

            using (dcTemp = Motor.CrearCommand(cnTemp))
            {

                dcTemp.CommandText = "SELECT FechaIngresoEmpresa FROM " +
                                    " Vinculacion_TPP" +
                                    " WHERE NumVinculacion = " + NumVinculacion.ToString();

                FechaIngreso = Motor.LeerEscalar(dcTemp, DBNull.Value);
            }

            cnTemp.Dispose();
            return FechaIngreso;
        }
        
        public bool ValidaLiquidacionDefinitiva(decimal NumVinculacion)
        {
            string Definitiva;
            IDbCommand dcTemp;
            using (dcTemp = Motor.CrearCommand(cnBD))
            {                
                dcTemp.CommandText = "SELECT 'X' FROM " +
                                    " LIQUIDACION_TCL" +
                                    " WHERE NumVinculacion =" + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion) +
                                    " AND CodProcedencia = 4"; //liquidacion definitiva del original
            }

             Definitiva = (Motor.LeerEscalar(dcTemp, 0)).ToString();

            // The query selects 'X' and the fallback is 0, so any text other than "0" counts as a
            // final liquidation being present.
            if (Definitiva != "0")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Método que verifica que no exista una fecha de retiro igual
        /// en otra vinculación
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="fechainicial"></param>
        /// <returns></returns>
        public string VerificarFechaRetiroExistente(decimal CodEmpleado, Object fechainicial)
        {
            // Returns the employee code as text when the employee has a vinculacion whose
            // retirofecha equals the given value, otherwise "".
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                string codEmpleado = "";
                dcTemp.CommandText = "SELECT codempleado FROM vinculacion_tpp WHERE codempleado = " + Motor.CrearParam(dcTemp, "CodEmpleado", CodEmpleado) +
                                        " AND retirofecha = " + Motor.CrearParam(dcTemp, "retirofecha", fechainicial);

                codEmpleado = (Motor.LeerEscalar(dcTemp, "")).ToString();
                return codEmpleado;
            }
        }

        /// <summary>
        /// Nombre: VerificarRetiroExistente
        /// Descripción: Método que verifica que no exista una fecha de retiro
        /// en el período señalado para una vinculación en específico
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="fechaInicio"></param>
        /// <param name="fechaFin"></param>
        /// <param name="Colectivas">Si es colectivas no se considera el Rango de fechas para la validación</param>
        /// <returns></returns>
        public string VerificarRetiroExistente(decimal NumVinculacion, Object fechaInicio, Object fechaFin, bool Colectivas)
        {
            IDbCommand dcTemp = Motor.CrearCommand(cnBD);
            string codEmpleado = "";
            // Colectivas true builds "AND (retirofecha < FechaIni) AND RETIROCONFIRMADO='S'".
            // False also accepts dates between FechaIni and FechaFin inclusive, reusing FechaIni
            // through NombreParam. A non-empty result is the employee code of a matching confirmed
            // retirement.
            dcTemp.CommandText = "SELECT codempleado FROM vinculacion_tpp WHERE NUMVINCULACION = " + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion) + 
            " AND (retirofecha < " + Motor.CrearParam(dcTemp, "FechaIni", fechaInicio) + (Colectivas ? ")" : 
            (" OR (retirofecha between " + Motor.NombreParam("FechaIni") + " AND " + 
                                    Motor.CrearParam(dcTemp, "FechaFin", fechaFin) + "))")) + " AND RETIROCONFIRMADO='S'";

            codEmpleado = (Motor.LeerEscalar(dcTemp, "")).ToString();
            return codEmpleado;
        }

        /// <summary>
        /// Método que valida la categoria de la vinculación
        /// </summary>
        /// <param name="CodCategoriaVin"></param>
        /// <returns></returns>
        public bool ValidaCategoriaVinculacion(string CodCategoriaVin)
        {
            // Each of these validators selects the literal 'X' for the code. Equals("X") is true
            // only when the scalar is that string, so the "" fallback gives false.
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "Select 'X' from VINCULACIONCATEGORIA_TPP Where CODVINCULACIONCATEGORIA = " + Motor.CrearParam(dcTemp, "CodCategoriaVin", CodCategoriaVin);
                return Motor.LeerEscalar(dcTemp, "").Equals("X") ? true : false;
            }
        }

        /// <summary>
        /// Método que valida la causa de retiro de la vinculación
        /// </summary>
        /// <param name="CodCausaRetiro"></param>
        /// <returns></returns>
        public bool ValidaCausaRetiro(string CodCausaRetiro)
        {
            // Existence check against CAUSARETIRO_TPP, using the same 'X' pattern.
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "Select 'X' from CAUSARETIRO_TPP Where CODCAUSARETIRO = " + Motor.CrearParam(dcTemp, "CodCausaRetiro", CodCausaRetiro);
                return Motor.LeerEscalar(dcTemp, "").Equals("X") ? true : false;
            }
        }

        /// <summary>
        /// Método que valida que exista el motivo de continudidad al traslado
        /// </summary>
        /// <param name="CodContinuidadMotivo"></param>
        /// <returns></returns>
        public bool ValidaContinuidadMotivo(string CodContinuidadMotivo)
        {
            // Existence check against CONTINUIDADMOTIVO_TPP.
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "Select 'X' from CONTINUIDADMOTIVO_TPP Where CODCONTINUIDADMOTIVO = " + Motor.CrearParam(dcTemp, "CodContinuidadMotivo", CodContinuidadMotivo);
                return Motor.LeerEscalar(dcTemp, "").Equals("X") ? true : false;
            }
        }

        /// <summary>
        /// Método que valida el método de vacaciones de la vinculación
        /// </summary>
        /// <param name="CodVacMetodoVin"></param>
        /// <returns></returns>
        public bool ValidaVacacionesMetodoVin(string CodVacMetodoVin)
        {
            // Existence check against VACACIONESMETODO_TCL.
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "Select 'X' from VACACIONESMETODO_TCL Where CODVACACIONESMETODO = " + Motor.CrearParam(dcTemp, "CodVacMetodoVin", CodVacMetodoVin);
                return Motor.LeerEscalar(dcTemp, "").Equals("X") ? true : false;
            }
        }


        /// <summary>
        /// Método que valida el acto administrativo de la vinculación
        /// </summary>
        /// <param name="sActoAdmin"></param>
        /// <returns></returns>
        public bool ValidaActoAministrativo(string sActoAdmin)
        {
            // Existence check against ACTOADMINISTRATIVO_TH.
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "Select 'X' from ACTOADMINISTRATIVO_TH Where CODACTOADMINISTRATIVO = " + Motor.CrearParam(dcTemp, "ActoAdmin", sActoAdmin);
                return Motor.LeerEscalar(dcTemp, "").Equals("X") ? true : false;
            }
        }


        /// <summary>
        /// method that return the FrecuenciaIni FRECUENCIA_TCL
        /// </summary>
        /// <param name="codVacacionesMetodo"></param>
        /// <returns></returns>
        public DateTime FechaIniFrecuencia(decimal codVacacionesMetodo)
        {
            // Chooses the start date based on whether the alias FRECUEPAGOXMETODOVAC has rows in
            // ALIASNUMERODET_TH. The alias text is a constant embedded in the SQL, not caller
            // input.
            string valueSelect;
            string Registro = "FRECUEPAGOXMETODOVAC";
            //se valida que el Alias exista
            Registro = Motor.LeerEscalar("SELECT DISTINCT(CODALIASNUMERO) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = '" + Registro + "'", "X").ToString();

            // With no alias rows, the fallback "X" comes back and the latest FECHAINI across all
            // frequencies is used, whatever the vacation method.
            if (Registro.Equals("X"))//No existe el registro en la tabla de ALIASNUMERODET
            {
                valueSelect = "SELECT MAX(FECHAINI) FROM FRECUENCIA_TCL";
            }
            else //Si existe el registro en la tabla de ALIASNUMERODET
            {
                // With the alias present, the vacation method is the alias entry (CODENTRADA), and
                // the mapped frequency (CODSALIDA) supplies the date.
                valueSelect = @"SELECT DISTINCT(F.fechaini) 
                         FROM VACACIONESMETODO_TCL V
                         INNER JOIN ALIASNUMERODET_TH A ON A.CODENTRADA = V.CODVACACIONESMETODO
                         INNER JOIN FRECUENCIA_TCL F ON A.CODSALIDA = F.CODFRECUENCIA
                         WHERE  A.CODALIASNUMERO = '" + Registro + @"' AND 
                                A.CODENTRADA = "+ codVacacionesMetodo.ToString();
            }

            // No result leaves the "" fallback, which DateTime.Parse rejects with a
            // FormatException.
            return DateTime.Parse((Motor.LeerEscalar(valueSelect, "")).ToString());
            
        }

        /// <summary>
        /// method that return the FrecuenciaFin FRECUENCIA_TCL
        /// </summary>
        /// <param name="codVacacionesMetodo"></param>
        /// <returns></returns>
        public DateTime FechaFinFrecuencia(decimal codVacacionesMetodo)
        {
            // Mirrors FechaIniFrecuencia for FECHAFIN: the latest end date overall without the
            // alias, or the mapped frequency's end date with it.
            string valueSelect;
            string Registro = "FRECUEPAGOXMETODOVAC";
            //se valida que el Alias exista
            Registro = Motor.LeerEscalar("SELECT DISTINCT(CODALIASNUMERO) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = '" + Registro + "'", "X").ToString();

            if (Registro.Equals("X"))//No existe el registro en la tabla de ALIASNUMERODET
            {
                valueSelect = "SELECT MAX(FECHAFIN) FROM FRECUENCIA_TCL";
            }
            else //Si existe el registro en la tabla de ALIASNUMERODET
            {
                valueSelect = @"SELECT DISTINCT(F.fechafin) 
                         FROM VACACIONESMETODO_TCL V
                         INNER JOIN ALIASNUMERODET_TH A ON A.CODENTRADA = V.CODVACACIONESMETODO
                         INNER JOIN FRECUENCIA_TCL F ON A.CODSALIDA = F.CODFRECUENCIA
                         WHERE  A.CODALIASNUMERO = '" + Registro + @"' AND 
                                A.CODENTRADA = "+codVacacionesMetodo.ToString();
            }

            return DateTime.Parse((Motor.LeerEscalar(valueSelect, "")).ToString());
        }


        /// <summary>
        /// Actualiza la fecha inicial de la liquidación a ingreso
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="FechaIniliq"></param>
        public void ActualizarFechaIngresoNomina(decimal NumVinculacion, DateTime FechaIniliq)
        {
            // Sets FechaIngresoNomina and stamps FechaModificacion in a single UPDATE, without the
            // Seguridad and Auditoria calls that Actualizar makes and without touching
            // FechaMonitoreo.
            using (IDbCommand dcup = Motor.CrearCommand(cnBD))
            {
                dcup.CommandText = @" Update Vinculacion_TPP Set FechaIngresoNomina = " + Motor.CrearParam(dcup, "Fecha") +
                                        ", FechaModificacion="+Motor.Sql.Now()+@" Where NumVinculacion = " + Motor.CrearParam(dcup, "NumVinculacion");
                Motor.ValorParam(dcup, "Fecha", FechaIniliq);
                Motor.ValorParam(dcup, "NumVinculacion", NumVinculacion);
                Motor.EjecutarNoQuery(dcup);
            }

        }

        /// <summary>
        /// Actualiza la fecha final de la liquidación a ingreso
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="FechaIniliq"></param>
        public void ActualizarFechaRetiroLiq(decimal NumVinculacion, DateTime FechaIniliq)
        {
            // Same direct UPDATE for RetiroFechaLiq, also stamping FechaModificacion.
            using (IDbCommand dcup = Motor.CrearCommand(cnBD))
            {
                dcup.CommandText = @" Update Vinculacion_TPP Set RetiroFechaLiq = " + Motor.CrearParam(dcup, "Fecha") +
                                        ", FechaModificacion="+Motor.Sql.Now()+@" Where NumVinculacion = " + Motor.CrearParam(dcup, "NumVinculacion");
                Motor.ValorParam(dcup, "Fecha", FechaIniliq);
                Motor.ValorParam(dcup, "NumVinculacion", NumVinculacion);
                Motor.EjecutarNoQuery(dcup);
            }
        }

        /// <summary>
        /// Nombre: ExisteVinculacionCruzeActiva
        /// Descripción: Método que valida si existe una vinculación cruzada
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado en la vinculación</param>
        /// <param name="NumVinculacion">Número de la vinculación</param>
        /// <param name="FechaIngresoEmpresa">Fecha de ingreso a la empresa en el modal</param>
        /// <returns>Booleano</returns>
        public bool ExisteVinculacionCruzeActiva(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIngresoEmpresa)
        {
            decimal Existe;
            Existe = 0;
            IDbCommand dcTemp;
            using (dcTemp = Motor.CrearCommand(cnBD))
            {
                // Counts other vinculaciones of the employee that have a retirement date and whose
                // span contains the given entry date. BETWEEN is inclusive: entry on 2020-03-01
                // against a span 2019-01-01 to 2020-03-01 counts as a clash.
                dcTemp.CommandText = "SELECT COUNT(*) FROM VINCULACION_TPP" +
                                        " WHERE CODEMPLEADO = " + Motor.CrearParam(dcTemp, "CodEmpleado", CodEmpleado) +
                                        " AND NUMVINCULACION <> " + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion) +
                                        " AND RETIROFECHA IS NOT NULL" +
                                        " AND " + Motor.CrearParam(dcTemp, "FechaIngresoEmpresa", FechaIngresoEmpresa) + " BETWEEN FECHAINGRESOEMPRESA AND RETIROFECHA";
            }
            Existe = decimal.Parse((Motor.LeerEscalar(dcTemp, "0")).ToString());

            if (Existe > decimal.Zero)
                return true;
            else
                return false;
        }
        

        /// <summary>
        /// Valida si tiene registros de liquidación asociado a la vinculacion
        /// </summary>
        /// <param name="NumVinculacion">Codigo de la vinculación</param>
        /// <returns>Existe o no</returns>
        public bool ValidarRegistrosLiquidacion(decimal NumVinculacion)
        {
            decimal Existe;
            Existe = 0;
            IDbCommand dcTemp;
            using (dcTemp = Motor.CrearCommand(cnBD))
            {
                // Limits the probe to one row per provider. SqlClient gets "TOP 1" and
                // OracleClient gets "AND ROWNUM=1"; any other provider runs without a limit. Any
                // non-zero result gives true.
                dcTemp.CommandText = "SELECT " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? " TOP 1 " : string.Empty) + " 1 FROM LIQUIDACION_TCL WHERE NUMVINCULACION=" + Motor.CrearParam(dcTemp, "NumVinculacion", NumVinculacion) + " " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM=1 " : string.Empty);
            }
            Existe = decimal.Parse((Motor.LeerEscalar(dcTemp, "0")).ToString());

            if (Existe > decimal.Zero)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Valida si el codigo del calendario existe en la bd
        /// </summary>
        /// <param name="dCodCalendario">Código del calendario</param>
        /// <returns>Existe o no</returns>
        public bool ObtenerCodCalendario(decimal dCodCalendario)
        {
            decimal dExisteCalend;
            dExisteCalend = 0;

            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = @"SELECT  C.CODCALENDARIO
                                                            FROM
                                                            CALENDARIO_TH  C
                                                            WHERE C.CODCALENDARIO = " + Motor.CrearParam(dcTemp, "CODCALENDARIO", dCodCalendario);
                // Returns a bool despite the name: true when the calendar code exists and reads
                // back greater than zero, so an existing code 0 still gives false.
                dExisteCalend = decimal.Parse((Motor.LeerEscalar(dcTemp, "0")).ToString());
            }

            if (dExisteCalend > decimal.Zero)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Nombre: ValidarVinculacionHistorica
        /// Descripción: Valida si la vinculación es histórica
        /// </summary>
        /// <param name="NumVinculacion">No Vinculacion</param>
        /// <returns>Existe o no</returns>
        public bool ValidarVinculacionHistorica(decimal NumVinculacion)
        {
            // True when the vinculacion has CODVINCULACIONESTADO 2 and Origen equal to
            // OrigenVinculacionHistorica.
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = @"SELECT 1 FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=" + Motor.CrearParam(dcTemp, "NUMVINCULACION", NumVinculacion)
                        + @" AND V.CODVINCULACIONESTADO=2 AND V.ORIGEN=" + Motor.CrearParam(dcTemp, "ORIGEN", VinculacionBD.OrigenVinculacionHistorica);

                return decimal.Parse((Motor.LeerEscalar(dcTemp, "0")).ToString()) == 1 ? true : false;
            }
        }

        /// <summary>
        /// Nombre: ExisteVinculacionesEnPeriodo
        /// Descripción: Método que valida si existen vinculaciones del mismo empleado en el periodo seleccionado
        /// </summary>
        public decimal ExisteVinculacionesEnPeriodo(decimal dCodEmpleado, DateTime FechaIni, DateTime FechaFin)
        {
            decimal iConteVinculaciones;
            iConteVinculaciones = 0;

            using (IDbCommand dcFechaGrado = Motor.CrearCommand(cnBD))
            {
                // Counts the employee's vinculaciones whose company entry date falls between the
                // two dates, both ends included.
                dcFechaGrado.CommandText = "SELECT COUNT(*) FROM VINCULACION_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(dcFechaGrado, "CodEmpleado") 
                    + @" AND (FECHAINGRESOEMPRESA BETWEEN " + Motor.CrearParam(dcFechaGrado, "FechaIni") + @" AND 
                        " + Motor.CrearParam(dcFechaGrado, "FechaFin") + ")";
                Motor.ValorParam(dcFechaGrado, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcFechaGrado, "FechaIni", FechaIni);
                Motor.ValorParam(dcFechaGrado, "FechaFin", FechaFin);
                iConteVinculaciones = decimal.Parse((Motor.LeerEscalar(dcFechaGrado)).ToString());
            }

            return iConteVinculaciones;
        }

        /// <summary>
        /// Actualiza vinculacion cuando es afiliacion POSESION
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="NumeroPosesion"></param>
        /// <param name="FechaPosesion"></param>
        /// <param name="FechaIngresoEmpresa"></param>
        /// <param name="PosesionCodActoAdm"></param>
        /// <param name="FechaIngresoNomina"></param>
        /// <param name="FechaRetiro"></param>
        public void ActualizarVinculacionPosesion(decimal NumVinculacion, Object NumeroPosesion, DateTime FechaPosesion, 
                                                    DateTime FechaIngresoEmpresa, object PosesionCodActoAdm, 
                                                        DateTime FechaIngresoNomina, DateTime FechaRetiro, DateTime FechaRetiroLiqu)
        {
            // Builds the UPDATE column by column. DateTime.MinValue or DBNull.Value means "leave
            // this column unchanged", and FECHAMODIFICACION is always stamped. It runs no
            // Motor.Seguridad check of its own.
            string datosSeleccionados, datosActualizados;
             
            using (IDbCommand dcUpVinc = Motor.CrearCommand(cnBD))
            {
                string pComa = ",";
                // The SET list starts with FECHAMODIFICACION so every optional column can be
                // prefixed with a comma. Example: only FechaPosesion given yields "SET
                // FECHAMODIFICACION = <now>,POSESIONFECHA = <p> WHERE NUMVINCULACION = <p>".
                dcUpVinc.CommandText = "UPDATE VINCULACION_TPP SET FECHAMODIFICACION = " + Motor.Sql.Now();
                if (FechaPosesion.ToString() != string.Empty && FechaPosesion != DateTime.MinValue)
                {
                    dcUpVinc.CommandText += pComa + "POSESIONFECHA = " + Motor.CrearParam(dcUpVinc, "PosesionFecha", FechaPosesion);
                    pComa = ",";
                }
                // RETIROFECHALIQ is written only when both FechaRetiro and FechaRetiroLiqu are
                // set; FechaRetiro itself is never written by this method.
                if(FechaRetiro.ToString() != string.Empty && FechaRetiro != DateTime.MinValue && FechaRetiroLiqu != DateTime.MinValue)
                {
                    dcUpVinc.CommandText += pComa + "RETIROFECHALIQ = " + Motor.CrearParam(dcUpVinc, "FechaRetiroLiqu", FechaRetiroLiqu);
                    pComa = ",";
                }
                if (FechaIngresoEmpresa.ToString() != string.Empty && FechaIngresoEmpresa != DateTime.MinValue)
                {
                    dcUpVinc.CommandText += pComa + "FECHAINGRESOEMPRESA = " + Motor.CrearParam(dcUpVinc, "FECHAINGRESOEMPRESA", FechaIngresoEmpresa);
                    pComa = ",";
                    // FECHAINGRESONOMINA is considered only inside the company-date branch, so a
                    // payroll date alone is ignored.
                    if (FechaIngresoNomina != DateTime.MinValue)
                    {
                        dcUpVinc.CommandText += pComa + "FECHAINGRESONOMINA = " + Motor.CrearParam(dcUpVinc, "FECHAINGRESONOMINA", FechaIngresoNomina);
                        pComa = ",";
                    }
                }
                // Object arguments are skipped only when they are exactly DBNull.Value; a null
                // reference still adds the column.
                if (PosesionCodActoAdm != DBNull.Value)
                {
                    dcUpVinc.CommandText += pComa + "POSESIONCODACTOADMINISTRATIVO = " + Motor.CrearParam(dcUpVinc, "PosesionActoAdm", PosesionCodActoAdm);
                    pComa = ",";
                }
                if (NumeroPosesion != DBNull.Value)
                {
                    dcUpVinc.CommandText += pComa + "POSESIONNUMERO = " + Motor.CrearParam(dcUpVinc, "PosesionNumero", NumeroPosesion);
                    pComa = ",";
                }
                dcUpVinc.CommandText += " WHERE NUMVINCULACION = " + Motor.CrearParam(dcUpVinc, "NumVinculacion", NumVinculacion);
                
                // Around the UPDATE, this calls the permission-checked Seleccionar, which also
                // writes an "S" audit entry. It then serializes the audit dataset's table, once
                // before and once after execution.
                this.Seleccionar(NumVinculacion);
                datosSeleccionados = this.Motor.Auditoria.SerializarJson(this.dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);

                Motor.EjecutarNoQuery(dcUpVinc);
                
                this.Seleccionar(NumVinculacion);
                datosActualizados = this.Motor.Auditoria.SerializarJson(this.dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);

                // This Pista overload records the pair without an employee code, after data first.
                Motor.Auditoria.Pista("PP", "Vinculacion", "U", datosActualizados, datosSeleccionados);
            }
        }

        /// <summary>
        /// Nombre: SeleccionarVinculacionLista
        /// Descripción: Devuelve una lista de tipo vinculacion a través del El código de empleado
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        /// <returns>lista de tipo vinculación</returns>
        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal CodEmpleado, bool validarMetodoVacaciones = false)
        {
            //**Valida si tiene el metodo de vacaciones para mostrar el select

            List<decimal> metodosVacaciones = validarMetodoVacaciones ?
            Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2").Split(',').Select(decimal.Parse).ToList() //**viene por default 2(PERIODICAS)
            : Motor.LeerConfiguracion2("CODMETVACVINLISDEF", "0, 1, 2").Split(',').Select(decimal.Parse).ToList();

            // metodosVacaciones comes from configuration CODMETVACVINLISTA (default "2") when
            // validarMetodoVacaciones is true, otherwise CODMETVACVINLISDEF (default "0, 1, 2").
            // decimal.Parse tolerates the spaces around each item, so "0, 1, 2" becomes [0, 1, 2].
            using (PPContexto DBContext = new PPContexto(this.Motor))
            {
                // Only the employee's vinculaciones whose vacation method is in that list are
                // returned, materialized before the context is disposed.
                var data = DBContext.Vinculacion_MPP.Where(x => x.CODEMPLEADO == CodEmpleado && metodosVacaciones.Contains(x.CODVACACIONESMETODO)).ToList();

                return data;
            }
        }

        /// <summary>
        /// Nombre: TraerFechaAfiliacionFondo
        /// Descripción: Método para traer la fecha de afiliación a un fondo
        /// </summary>
        /// <param name="codEntidad">Decimal con el Código del fondo</param>
        /// <param name="codEmpleado">Decimal con el Código del empleado</param>
        /// <param name="numVinculacion">Decimal con el Número de vinculación</param>
        /// <returns>El modelo del fondo del empleado</returns>
        public AfiliacionFondo_MFM TraerFechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            AfiliacionFondo_MFM pModelo = new AfiliacionFondo_MFM();
            using (PPContexto Contexto = new PPContexto(this.Motor))
            {
                // Where never yields null, so FirstOrDefault always runs; when no row matches, its
                // null replaces the pre-built empty model and the method returns null.
                var Resultado = Contexto.AfiliacionFondo_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion);
                if (Resultado != null)
                    pModelo = Resultado.FirstOrDefault();
            }

            return pModelo;
        }

        /// <summary>
        /// Nombre: AgregarAfiliacionFondo
        /// Descripción: Método para agregar la fecha de afiliación a un fondo
        /// </summary>
        /// <param name="codEntidad">Decimal con el Código del fondo</param>
        /// <param name="codEmpleado">Decimal con el Código del empleado</param>
        /// <param name="numVinculacion">Decimal con el Número de vinculación</param>
        /// <param name="fechaAfiliacion">Fecha de la afiliacion</param>
        public void AgregarAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion, DateTime fechaAfiliacion)
        {
            AfiliacionFondo_MFM pModelo = new AfiliacionFondo_MFM()
            {
                CODENTIDAD = codEntidad,
                CODEMPLEADO = codEmpleado,
                NUMVINCULACION = numVinculacion,
                FECHAAFILIACION = fechaAfiliacion
            };

            using (PPContexto Contexto = new PPContexto(this.Motor))
            {
                if (pModelo != null)
                {
                    // Upsert keyed by entity, employee and vinculacion: a new row is added when
                    // none exists, otherwise the tracked row's FECHAAFILIACION is changed, and
                    // SaveChanges persists either case.
                    var Resultado = Contexto.AfiliacionFondo_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion).FirstOrDefault();
                    if (Resultado == null)
                        Contexto.AfiliacionFondo_MFM.Add(pModelo);
                    else
                        Resultado.FECHAAFILIACION = fechaAfiliacion;

                    Contexto.SaveChanges();
                }
            }
        }


        /// <summary>
        /// Nombre: ObtenerNumvinculacion
        /// Descripción: Metodo para obtener la vinculacion actual a traves de el codEmpleado
        /// </summary>
        /// <param name="CodEmpleado">Parametro Decimal con el Codigo del Empleado</param>
        /// <returns></returns>
        public decimal ObtenerNumvinculacion(decimal CodEmpleado)
        {
            IDbCommand dcTemp;
            IDbConnection cnTemp;
            decimal NumVinculacion;
            cnTemp = Motor.CrearConnection();
            using (dcTemp = Motor.CrearCommand(cnTemp))
            {
                // The employee code is written as a literal through Motor.Sql.Numero. The result
                // is a state-1 NumVinculacion, with 0 as fallback.
                dcTemp.CommandText = "SELECT NumVinculacion FROM " +
                                    " Vinculacion_TPP" +
                                    " WHERE CodEmpleado =" + Motor.Sql.Numero(CodEmpleado) + " and CodVinculacionestado = 1";
                NumVinculacion = decimal.Parse((Motor.LeerEscalar(dcTemp, 0)).ToString());
            }

            cnTemp.Dispose();

            return NumVinculacion;
        }

        public List<Vinculacion_E> Filtro(Vinculacion_MPP Modelo)
        {
            decimal CodEmpleado = 0;

            //** Obtenemos el código de empleado. Pues cuando se busca por Vinculación solo se necesita el codigo de empleado
            if (Modelo.NUMVINCULACION > 0)
            {
                using (VinculacionBD bd = new VinculacionBD(this.Motor))
                {
                    CodEmpleado = bd.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }
            }

            // Projects the Vinculacion_MUVPP view into a distinct shape. The filters below are
            // added only for model fields that hold a non-default value, and nothing runs until
            // ToList.
            var Registro = BDContexto.Vinculacion_MUVPP.Select(v => new
            {
                v.CODEMPLEADO,
                v.NUMVINCULACION,
                EMPLEADONOMBRE = v.EMPLEADO,
                v.FECHAINGRESONOMINA,
                v.FECHAINGRESOEMPRESA,
                CATEGORIA = v.VINCULACIONCATEGORIA,
                ESTADOVINCU = v.VINCULACIONESTADO,
                v.CALENDARIO,
                VACACIONES = v.VACACIONESMETODO,
                FECHARETIRO = v.RETIROFECHA,
                v.CODVINCULACIONCATEGORIA,
                v.CODCALENDARIO,
                v.CODVACACIONESMETODO,
                v.CODVINCULACIONESTADO,
                v.RETIROCONFIRMADO,
                ORIGEN = v.OPCIONES
            }).Distinct();

            // Zero means "don't filter" for the numeric codes.
            if (Modelo.CODEMPLEADO > 0) { Registro = Registro.Where(m => m.CODEMPLEADO == Modelo.CODEMPLEADO); }
            if (Modelo.CODVINCULACIONCATEGORIA > 0) { Registro = Registro.Where(m => m.CODVINCULACIONCATEGORIA == Modelo.CODVINCULACIONCATEGORIA); }
            // A date filter is added only when the date is not DateTime.MinValue, the default of
            // an unset DateTime.
            if (Validar.EsFecha(Modelo.FECHAINGRESONOMINA.ToShortDateString()) && Modelo.FECHAINGRESONOMINA != DateTime.MinValue) { Registro = Registro.Where(m => m.FECHAINGRESONOMINA == Modelo.FECHAINGRESONOMINA); }
            if (Validar.EsFecha(Modelo.FECHAINGRESOEMPRESA.ToShortDateString()) && Modelo.FECHAINGRESOEMPRESA != DateTime.MinValue) { Registro = Registro.Where(m => m.FECHAINGRESOEMPRESA == Modelo.FECHAINGRESOEMPRESA); }
            if (Modelo.CODCALENDARIO != decimal.Zero) { Registro = Registro.Where(m => m.CODCALENDARIO == Modelo.CODCALENDARIO); }
            if (Modelo.CODVACACIONESMETODO != decimal.Zero) { Registro = Registro.Where(m => m.CODVACACIONESMETODO == Modelo.CODVACACIONESMETODO); }
            if (Modelo.CODVINCULACIONESTADO != decimal.Zero) { Registro = Registro.Where(m => m.CODVINCULACIONESTADO == Modelo.CODVINCULACIONESTADO); }
            // RETIROCONFIRMADO is a char whose default '\0' means "no filter"; otherwise both
            // sides are compared as strings.
            if (!Modelo.RETIROCONFIRMADO.ToString().Equals("\0")) { Registro = Registro.Where(m => m.RETIROCONFIRMADO.ToString() == Modelo.RETIROCONFIRMADO.ToString()); }
            if (Modelo.esHistorico) { Registro = Registro.Where(m => m.ORIGEN == Modelo.CODVINCULACIONESTADO); }

            // The query runs at ToList, and the rows are then mapped in memory to Vinculacion_E;
            // the state name goes to ESTAOO.
            List<Vinculacion_E> _lista = Registro.ToList().Select(x => new Vinculacion_E()
            {
                EMPLEADO = x.EMPLEADONOMBRE,
                NUMVINCULACION = x.NUMVINCULACION,
                CODEMPLEADO = x.CODEMPLEADO,
                FECHAINGRESONOMINA = x.FECHAINGRESONOMINA,
                FECHAINGRESOEMPRESA = x.FECHAINGRESOEMPRESA,
                CATEGORIA = x.CATEGORIA,
                ESTAOO = x.ESTADOVINCU,
                CALENDARIO = x.CALENDARIO,
                VACACIONES = x.VACACIONES,
                RETIROFECHA = x.FECHARETIRO
            }).ToList();

            return _lista;
        }


        /// <summary>
        /// Nombre: ObtenerUltimaVinculacion
        /// Descripción: Método para obtener el valor máximo de la vinculación
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public string ObtenerUltimaVinculacion(decimal CodEmpleado)
        {
            // Returns the NumVinculacion whose FechaIngresoNomina is the employee's latest. The
            // code is formatted into the SQL twice through string.Format. If several rows share
            // that date, the database's row order decides which one is returned.
            string query = string.Format(@"Select NumVinculacion From Vinculacion_TPP Where CodEmpleado={0} 
                AND FechaIngresoNomina=(SELECT MAX(FECHAINGRESONOMINA) From Vinculacion_TPP Where CodEmpleado={1})", CodEmpleado, CodEmpleado);

            // Uses "" as fallback, so an employee without vinculaciones yields an empty string.
            string Resultado = Motor.LeerEscalar(query, "").ToString();
            return Resultado;
        }

        /// <summary>
        /// Nombre: ObtenerCredencialesLdap
        /// Descripción: Método que trae las credenciales que se utilizaran para conectarse a LDAP
        /// </summary>
        /// <returns>Modelo con las credenciales</returns>
        public UsuarioLdap_MPP ObtenerCredencialesLdap()
        {
            using (IDbCommand dcTemp = Motor.CrearCommand(cnBD))
            {
                dcTemp.CommandText = "SELECT CADENACONEXIONLDAP, USUARIOBDLDAP, CLAVEBDLDAP, TIPOBDLDAP, PROVEEDORBDLDAP FROM CONFIGURACIONLDAP_TH";
                object Resultado = Motor.LeerEscalar(dcTemp, "");
            }

            var CredencialesLdap = new UsuarioLdap_MPP();

            return CredencialesLdap;
        }
    }    
}
