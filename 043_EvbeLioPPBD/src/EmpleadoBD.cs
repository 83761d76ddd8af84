/*
 * Reads and writes rows of Empleado_TPP and loads related vinculación, payroll, fund, tax and
 * image data into DataSets that callers read through properties. The constructor builds one set of
 * parameterized ADO.NET commands and adapters on a single connection, and the methods reuse them.
 * Most write methods fill a command's parameters, reread the row through Seleccionar(decimal,
 * bool) into dsEmpleadoAuditoria around the command, and pass that JSON to Motor.Auditoria.Pista
 * as current and previous values. When configuration 6424 equals "S", the longer Insertar
 * overload, Actualizar, ActualizarSSO and Borrar also store an EmpleadoActualizacion_MPP row
 * through PPContexto. Each loader replaces dsDatos with a new DataSet, so only the table of the
 * most recent loader can be read.
 */
namespace EvbeLio.PP.BD
{
    #region

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PP.BD.Contexto;
    using EvbeLio.PP.Modelo;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using ValidacionEmpleado_MPP = FendaNo.Modelo.PE.ValidacionEmpleado_MVPP;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;
using static FendaNo.Comun.NumeroExtension;

    #endregion

    /// <summary>
    /// Keeps one long-lived set of command objects that every call reuses by setting parameters or
    /// text. Two calls on the same instance must therefore not run at the same time, since one
    /// could overwrite the other's parameters or command text before it runs.
    /// </summary>
    public class EmpleadoBD : BaseBD
    {
        /// <summary>
        /// Representa a tabla Empleado_TPP
        /// </summary>
        private EmpleadoDs dsEmpleado;
        /// <summary>
        /// Filled only by Seleccionar(decimal, bool). The write methods serialize its Empleado_TPP
        /// table as before and after images, so audit rereads never change the dsEmpleado table a
        /// caller reads through DataSource.
        /// </summary>
        private EmpleadoDs dsEmpleadoAuditoria;

        /// <summary>
        /// Besides running the insert, its parameter values are read back by
        /// CrearEmpleadoActualizacion when that method receives an empty current value.
        /// </summary>
        private IDbCommand dcIns;

        /// <summary>
        /// Full-row update keyed by CodEmpleado. The constructor lists the columns it leaves out.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Writes only UrlSSO. ActualizarSSO uses it.
        /// </summary>
        private IDbCommand dcUpdSSO;

        private IDbCommand dcDel;

        /// <summary>
        /// Single-row select by CodEmpleado. Both Seleccionar overloads run it through daDatos.
        /// </summary>
        private IDbCommand dcSel;

        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Changes only CodEstadoEmpleado. ActualizarCodEstadoEmpleado uses it.
        /// </summary>
        private IDbCommand dcUpdEstadoEmpleado;

        /// <summary>
        /// Shared by daDatosEmpleado and daDatosImagenEmpleado, so either adapter runs whatever
        /// text was assigned to it last.
        /// </summary>
        private IDbCommand dcSelEmpleado;

        // Propiedad para agregar Procedimiento 
        private IDbCommand dcProcedimiento;
        // Propiedad para agregar Porcentaje 
        private IDbCommand dcPorcentaje;

        /// <summary>
        /// Runs the fund query that CargarFondos assigns on each call.
        /// </summary>
        private IDbCommand dcSelFondosEmpleado;

        /// <summary>
        /// Runs the query that DatosTributarios assigns on each call.
        /// </summary>
        private IDbCommand dcSelTributario;

        /// <summary>
        /// Every field command is created on this one connection.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Adapter over dcSel. The target dataset is chosen per CargarDatos call: dsEmpleado in
        /// Seleccionar(decimal), dsEmpleadoAuditoria in Seleccionar(decimal, bool).
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Fills the DatosEmpleado table for both SeleccionarDatosEmpleado and
        /// CargarFiltroEmpleado(string).
        /// </summary>
        private IDbDataAdapter daDatosEmpleado;
        private IDbDataAdapter daDatosFondos;
        private IDbDataAdapter daDatosTributarios;
        // Propiedad para agregar Procedimiento 
        private IDbDataAdapter daProcedimiento;
        // Propiedad para agregar Porcentaje 
        private IDbDataAdapter daPorcentaje;
        /// <summary>
        /// Built on dcSelEmpleado as well, not on a command of its own.
        /// </summary>
        private IDbDataAdapter daDatosImagenEmpleado;

        // Dataset para llenar el grid de nuevo
        public DataSet dsFiltro;
        /// <summary>
        /// When true, Seleccionar(decimal) skips the general Empleado read permission. The
        /// per-employee PermisoEmpleado check still runs.
        /// </summary>
        public bool esConsultaHumanoEL = false; 
        
        private IDbDataAdapter daFiltro;
        private DataTable dtFiltroDinamico;
        /// <summary>
        /// Replaced by a new DataSet at the start of every loader, so it holds only the table of
        /// the latest loader. It is null until the first loader runs.
        /// </summary>
        private DataSet dsDatos;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Recibe de parámetro el motor de base datos</param>
        public EmpleadoBD(Motor MotorBD)
            : base(MotorBD)
        {
            this.dsEmpleado = new EmpleadoDs();
            this.dsEmpleadoAuditoria = new EmpleadoDs();

            // Motor.CrearParam registers a named parameter on its command and returns the
            // placeholder text that is spliced into the SQL. ValorParam later sets values by those
            // same names, so the name given to CrearParam and the one given to ValorParam must
            // match exactly.
            this.cnBD = Motor.CrearConnection();
            this.dcIns = Motor.CrearCommand(cnBD);
            this.dcUpd = Motor.CrearCommand(cnBD);
            this.dcUpdSSO = Motor.CrearCommand(cnBD);
            this.dcDel = Motor.CrearCommand(cnBD);
            this.dcSel = Motor.CrearCommand(cnBD);
            this.dcSelEmpleado = Motor.CrearCommand(cnBD);

            //Propiedad para agregar Procedimiento 
            this.dcProcedimiento = Motor.CrearCommand(cnBD);
            //Propiedad para agregar Porcentaje 
            this.dcPorcentaje = Motor.CrearCommand(cnBD);
            this.dcSelFondosEmpleado = Motor.CrearCommand(cnBD);
            this.dcSelTributario = Motor.CrearCommand(cnBD);

            this.dcUpdEstadoEmpleado = Motor.CrearCommand(cnBD);

            // A single adapter serves both Seleccionar overloads. Only the dataset passed to
            // CargarDatos differs between them.
            this.daDatos = Motor.CrearDataAdapter(this.dcSel);
            this.daDatosEmpleado = Motor.CrearDataAdapter(this.dcSelEmpleado);

            //Propiedad para agregar Procedimiento 
            this.daProcedimiento = Motor.CrearDataAdapter(this.dcProcedimiento);
            //Propiedad para agregar Porcentaje 
            this.daPorcentaje = Motor.CrearDataAdapter(this.dcPorcentaje);
            this.daDatosFondos = Motor.CrearDataAdapter(this.dcSelFondosEmpleado);
            this.daDatosTributarios = Motor.CrearDataAdapter(this.dcSelTributario);


            // Uses the same command as daDatosEmpleado. The image loader and the detail loaders
            // differ only in the text they assign before loading.
            this.daDatosImagenEmpleado = Motor.CrearDataAdapter(this.dcSelEmpleado);

            // The column list and the VALUES list run in the same order. A new column must be
            // added at the same position in both lists and given a value in both Insertar
            // overloads, which each set every parameter. Date columns are created with
            // DbType.Date.
            this.dcIns.CommandText = "Insert into Empleado_TPP(CodEmpleado,Nombre1,Nombre2,Apellido1,Apellido2,CodProfesion,Direccion,Telefono,Sexo,Libreta,Distrito,CodEstadoCivil,NumDocumento,CodEstadoEmpleado,FechaNacimiento,CodCiudadNacimiento,CodTipoDocumento,LibretaClase,CodCiudadResidencia,GrupoSanguineo,CodCiudadExpedicion,CodAccesoGrupo,FechaCambio,FechaInsercion,CodPaisNacionalidad,EMail,EMailPersonal, CodNivelEducacion,CodEtnia,Clave,Activo,Cambiar,UsuarioLDAP,Movil,FechaExpDocumento,CabezaDeHogar,CodDireccion, CodGeneroEmpleado, codTipoDiscapacidad, codSubTipoDiscapacidad, Observacion, FechaCabezaDeFamilia,FechaTipoDiscapacidad, FechaDiscapacidad, FechaGenero, ActivoSSO, URLSSO, ActualizarDatos) values(" + Motor.CrearParam(this.dcIns, "CodEmpleado") + "," + Motor.CrearParam(this.dcIns, "Nombre1") + "," + Motor.CrearParam(this.dcIns, "Nombre2") + "," + Motor.CrearParam(this.dcIns, "Apellido1") + "," + Motor.CrearParam(this.dcIns, "Apellido2") + "," + Motor.CrearParam(this.dcIns, "CodProfesion") + "," + Motor.CrearParam(this.dcIns, "Direccion") + "," + Motor.CrearParam(this.dcIns, "Telefono") + "," + Motor.CrearParam(this.dcIns, "Sexo") + "," + Motor.CrearParam(this.dcIns, "Libreta") + "," + Motor.CrearParam(this.dcIns, "Distrito") + "," + Motor.CrearParam(this.dcIns, "CodEstadoCivil") + "," + Motor.CrearParam(this.dcIns, "NumDocumento") + "," + Motor.CrearParam(this.dcIns, "CodEstadoEmpleado") + "," + Motor.CrearParam(this.dcIns, "FechaNacimiento", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "CodCiudadNacimiento") + "," + Motor.CrearParam(this.dcIns, "CodTipoDocumento") + "," + Motor.CrearParam(this.dcIns, "LibretaClase") + "," + Motor.CrearParam(this.dcIns, "CodCiudadResidencia") + "," + Motor.CrearParam(this.dcIns, "GrupoSanguineo") + "," + Motor.CrearParam(this.dcIns, "CodCiudadExpedicion") + "," + Motor.CrearParam(this.dcIns, "CodAccesoGrupo") + "," + Motor.CrearParam(this.dcIns, "FechaCambio", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "FechaInsercion", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "CodPaisNacionalidad") + "," + Motor.CrearParam(this.dcIns, "EMail") + "," + Motor.CrearParam(this.dcIns, "EMailPersonal") + "," + Motor.CrearParam(this.dcIns, "CodNivelEducacion") + "," + Motor.CrearParam(this.dcIns, "CodEtnia") + "," + Motor.CrearParam(this.dcIns, "Clave") + "," + Motor.CrearParam(this.dcIns, "Activo") + "," + Motor.CrearParam(this.dcIns, "Cambiar") + "," + Motor.CrearParam(this.dcIns, "UsuarioLDAP") + "," + Motor.CrearParam(this.dcIns, "Movil") + "," + Motor.CrearParam(this.dcIns, "FechaExpDocumento", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "CabezaDeHogar") + "," + Motor.CrearParam(this.dcIns, "CodDireccion") + "," + Motor.CrearParam(this.dcIns, "CodGeneroEmpleado") + "," + Motor.CrearParam(this.dcIns, "codTipoDiscapacidad")+ "," + Motor.CrearParam(this.dcIns, "codSubTipoDiscapacidad") + "," + Motor.CrearParam(this.dcIns, "Observacion") + "," +
Motor.CrearParam(this.dcIns, "FechaCabezaDeFamilia", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "FechaTipoDiscapacidad", DbType.Date)  + "," + Motor.CrearParam(this.dcIns, "FechaDiscapacidad", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "FechaGenero", DbType.Date) + "," + Motor.CrearParam(this.dcIns, "ActivoSSO") + "," + Motor.CrearParam(this.dcIns, "URLSSO") + "," + Motor.CrearParam(this.dcIns, "ActualizarDatos") + ")";

            // Leaves FechaInsercion, Clave, UsuarioLDAP, CodDireccion, ActivoSSO, URLSSO and
            // ActualizarDatos untouched. Actualizar therefore keeps the values those columns got
            // at insert time or from the other update commands.
            this.dcUpd.CommandText = "Update Empleado_TPP	set	Nombre1=" + Motor.CrearParam(this.dcUpd, "Nombre1") + ",Nombre2=" + Motor.CrearParam(this.dcUpd, "Nombre2") + ",Apellido1=" + Motor.CrearParam(this.dcUpd, "Apellido1") + ",Apellido2=" + Motor.CrearParam(this.dcUpd, "Apellido2") + ",CodProfesion=" + Motor.CrearParam(this.dcUpd, "CodProfesion") + ",Direccion=" + Motor.CrearParam(this.dcUpd, "Direccion") + ",Telefono=" + Motor.CrearParam(this.dcUpd, "Telefono") + ",Sexo=" + Motor.CrearParam(this.dcUpd, "Sexo") + ",Libreta=" + Motor.CrearParam(this.dcUpd, "Libreta") + ",Distrito=" + Motor.CrearParam(this.dcUpd, "Distrito") + ",CodEstadoCivil=" + Motor.CrearParam(this.dcUpd, "CodEstadoCivil") + ",NumDocumento=" + Motor.CrearParam(this.dcUpd, "NumDocumento") + ",CodEstadoEmpleado=" + Motor.CrearParam(this.dcUpd, "CodEstadoEmpleado") + ",FechaNacimiento=" + Motor.CrearParam(this.dcUpd, "FechaNacimiento", DbType.Date) + ",CodCiudadNacimiento=" + Motor.CrearParam(this.dcUpd, "CodCiudadNacimiento") + ",CodTipoDocumento=" + Motor.CrearParam(this.dcUpd, "CodTipoDocumento") + ",LibretaClase=" + Motor.CrearParam(this.dcUpd, "LibretaClase") + ",CodCiudadResidencia=" + Motor.CrearParam(this.dcUpd, "CodCiudadResidencia") + ",GrupoSanguineo=" + Motor.CrearParam(this.dcUpd, "GrupoSanguineo") + ",CodCiudadExpedicion=" + Motor.CrearParam(this.dcUpd, "CodCiudadExpedicion") + ",CodAccesoGrupo=" + Motor.CrearParam(this.dcUpd, "CodAccesoGrupo") + ",FechaCambio=" + Motor.CrearParam(this.dcUpd, "FechaCambio", DbType.Date) + ",CodPaisNacionalidad=" + Motor.CrearParam(this.dcUpd, "CodPaisNacionalidad") + ",EMail=" + Motor.CrearParam(this.dcUpd, "EMail") + ",EMailPersonal=" + Motor.CrearParam(this.dcUpd, "EMailPersonal") + ",CodNivelEducacion=" + Motor.CrearParam(this.dcUpd, "CodNivelEducacion") + ",CodEtnia=" + Motor.CrearParam(this.dcUpd, "CodEtnia") + ",Activo=" + Motor.CrearParam(this.dcUpd, "Activo") + ",Cambiar=" + Motor.CrearParam(this.dcUpd, "Cambiar") + ",Movil=" + Motor.CrearParam(this.dcUpd, "Movil") + ",CabezaDeHogar=" + Motor.CrearParam(this.dcUpd, "CabezaDeHogar") + ",FechaExpDocumento=" + Motor.CrearParam(this.dcUpd, "FechaExpDocumento", DbType.Date) + ",CodGeneroEmpleado=" + Motor.CrearParam(this.dcUpd, "CodGeneroEmpleado") + ",codTipoDiscapacidad = " + Motor.CrearParam(this.dcUpd, "codTipoDiscapacidad") + ",codSubTipoDiscapacidad = " + Motor.CrearParam(this.dcUpd, "codSubTipoDiscapacidad") + ",Observacion = " + Motor.CrearParam(this.dcUpd, "Observacion") + ",FechaCabezaDeFamilia = " + Motor.CrearParam(this.dcUpd, "FechaCabezaDeFamilia", DbType.Date) + ",FechaTipoDiscapacidad = " + Motor.CrearParam(this.dcUpd, "FechaTipoDiscapacidad", DbType.Date) + ",FechaDiscapacidad = " + Motor.CrearParam(this.dcUpd, "FechaDiscapacidad", DbType.Date) + ",FechaGenero = " + Motor.CrearParam(this.dcUpd, "FechaGenero", DbType.Date) + " where  CodEmpleado=" + Motor.CrearParam(this.dcUpd, "CodEmpleado");

            this.dcUpdSSO.CommandText = "Update Empleado_TPP	set	UrlSSO = " + Motor.CrearParam(this.dcUpdSSO, "UrlSSO") + " where  CodEmpleado=" + Motor.CrearParam(this.dcUpdSSO, "CodEmpleado");

            this.dcDel.CommandText = "Delete from Empleado_TPP	 where  CodEmpleado=" + Motor.CrearParam(this.dcDel, "CodEmpleado");

            // Selects the row behind DataSource and behind every audit snapshot. It does not read
            // UsuarioLDAP, ActivoSSO, URLSSO or ActualizarDatos, so snapshots taken through it
            // never contain those columns.
            this.dcSel.CommandText = "Select CodEmpleado,Nombre1,Nombre2,Apellido1,Apellido2,CodProfesion,Direccion,Telefono,Sexo,Libreta,Distrito,CodEstadoCivil,NumDocumento,CodEstadoEmpleado,FechaNacimiento,CodCiudadNacimiento,CodTipoDocumento,LibretaClase,CodCiudadResidencia,GrupoSanguineo,CodCiudadExpedicion,CodAccesoGrupo,FechaCambio,FechaInsercion,CodPaisNacionalidad,EMail, EMailPersonal, CodNivelEducacion,CodEtnia,Clave,Activo,Cambiar,Movil,FechaExpDocumento,Coddireccion, CabezaDeHogar,CodGeneroEmpleado,codTipoDiscapacidad,codSubTipoDiscapacidad,Observacion,FechaCabezaDeFamilia,FechaTipoDiscapacidad,FechaDiscapacidad,FechaGenero from Empleado_TPP  where CodEmpleado=" + Motor.CrearParam(this.dcSel, "CodEmpleado");

            // There is no fixed text. SeleccionarDatosEmpleado, ImagenEmpleado, CargarImagen and
            // CargarFiltroEmpleado(string) each assign it right before loading.
            this.dcSelEmpleado.CommandText = "";

            this.dcUpdEstadoEmpleado.CommandText = "	Update Empleado_TPP	set	CodEstadoEmpleado=" + Motor.CrearParam(dcUpdEstadoEmpleado, "CodEstadoEmpleado") + " where	CodEmpleado=" + Motor.CrearParam(dcUpdEstadoEmpleado, "CodEmpleado");

            dtFiltroDinamico = new DataTable();
        }


        /// <summary>
        /// Liberacion de los recursos.
        /// </summary>
        /// <param name="disposing">Indica el origen de la liberacion</param>
        protected override void Dispose(bool disposing)
        {
            // With disposing true, the connection, dsEmpleado, the listed commands and the filter
            // table are disposed. The nulling below runs in both cases, so any later call that
            // reaches one of the nulled fields throws NullReferenceException.
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsEmpleado.Dispose();

                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcUpdSSO.Dispose();
                this.dcDel.Dispose();
                this.dcSel.Dispose();
                this.dcUpdEstadoEmpleado.Dispose();
                this.dtFiltroDinamico.Dispose();
                this.dcSelEmpleado.Dispose();
                this.dcSelFondosEmpleado.Dispose();
            }

            this.cnBD = null;
            this.dsEmpleado = null;

            this.dcIns = null;

            this.dcUpd = null;
            this.dcUpdSSO = null;

            this.dcDel = null;

            this.dcSel = null;
            this.dcUpdEstadoEmpleado = null;
            this.dtFiltroDinamico = null;
            this.dcSelEmpleado = null;
            this.dcSelFondosEmpleado = null;

            // Runs last, so BaseBD cleans up after this class has released its own fields.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Obtiene el codigo del empleado apartir de el numero de documento
        /// </summary> 
        public decimal ObtenerCodEmpleado(decimal Empleado)
        {
            // Looks the employee up by document number, not by code. The decimal argument is
            // turned into text and compared with NUMDOCUMENTO, and only a row with
            // CODESTADOEMPLEADO 1 counts.
            using (var cto = new PPContexto(Motor))
            {
                var empleado = cto.Empleado_MPP.FirstOrDefault(x => (x.NUMDOCUMENTO == Empleado.ToString()) && (x.CODESTADOEMPLEADO == 1));
                // With no matching row the result is 0. When several rows match, FirstOrDefault
                // takes one without any ordering.
                return empleado != null ? empleado.CODEMPLEADO :0 ;
            }
        }

        /// <summary>
        /// Inserta un registro en Empleado_TPP
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='CodEmpleado'>Parametro CodEmpleado de tipo decimal</param>
        /// <param name='Nombre1'>Parametro Nombre1 de tipo string</param>
        /// <param name='Nombre2'>Parametro Nombre2 de tipo string</param>
        /// <param name='Apellido1'>Parametro Apellido1 de tipo string</param>
        /// <param name='Apellido2'>Parametro Apellido2 de tipo string</param>
        /// <param name='CodProfesion'>Parametro CodProfesion</param>
        /// <param name='Direccion'>Parametro Direccion de tipo string</param>
        /// <param name='Telefono'>Parametro Telefono de tipo decimal</param>
        /// <param name='Sexo'>Parametro Sexo de tipo string</param>
        /// <param name='Libreta'>Parametro Libreta de tipo string</param>
        /// <param name='Distrito'>Parametro Distrito de tipo string</param>
        /// <param name='CodEstadoCivil'>Parametro CodEstadoCivil de tipo decimal</param>
        /// <param name='NumDocumento'>Parametro NumDocumento de tipo string</param>
        /// <param name='CodEstadoEmpleado'>Parametro CodEstadoEmpleado de tipo decimal</param>
        /// <param name='FechaNacimiento'>Parametro FechaNacimiento de tipo DateTime</param>
        /// <param name='CodCiudadNacimiento'>Parametro CodCiudadNacimiento de tipo decimal</param>
        /// <param name='CodTipoDocumento'>Parametro CodTipoDocumento de tipo decimal</param>
        /// <param name='LibretaClase'>Parametro LibretaClase de tipo string</param>
        /// <param name='CodCiudadResidencia'>Parametro CodCiudadResidencia de tipo decimal</param>
        /// <param name='GrupoSanguineo'>Parametro GrupoSanguineo de tipo string</param>
        /// <param name='CodCiudadExpedicion'>Parametro CodCiudadExpedicion de tipo decimal</param>
        /// <param name='CodAccesoGrupo'>Parametro CodAccesoGrupo de tipo decimal</param>
        /// <param name='FechaCambio'>Parametro FechaCambio de tipo DateTime</param>
        /// <param name='FechaInsercion'>Parametro FechaInsercion de tipo DateTime</param>
        /// <param name='CodPaisNacionalidad'>Parametro CodPaisNacionalidad de tipo decimal</param>
        /// <param name='EMail'>Parametro EMail de tipo string</param>
        /// <param name='EMailPersonal'>Parametro EMail de tipo string</param>
        /// <param name='CodNivelEducacion'>Parametro CodNivelEducacion de tipo string</param>
        /// <param name='CodEtnia'>Parametro CodEtnia de tipo decimal</param>
        /// <param name='Origen'>Parametro Origen de tipo string</param>
        /// <param name='Movil'>Parametro Movil de tipo string</param>
        /// <param name='FechaExpDocumento'>Parametro FechaExpDocumento de tipo DateTime</param>
        /// <param name='CodGeneroEmpleado'>Parametro CodGeneroEmpleado de tipo decimal</param>
        public void Insertar(
            decimal CodEmpleado,
            string Nombre1,
            object Nombre2,
            string Apellido1,
            object Apellido2,
            object CodProfesion,
            string Direccion,
            object Telefono,
            string Sexo,
            object Libreta,
            object Distrito,
            decimal CodEstadoCivil,
            string NumDocumento,
            decimal CodEstadoEmpleado,
            DateTime FechaNacimiento,
            decimal CodCiudadNacimiento,
            decimal CodTipoDocumento,
            object LibretaClase,
            decimal CodCiudadResidencia,
            string GrupoSanguineo,
            decimal CodCiudadExpedicion,
            object CodAccesoGrupo,
            object FechaCambio,
            DateTime FechaInsercion,
            decimal CodPaisNacionalidad,
            object EMail,
            object EMailPersonal,
            object CodNivelEducacion,
            decimal CodEtnia,
            object Clave,
            string Activo,
            string Cambiar,
            object UsuarioLDAP,
            string Origen,
            object Movil,
            object FechaExpDocumento,
            decimal CodGeneroEmpleado
        )
        {
            // The insert permission check runs before any parameter is set.
            this.Motor.Seguridad.Permiso("Empleado", "I");
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcIns, "Nombre1", Nombre1);
            this.Motor.ValorParam(this.dcIns, "Nombre2", Nombre2);
            this.Motor.ValorParam(this.dcIns, "Apellido1", Apellido1);
            this.Motor.ValorParam(this.dcIns, "Apellido2", Apellido2);
            this.Motor.ValorParam(this.dcIns, "CodProfesion", CodProfesion);
            this.Motor.ValorParam(this.dcIns, "Direccion", Direccion);
            this.Motor.ValorParam(this.dcIns, "Telefono", Telefono);
            this.Motor.ValorParam(this.dcIns, "Sexo", Sexo);
            this.Motor.ValorParam(this.dcIns, "Libreta", Libreta);
            this.Motor.ValorParam(this.dcIns, "Distrito", Distrito);
            this.Motor.ValorParam(this.dcIns, "CodEstadoCivil", CodEstadoCivil);
            this.Motor.ValorParam(this.dcIns, "NumDocumento", NumDocumento);
            this.Motor.ValorParam(this.dcIns, "CodEstadoEmpleado", CodEstadoEmpleado);
            this.Motor.ValorParam(this.dcIns, "FechaNacimiento", FechaNacimiento);
            this.Motor.ValorParam(this.dcIns, "CodCiudadNacimiento", CodCiudadNacimiento);
            this.Motor.ValorParam(this.dcIns, "CodTipoDocumento", CodTipoDocumento);
            this.Motor.ValorParam(this.dcIns, "LibretaClase", LibretaClase);
            this.Motor.ValorParam(this.dcIns, "CodCiudadResidencia", CodCiudadResidencia);
            this.Motor.ValorParam(this.dcIns, "GrupoSanguineo", GrupoSanguineo);
            this.Motor.ValorParam(this.dcIns, "CodCiudadExpedicion", CodCiudadExpedicion);
            this.Motor.ValorParam(this.dcIns, "CodAccesoGrupo", CodAccesoGrupo);
            this.Motor.ValorParam(this.dcIns, "FechaCambio", FechaCambio);
            this.Motor.ValorParam(this.dcIns, "FechaInsercion", FechaInsercion);
            this.Motor.ValorParam(this.dcIns, "CodPaisNacionalidad", CodPaisNacionalidad);
            this.Motor.ValorParam(this.dcIns, "EMail", EMail);
            this.Motor.ValorParam(this.dcIns, "EMailPersonal", EMailPersonal);
            this.Motor.ValorParam(this.dcIns, "CodNivelEducacion", CodNivelEducacion);
            this.Motor.ValorParam(this.dcIns, "CodEtnia", CodEtnia);
            this.Motor.ValorParam(this.dcIns, "Clave", Clave);
            this.Motor.ValorParam(this.dcIns, "Activo", Activo);
            this.Motor.ValorParam(this.dcIns, "Cambiar", Cambiar);
            this.Motor.ValorParam(this.dcIns, "UsuarioLDAP", UsuarioLDAP);
            this.Motor.ValorParam(this.dcIns, "Movil", Movil);
            this.Motor.ValorParam(this.dcIns, "FechaExpDocumento", FechaExpDocumento);
            // From here on, no column takes its value from an argument. Each one is written as
            // DBNull, except ActivoSSO, fixed to "N", and ActualizarDatos, fixed to "S".
            this.Motor.ValorParam(this.dcIns, "CabezaDeHogar", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodDireccion", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodGeneroEmpleado", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "codTipoDiscapacidad", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "codSubTipoDiscapacidad", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Observacion", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "FechaCabezaDeFamilia", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "FechaTipoDiscapacidad", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "FechaDiscapacidad", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "FechaGenero", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "ActivoSSO", "N");
            this.Motor.ValorParam(this.dcIns, "URLSSO", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "ActualizarDatos", "S");

            Motor.EjecutarNoQuery(dcIns);

            // The row is reread only after the insert, so the audit entry has a current image and
            // no previous one.
            this.Seleccionar(CodEmpleado, false);
            var valorActual = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "I", valorActual);
        }

        /// <summary>
        /// Inserta un registro en Empleado_TPP
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='CodEmpleado'>Parametro CodEmpleado de tipo decimal</param>
        /// <param name='Nombre1'>Parametro Nombre1 de tipo string</param>
        /// <param name='Nombre2'>Parametro Nombre2 de tipo string</param>
        /// <param name='Apellido1'>Parametro Apellido1 de tipo string</param>
        /// <param name='Apellido2'>Parametro Apellido2 de tipo string</param>
        /// <param name='CodProfesion'>Parametro CodProfesion de tipo decimal</param>
        /// <param name='Direccion'>Parametro Direccion de tipo string</param>
        /// <param name='Telefono'>Parametro Telefono de tipo decimal</param>
        /// <param name='Sexo'>Parametro Sexo de tipo string</param>
        /// <param name='Libreta'>Parametro Libreta de tipo string</param>
        /// <param name='Distrito'>Parametro Distrito de tipo string</param>
        /// <param name='CodEstadoCivil'>Parametro CodEstadoCivil de tipo decimal</param>
        /// <param name='NumDocumento'>Parametro NumDocumento de tipo string</param>
        /// <param name='CodEstadoEmpleado'>Parametro CodEstadoEmpleado de tipo decimal</param>
        /// <param name='FechaNacimiento'>Parametro FechaNacimiento de tipo DateTime</param>
        /// <param name='CodCiudadNacimiento'>Parametro CodCiudadNacimiento de tipo decimal</param>
        /// <param name='CodTipoDocumento'>Parametro CodTipoDocumento de tipo decimal</param>
        /// <param name='LibretaClase'>Parametro LibretaClase de tipo string</param>
        /// <param name='CodCiudadResidencia'>Parametro CodCiudadResidencia de tipo decimal</param>
        /// <param name='GrupoSanguineo'>Parametro GrupoSanguineo de tipo string</param>
        /// <param name='CodCiudadExpedicion'>Parametro CodCiudadExpedicion de tipo decimal</param>
        /// <param name='CodAccesoGrupo'>Parametro CodAccesoGrupo de tipo decimal</param>
        /// <param name='FechaCambio'>Parametro FechaCambio de tipo DateTime</param>
        /// <param name='FechaInsercion'>Parametro FechaInsercion de tipo DateTime</param>
        /// <param name='CodPaisNacionalidad'>Parametro CodPaisNacionalidad de tipo decimal</param>
        /// <param name='EMail'>Parametro EMail de tipo string</param>
        /// <param name='EMailPersonal'>Parametro EMail de tipo string</param>
        /// <param name='CodNivelEducacion'>Parametro CodNivelEducacion de tipo string</param>
        /// <param name='CodEtnia'>Parametro CodEtnia de tipo decimal</param>
        /// <param name='Origen'>Parametro Origen de tipo string</param>
        /// <param name='Movil'>Parametro Movil de tipo string</param>
        /// <param name='FechaExpDocumento'>Parametro FechaExpDocumento de tipo DateTime</param>
        /// <param name='CabezaDeHogar'>Parametro CabezaDeHogar de tipo String</param>
        /// <param name='CodGeneroEmpleado'>Parametro CodGeneroEmpleado de tipo decimal</param>
        public void Insertar(
            decimal CodEmpleado,
            string Nombre1,
            object Nombre2,
            string Apellido1,
            object Apellido2,
            decimal CodProfesion,
            string Direccion,
            object Telefono,
            string Sexo,
            object Libreta,
            object Distrito,
            decimal CodEstadoCivil,
            string NumDocumento,
            decimal CodEstadoEmpleado,
            DateTime FechaNacimiento,
            decimal CodCiudadNacimiento,
            decimal CodTipoDocumento,
            object LibretaClase,
            decimal CodCiudadResidencia,
            string GrupoSanguineo,
            decimal CodCiudadExpedicion,
            object CodAccesoGrupo,
            object FechaCambio,
            DateTime FechaInsercion,
            decimal CodPaisNacionalidad,
            object EMail,
            object EMailPersonal,
            object CodNivelEducacion,
            decimal CodEtnia,
            object Clave,
            string Activo,
            string Cambiar,
            object UsuarioLDAP,
            string Origen,
            object Movil,
            object FechaExpDocumento,
            string CabezaDeHogar,
            object CodDireccion,
            decimal CodGeneroEmpleado,
            object codSubTipoDiscapacidad,
            object Observacion,
            object FechaCabezaDeFamilia,
            object FechaTipoDiscapacidad,
            object FechaDiscapacidad,
            object FechaGenero,
            object codTipoDiscapacidad = null,
            string sActivoSSO = null)
        {
            // Compared with the shorter overload, this one takes every column as an argument, has
            // the optional codTipoDiscapacidad and sActivoSSO, and writes ActualizarDatos as
            // DBNull. It also adds the commit check after the insert and the optional
            // EmpleadoActualizacion entry.
            this.Motor.Seguridad.Permiso("Empleado", "I");
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcIns, "Nombre1", Nombre1);
            this.Motor.ValorParam(this.dcIns, "Nombre2", Nombre2);
            this.Motor.ValorParam(this.dcIns, "Apellido1", Apellido1);
            this.Motor.ValorParam(this.dcIns, "Apellido2", Apellido2);
            this.Motor.ValorParam(this.dcIns, "CodProfesion", CodProfesion);
            this.Motor.ValorParam(this.dcIns, "Direccion", Direccion);
            this.Motor.ValorParam(this.dcIns, "Telefono", Telefono);
            this.Motor.ValorParam(this.dcIns, "Sexo", Sexo);
            this.Motor.ValorParam(this.dcIns, "Libreta", Libreta);
            this.Motor.ValorParam(this.dcIns, "Distrito", Distrito);
            this.Motor.ValorParam(this.dcIns, "CodEstadoCivil", CodEstadoCivil);
            this.Motor.ValorParam(this.dcIns, "NumDocumento", NumDocumento);
            this.Motor.ValorParam(this.dcIns, "CodEstadoEmpleado", CodEstadoEmpleado);
            this.Motor.ValorParam(this.dcIns, "FechaNacimiento", FechaNacimiento);
            this.Motor.ValorParam(this.dcIns, "CodCiudadNacimiento", CodCiudadNacimiento);
            this.Motor.ValorParam(this.dcIns, "CodTipoDocumento", CodTipoDocumento);
            this.Motor.ValorParam(this.dcIns, "LibretaClase", LibretaClase);
            this.Motor.ValorParam(this.dcIns, "CodCiudadResidencia", CodCiudadResidencia);
            this.Motor.ValorParam(this.dcIns, "GrupoSanguineo", GrupoSanguineo);
            this.Motor.ValorParam(this.dcIns, "CodCiudadExpedicion", CodCiudadExpedicion);
            this.Motor.ValorParam(this.dcIns, "CodAccesoGrupo", CodAccesoGrupo);
            this.Motor.ValorParam(this.dcIns, "FechaCambio", FechaCambio);
            this.Motor.ValorParam(this.dcIns, "FechaInsercion", FechaInsercion);
            this.Motor.ValorParam(this.dcIns, "CodPaisNacionalidad", CodPaisNacionalidad);
            this.Motor.ValorParam(this.dcIns, "EMail", EMail);
            this.Motor.ValorParam(this.dcIns, "EMailPersonal", EMailPersonal);
            this.Motor.ValorParam(this.dcIns, "CodNivelEducacion", CodNivelEducacion);
            this.Motor.ValorParam(this.dcIns, "CodEtnia", CodEtnia);
            this.Motor.ValorParam(this.dcIns, "Clave", Clave);
            this.Motor.ValorParam(this.dcIns, "Activo", Activo);
            this.Motor.ValorParam(this.dcIns, "Cambiar", Cambiar);
            this.Motor.ValorParam(this.dcIns, "UsuarioLDAP", UsuarioLDAP);
            this.Motor.ValorParam(this.dcIns, "Movil", Movil);
            this.Motor.ValorParam(this.dcIns, "FechaExpDocumento", FechaExpDocumento);
            this.Motor.ValorParam(this.dcIns, "CabezaDeHogar", CabezaDeHogar);
            // A null CodDireccion becomes DBNull, so the column is written as SQL NULL.
            this.Motor.ValorParam(this.dcIns, "CodDireccion", CodDireccion == null ? DBNull.Value : CodDireccion);
            this.Motor.ValorParam(this.dcIns, "CodGeneroEmpleado", CodGeneroEmpleado);

            // Both null and DBNull.Value mean no disability type. For example, a caller that omits
            // the optional argument gets DBNull here.
            if (codTipoDiscapacidad != null && codTipoDiscapacidad != DBNull.Value)
                this.Motor.ValorParam(this.dcIns, "codTipoDiscapacidad", codTipoDiscapacidad);
            else
                this.Motor.ValorParam(this.dcIns, "codTipoDiscapacidad", DBNull.Value);


            this.Motor.ValorParam(this.dcIns, "codSubTipoDiscapacidad", codSubTipoDiscapacidad);
            this.Motor.ValorParam(this.dcIns, "Observacion", Observacion);
            this.Motor.ValorParam(this.dcIns, "FechaCabezaDeFamilia", FechaCabezaDeFamilia);
            this.Motor.ValorParam(this.dcIns, "FechaTipoDiscapacidad", FechaTipoDiscapacidad);
            this.Motor.ValorParam(this.dcIns, "FechaDiscapacidad", FechaDiscapacidad);
            this.Motor.ValorParam(this.dcIns, "FechaGenero", FechaGenero);

            
            

            // A null sActivoSSO, the default, falls back to "N", the value the shorter overload
            // always writes.
            if (sActivoSSO != null)
                this.Motor.ValorParam(this.dcIns, "ActivoSSO", sActivoSSO);

            else
                this.Motor.ValorParam(this.dcIns, "ActivoSSO", "N");
            // URLSSO always starts as NULL. Within this class, only ActualizarSSO sets it later.
            this.Motor.ValorParam(this.dcIns, "URLSSO", DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "ActualizarDatos", DBNull.Value);


            this.Motor.EjecutarNoQuery(this.dcIns);

            // On SqlClient with a transaction open, Seleccionar(decimal, bool) clears the audit
            // table and skips the load, so the row count checked below is 0 in that case.
            this.Seleccionar(CodEmpleado, false);

            // When a transaction is open and the reread found no row, the transaction is committed
            // inside this call, so the second Seleccionar can try the load again. A caller that
            // opened the transaction should expect this call to commit it in that case.
            if (Motor.TransaccionActiva && this.dsEmpleadoAuditoria.Tables["Empleado_TPP"].Rows.Count == 0)
            {
                Motor.CommitTransaction();
            }

            // This second reread provides the JSON used by both the EmpleadoActualizacion row and
            // the audit entry.
            this.Seleccionar(CodEmpleado, false);
            var valorActual = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);

            // The EmpleadoActualizacion row is written only when configuration 6424, read with "N"
            // as its default, equals "S". The previous value is empty because the row is new.
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                CrearEmpleadoActualizacion(valorActual, string.Empty, "I", (decimal)CodEmpleado, dcIns);
            }


            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "I", valorActual);

        }               

        /// <summary>
        /// Actualiza un registro en Empleado_TPP
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='CodEmpleado'>Parametro CodEmpleado de tipo decimal</param>
        /// <param name='Nombre1'>Parametro Nombre1 de tipo string</param>
        /// <param name='Nombre2'>Parametro Nombre2 de tipo string</param>
        /// <param name='Apellido1'>Parametro Apellido1 de tipo string</param>
        /// <param name='Apellido2'>Parametro Apellido2 de tipo string</param>
        /// <param name='CodProfesion'>Parametro CodProfesion de tipo decimal</param>
        /// <param name='Direccion'>Parametro Direccion de tipo string</param>
        /// <param name='Telefono'>Parametro Telefono de tipo decimal</param>
        /// <param name='Sexo'>Parametro Sexo de tipo string</param>
        /// <param name='Libreta'>Parametro Libreta de tipo string</param>
        /// <param name='Distrito'>Parametro Distrito de tipo string</param>
        /// <param name='CodEstadoCivil'>Parametro CodEstadoCivil de tipo decimal</param>
        /// <param name='NumDocumento'>Parametro NumDocumento de tipo string</param>
        /// <param name='CodEstadoEmpleado'>Parametro CodEstadoEmpleado de tipo decimal</param>
        /// <param name='FechaNacimiento'>Parametro FechaNacimiento de tipo DateTime</param>
        /// <param name='CodCiudadNacimiento'>Parametro CodCiudadNacimiento de tipo decimal</param>
        /// <param name='CodTipoDocumento'>Parametro CodTipoDocumento de tipo decimal</param>
        /// <param name='LibretaClase'>Parametro LibretaClase de tipo string</param>
        /// <param name='CodCiudadResidencia'>Parametro CodCiudadResidencia de tipo decimal</param>
        /// <param name='GrupoSanguineo'>Parametro GrupoSanguineo de tipo string</param>
        /// <param name='CodCiudadExpedicion'>Parametro CodCiudadExpedicion de tipo decimal</param>
        /// <param name='CodAccesoGrupo'>Parametro CodAccesoGrupo de tipo decimal</param>
        /// <param name='FechaCambio'>Parametro FechaCambio de tipo DateTime</param>
        /// <param name='CodPaisNacionalidad'>Parametro CodPaisNacionalidad de tipo decimal</param>
        /// <param name='EMail'>Parametro EMail de tipo string</param>
        /// <param name='EMailPersonal'>Parametro EMail de tipo string</param>
        /// <param name='CodNivelEducacion'>Parametro CodNivelEducacion de tipo string</param>
        /// <param name='CodEtnia'>Parametro CodEtnia de tipo decimal</param>
        /// <param name='Movil'>Parametro Movil de tipo string</param>
        /// <param name='FechaExpDocumento'>Parametro FechaExpDocumento de tipo DateTime</param>
        /// <param name='CabezaDeHogar'>Parametro CabezaDeHogar de tipo String</param>
        /// <param name='CodGeneroEmpleado'>Parametro CodGeneroEmpleado de tipo decimal</param>
        public void Actualizar(
            decimal CodEmpleado,
            string Nombre1,
            object Nombre2,
            string Apellido1,
            object Apellido2,
            decimal CodProfesion,
            string Direccion,
            object Telefono,
            string Sexo,
            object Libreta,
            object Distrito,
            decimal CodEstadoCivil,
            string NumDocumento,
            decimal CodEstadoEmpleado,
            DateTime FechaNacimiento,
            decimal CodCiudadNacimiento,
            decimal CodTipoDocumento,
            object LibretaClase,
            decimal CodCiudadResidencia,
            string GrupoSanguineo,
            decimal CodCiudadExpedicion,
            object CodAccesoGrupo,
            object FechaCambio,
            decimal CodPaisNacionalidad,
            object EMail,
            object EMailPersonal,
            object CodNivelEducacion,
            decimal CodEtnia,
            string Activo,
            string Cambiar,
            object Movil,
            object FechaExpDocumento,
            string CabezaDeHogar,
            decimal CodGeneroEmpleado,
            object codSubTipoDiscapacidad,
            object Observacion,
            object FechaCabezaDeFamilia,
            object FechaTipoDiscapacidad,
            object FechaDiscapacidad,
            object FechaGenero,
            object codTipoDiscapacidad = null
            )
        {
            // Both the general update permission and the per-employee check for CodEmpleado must
            // pass.
            this.Motor.Seguridad.Permiso("Empleado", "U");
            this.Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            this.Motor.ValorParam(this.dcUpd, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcUpd, "Nombre1", Nombre1);
            this.Motor.ValorParam(this.dcUpd, "Nombre2", Nombre2);
            this.Motor.ValorParam(this.dcUpd, "Apellido1", Apellido1);
            this.Motor.ValorParam(this.dcUpd, "Apellido2", Apellido2);
            this.Motor.ValorParam(this.dcUpd, "CodProfesion", CodProfesion);
            this.Motor.ValorParam(this.dcUpd, "Direccion", Direccion);
            this.Motor.ValorParam(this.dcUpd, "Telefono", Telefono);
            this.Motor.ValorParam(this.dcUpd, "Sexo", Sexo);
            this.Motor.ValorParam(this.dcUpd, "Libreta", Libreta);
            this.Motor.ValorParam(this.dcUpd, "Distrito", Distrito);
            this.Motor.ValorParam(this.dcUpd, "CodEstadoCivil", CodEstadoCivil);
            this.Motor.ValorParam(this.dcUpd, "NumDocumento", NumDocumento);
            this.Motor.ValorParam(this.dcUpd, "CodEstadoEmpleado", CodEstadoEmpleado);
            this.Motor.ValorParam(this.dcUpd, "FechaNacimiento", FechaNacimiento);
            this.Motor.ValorParam(this.dcUpd, "CodCiudadNacimiento", CodCiudadNacimiento);
            this.Motor.ValorParam(this.dcUpd, "CodTipoDocumento", CodTipoDocumento);
            this.Motor.ValorParam(this.dcUpd, "LibretaClase", LibretaClase);
            this.Motor.ValorParam(this.dcUpd, "CodCiudadResidencia", CodCiudadResidencia);
            this.Motor.ValorParam(this.dcUpd, "GrupoSanguineo", GrupoSanguineo);
            this.Motor.ValorParam(this.dcUpd, "CodCiudadExpedicion", CodCiudadExpedicion);
            this.Motor.ValorParam(this.dcUpd, "CodAccesoGrupo", CodAccesoGrupo);
            this.Motor.ValorParam(this.dcUpd, "FechaCambio", FechaCambio);
            this.Motor.ValorParam(this.dcUpd, "CodPaisNacionalidad", CodPaisNacionalidad);
            this.Motor.ValorParam(this.dcUpd, "EMail", EMail);
            this.Motor.ValorParam(this.dcUpd, "EMailPersonal", EMailPersonal);
            this.Motor.ValorParam(this.dcUpd, "CodNivelEducacion", CodNivelEducacion);
            this.Motor.ValorParam(this.dcUpd, "CodEtnia", CodEtnia);
            this.Motor.ValorParam(this.dcUpd, "Activo", Activo);
            this.Motor.ValorParam(this.dcUpd, "Cambiar", Cambiar);
            this.Motor.ValorParam(this.dcUpd, "Movil", Movil);
            this.Motor.ValorParam(this.dcUpd, "CabezaDeHogar", CabezaDeHogar);
            this.Motor.ValorParam(this.dcUpd, "FechaExpDocumento", FechaExpDocumento);
            this.Motor.ValorParam(this.dcUpd, "CodGeneroEmpleado", CodGeneroEmpleado);

            // As in Insertar, a null or DBNull codTipoDiscapacidad is written as DBNull.
            if (codTipoDiscapacidad != null && codTipoDiscapacidad != DBNull.Value)
                this.Motor.ValorParam(this.dcUpd, "codTipoDiscapacidad", codTipoDiscapacidad);
            else
                this.Motor.ValorParam(this.dcUpd, "codTipoDiscapacidad", DBNull.Value);

            this.Motor.ValorParam(this.dcUpd, "codSubTipoDiscapacidad", codSubTipoDiscapacidad);
            this.Motor.ValorParam(this.dcUpd, "Observacion", Observacion);
            this.Motor.ValorParam(this.dcUpd, "FechaCabezaDeFamilia", FechaCabezaDeFamilia);
            this.Motor.ValorParam(this.dcUpd, "FechaTipoDiscapacidad", FechaTipoDiscapacidad);
            this.Motor.ValorParam(this.dcUpd, "FechaDiscapacidad", FechaDiscapacidad);
            this.Motor.ValorParam(this.dcUpd, "FechaGenero", FechaGenero);


            // Setting dcUpd parameters before this reread does no harm, because Seleccionar
            // touches only dcSel and daDatos. The reread must come before EjecutarNoQuery, so
            // valorAnterior holds the row as it was before the update.
            this.Seleccionar(CodEmpleado, false);
            var valorAnterior = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);
            this.Motor.EjecutarNoQuery(this.dcUpd);

            // The second reread gives valorActual. On SqlClient with a transaction open, both
            // rereads skip the load, so both snapshots come from a cleared table.
            this.Seleccionar(CodEmpleado, false);
            var valorActual = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);

            // Same 6424 switch as in Insertar. Here the row stores both images with action "U".
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                CrearEmpleadoActualizacion(valorActual, valorAnterior, "U", (decimal)CodEmpleado, null);
            }

            // Every update also calls CrearEscalamientoAutomatico from Personal to Pensionados,
            // with motive ActualizacionDatos and origin AutoPensionados. It passes the employee
            // code as a one-element string array, the previous JSON and dcUpd, and the using block
            // disposes the EscalamientoBD right after the call.
            using (var cn = new EscalamientoBD(Motor))
            {
                cn.CrearEscalamientoAutomatico(EnumAreaEscalamiento.Personal, EnumAreaEscalamiento.Pensionados, EnumMotivoEscalamiento.ActualizacionDatos, EnumTipoOrigenEscalamiento.AutoPensionados, new String[] { CodEmpleado.ToString() }, valorAnterior, dcUpd);
            }
            // The audit entry comes after the escalation. If CrearEscalamientoAutomatico throws,
            // the update has already run but no audit entry is written for it.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "U", valorActual, valorAnterior);
        }

        public void ActualizarSSO(
            decimal CodEmpleado,
            string UrlSSO)
        {
            // Only the per-employee check runs here; there is no general Empleado update
            // permission check as in Actualizar.
            this.Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            this.Motor.ValorParam(this.dcUpdSSO, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcUpdSSO, "UrlSSO", UrlSSO);            

            // dcSel does not select UrlSSO, so the change made here appears in neither snapshot.
            // The two images differ only if other columns changed between the rereads.
            this.Seleccionar(CodEmpleado, false);
            var valorAnterior = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);
            this.Motor.EjecutarNoQuery(this.dcUpdSSO);

            this.Seleccionar(CodEmpleado, false);
            var valorActual = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);

            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                CrearEmpleadoActualizacion(valorActual, valorAnterior, "U", (decimal)CodEmpleado, null);
            }

            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "U", valorActual, valorAnterior);
        }


        public string ActivoEmpleadoSSO(decimal codEmpleado)
        {
            // The code is placed in the SQL text with the decimal's current-culture formatting; a
            // whole code such as 15 becomes 15. "N" is passed as LeerEscalar's default value.
            string s = $@"SELECT ACTIVOSSO FROM EMPLEADO_TPP WHERE CODEMPLEADO = {codEmpleado}";
            var ActivoSSO = Motor.LeerEscalar(s, "N").ToString();
            return ActivoSSO;
        }


        /// <summary>
        /// Selecciona un registro de la tabla.
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='CodEmpleado'>Parametro CodEmpleado de tipo decimal</param>
        public void Seleccionar(decimal CodEmpleado)
        {
            // The general read permission is skipped when esConsultaHumanoEL is true, but
            // PermisoEmpleado always runs. The row lands in dsEmpleado, which DataSource returns.
            if (!esConsultaHumanoEL)
                this.Motor.Seguridad.Permiso("Empleado", "S");
            this.Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            this.Motor.ValorParam(this.dcSel, "CodEmpleado", CodEmpleado);

            this.Motor.CargarDatos(this.dsEmpleado, this.daDatos, "Empleado_TPP");
            // Every read through this overload writes an "S" audit entry containing the JSON of
            // the loaded table.
            var valorActual = Motor.Auditoria.SerializarJson(dsEmpleado.Tables["Empleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "S", valorActual);
        }

        /// <summary>
        /// Selecciona un registro de la tabla.
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='CodEmpleado'>Parametro CodEmpleado de tipo decimal</param>
        public void Seleccionar(decimal CodEmpleado, bool auditoriaConsulta)
        {

            // Feeds the snapshots of the write methods and performs no permission check or audit.
            // On SqlClient, the table is cleared first so that an earlier snapshot cannot leak
            // into the next one.
            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient)
            {
                if (dsEmpleadoAuditoria.Tables.Contains("Empleado_TPP"))
                    dsEmpleadoAuditoria.Tables["Empleado_TPP"].Clear();
            }

            // Other providers always load. SqlClient loads only when no transaction is open;
            // otherwise the table stays empty after the clear above.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                this.Motor.ValorParam(this.dcSel, "CodEmpleado", CodEmpleado);
                this.Motor.CargarDatos(this.dsEmpleadoAuditoria, this.daDatos, "Empleado_TPP");
            }
        }

        public ValidacionEmpleado_MPP SeleccionarEmpleadoValidacion(decimal CodEmpleado)
        {
            // Returns the first ValidacionEmpleado_MPP row with that code, or null when none
            // exists.
            using (var cto = new PPContexto(Motor))
            {
                ValidacionEmpleado_MPP vEmpleado = cto.ValidacionEmpleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == CodEmpleado);
                return vEmpleado;
            }
        }

        public Empleado_MPP SeleccionarModelo(decimal CodEmpleado)
        {
            // Null when no employee has that code.
            using (var cto = new PPContexto(Motor))
            {
                var empleado = cto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == CodEmpleado);
                return empleado;
            }
        }

        public Empleado_MPP SeleccionarModeloPensionado(string numDocumento)
        {
            // Matches on document number alone, with no state filter, unlike ObtenerCodEmpleado,
            // which also requires CODESTADOEMPLEADO 1. The result is null when nothing matches.
            Empleado_MPP empleado = null;
            using (var cto = new PPContexto(Motor))
            {
                empleado = cto.Empleado_MPP.FirstOrDefault(x => x.NUMDOCUMENTO == numDocumento);
            }
            return empleado;
        }

        public Empleado_MPP InsertarModelo(Empleado_MPP modelo)
        {
            // Saves through the entity context without the permission checks, audit entries or
            // EmpleadoActualizacion rows of the Insertar overloads. It returns the entity handed
            // back by DbSet.Add after SaveChanges has written it.
            using (var cto = new PPContexto(Motor))
            {
                modelo = cto.Empleado_MPP.Add(modelo); 
                cto.SaveChanges();
            }
            return modelo;
        }

        public void CrearEmpleadoActualizacion(string valorActual, string valorAnterior, string accion, decimal codEmpleado, IDbCommand dc = null)
        {
            // The id is one above the current maximum and is taken before the row is built.
            var id = ConsecutivoEmpleadoActualizacion();
            var empAct = new EmpleadoActualizacion_MPP();
            // An empty or whitespace current value is replaced by a JSON object built from every
            // dcIns parameter, keyed by parameter name, with each value as text; null and DBNull
            // both become an empty string. Because it reads dcIns, this fallback reflects the
            // values set by the last insert on this instance.
            if (string.IsNullOrEmpty(valorActual) ||  string.IsNullOrWhiteSpace(valorActual))
            {
                var dicEmpleado = new Dictionary<string, object>();
                foreach (IDbDataParameter dp in dcIns.Parameters)
                {
                    var name = dp.ParameterName;
                    var value = (dp.Value ?? "").ToString();
                    dicEmpleado.Add(name, value);
                }
                valorActual = JsonConvert.SerializeObject(dicEmpleado);
            }

            // FECHA is the local clock time of the call. USUARIO comes from Motor.Certificado.
            empAct = new EmpleadoActualizacion_MPP()
            {
                CODEMPLEADOACTUALIZACION = id,
                ACCION = accion,
                VALORACTUAL = valorActual,
                VALORANTERIOR= valorAnterior,
                CODEMPLEADO = codEmpleado,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            };

            // Saved through its own PPContexto and SaveChanges, separately from the ADO.NET
            // command that changed Empleado_TPP.
            using (var cto = new PPContexto(Motor))
            {
                cto.EmpleadoActualizacion_MPP.Add(empAct);
                cto.SaveChanges();
            }
        }

        public decimal ConsecutivoEmpleadoActualizacion()
        {
            // Starts at 0, so an empty table gives 1; otherwise the result is the maximum plus
            // one, so 41 gives 42.
            var min = 0.ToDecimal();
            using (var cto = new PPContexto(Motor))
            {
                // Any() runs first because Max over an empty sequence of non-nullable decimals
                // throws instead of returning a value.
                if (cto.EmpleadoActualizacion_MPP.Any())
                    min = cto.EmpleadoActualizacion_MPP.Max(x => x.CODEMPLEADOACTUALIZACION);
            }
            var nuevo = min + 1.ToDecimal();
            return nuevo;
        }

        /// <summary>
        /// Registra en la auditoria los datos LDAP del empleado
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='Nombre1'>Primer Nombre del Empleado</param>
        /// <param name='Nombre2'>Segundo nombre del Empleado</param>
        /// <param name='Apellido1'>Primer Apellido del Empleado</param>
        /// <param name='Apellido2'>Segundo Apellido del Empleado</param>
        /// <param name='Secretaria'>Secretaria o lugar de trabajo del Empleado</param>
        /// <param name='Cargo'>Cargo laboral del Empleado</param>
        /// <param name='Sexo'>Genero del Empleado</param>
        /// <param name='Role'> Role de trabajo del Empleado</param>
        /// <param name='NumDocumento'>Numero de documento del Empleado</param>
        /// <param name='LugarTrabajo'>LugarTrabajo</param>
        /// <param name='TipoDocumento'>Tipo de documento del Empleado</param>
        /// <param name='Clave'>Password</param>
        /// <param name="Movil">Movil pin del empleado</param>
        public void AuditoriaLDAP(
                object Nombre1,
                object Nombre2,
                object Apellido1,
                object Apellido2,
                string Secretaria,
                object Cargo,
                object Sexo,
                object Role,
                object NumDocumento,
                object LugarTrabajo,
                object TipoDocumento,
                object Clave,
                object Movil)
        {
            // Builds key=value text from the arguments, with the password always shown as *****.
            // Each object argument is converted with ToString, so a null one throws
            // NullReferenceException, while a null Secretaria is concatenated as empty.
            String Mensaje = "Nombre1=" + Nombre1.ToString() + ", Nombre2=" +Nombre2.ToString() + ",Apellido1=" + Apellido1.ToString() + ",Apellido2=" + Apellido2.ToString() + ", Secretaria=" + Secretaria + ",Cargo=" + Cargo.ToString() + ",Sexo=" + Sexo.ToString() + ",Role=" + Role.ToString() + ",NumDocumento=" + NumDocumento.ToString() + ",LugarTrabajo=" + LugarTrabajo.ToString() + ",TipoDocumento=" + TipoDocumento.ToString() + ",Clave=" + "*****" + ", Movil=" + Movil.ToString();
            // The audit key is the document number parsed as decimal, so digits such as 1020 work
            // but text containing letters throws FormatException. The entry is filed under PPLDAP
            // as an insert.
            Motor.Auditoria.Pista(decimal.Parse(NumDocumento.ToString()), "PPLDAP", "Empleado", "I", Mensaje);
        }

        /// <summary>
        /// Actualiza el campo codestadoempleado de la tabla Empleado_TPP
        /// </summary>
        /// <param name="CodEmpleado">Parametro codEmpleado de tipo decimal</param>
        /// <param name="CodEstadoEmpleado">Parametro CodEstadoEmpleado de tipo decimal</param>       
        public void ActualizarCodEstadoEmpleado(
            decimal CodEmpleado,
            decimal CodEstadoEmpleado)
        {
            // No permission check runs and no EmpleadoActualizacion row is written. The method
            // only takes snapshots around the state update and audits them as "U".
            this.Motor.ValorParam(this.dcUpdEstadoEmpleado, "CodEstadoEmpleado", CodEstadoEmpleado);
            this.Motor.ValorParam(this.dcUpdEstadoEmpleado, "CodEmpleado", CodEmpleado);
            this.Seleccionar(CodEmpleado, false);
            var valorAnterior = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);
            this.Motor.EjecutarNoQuery(this.dcUpdEstadoEmpleado);
            this.Seleccionar(CodEmpleado, false);
            var valorActual = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "U", valorActual, valorAnterior);
        }

        /// <summary>
        /// Elimina un registro de Empleado_TPP
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        /// <param name='CodEmpleado'>Parametro CodEmpleado de tipo decimal</param>
        public void Borrar(decimal CodEmpleado)
        {
            // Both the delete permission and the per-employee check must pass.
            this.Motor.Seguridad.Permiso("Empleado", "D");
            this.Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            this.Motor.ValorParam(this.dcDel, "CodEmpleado", CodEmpleado);            

            // The snapshot must be taken before the delete, because the row no longer exists
            // afterwards.
            this.Seleccionar(CodEmpleado, false);
            var valorAnterior = Motor.Auditoria.SerializarJson(this.dsEmpleadoAuditoria.Tables["Empleado_TPP"]);
            this.Motor.EjecutarNoQuery(this.dcDel);

            // For a delete, the old image is passed as the current value and the previous value is
            // empty. If that image is empty, as on SqlClient inside a transaction,
            // CrearEmpleadoActualizacion falls back to the dcIns parameters.
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                CrearEmpleadoActualizacion(valorAnterior, string.Empty, "D", (decimal)CodEmpleado, null);
            }

            // The audit entry has an empty current value and the deleted row as its previous
            // value.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "D", "", valorAnterior);
        }

        public string IdUsuarioLDAP(decimal CodEmpleado)
        {
            // Motor.Sql.Numero formats the code for the SQL text. 0 is passed as LeerEscalar's
            // default value, which ToString turns into "0".
            string ConsultarIdUsuarioLDAP = "Select UsuarioLDAP From Empleado_TPP Where CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado.ToString());
            string Contenido = this.Motor.LeerEscalar(ConsultarIdUsuarioLDAP, 0).ToString();
            return Contenido;
        }

        public string TipoDocEmpleado(decimal CodEmpleado)
        {

            // Joins to TipoDocumento_TPP to return the document type's text rather than its code.
            string SelTipoDocEmpleado = "Select TD.TipoDocumento from Empleado_TPP E, TipoDocumento_TPP TD Where E.CodTipoDocumento=TD.CodTipoDocumento And E.CodEmpleado = " + this.Motor.Sql.Numero(CodEmpleado.ToString());
            string TipoDocEmpleado = this.Motor.LeerEscalar(SelTipoDocEmpleado, 0).ToString();
            return TipoDocEmpleado;
        }

        public int OpcionDatoDigital(decimal CodDatoDigital)
        {
            // int.Parse needs the scalar's text to be a whole number; text such as 3.5 throws
            // FormatException.
            string SelDatoDigital = "Select opciones from DatoDigital_TPP Where CodDatoDigital = " + CodDatoDigital.ToString();
            int Opciones = int.Parse(this.Motor.LeerEscalar(SelDatoDigital, 0).ToString());
            return Opciones;
        }

        /// <summary>Carga Datos de Empleado desde la base de datos (Filtro)
        /// </summary>
        /// <returns>
        /// Comando con el filtro de empleados
        /// </returns>
        /// <param name='CodEmpleado'>Codigo del Empleado</param>
        /// <param name='Nombre1'>Primer Nombre del Empleado</param>
        /// <param name='Apellido1'>Primer Apellido del Empleado</param>
        /// <param name='CodTipoDocumento'>Tipo de Documento</param>
        /// <param name='NumDocumento'>Numero de documento de identidad del Empleado</param>
        /// <param name='CodEstadoEmpleado'>Estado del Empleado</param>
        /// <param name='CodCiudadResidencia'>Ciudad de residencia</param>
        /// <param name='CodProfesion'>Profesion del Empleado</param>
        /// <param name='Sexo'>Masculino o femenino para empleados</param>
        /// <param name='CodEstadoCivil'>Estado civil del empleado</param>
        public System.Data.IDbCommand CargarFiltroEmpleado(object CodEmpleado, object Nombre1, object Apellido1, object CodTipoDocumento, object NumDocumento, object CodEstadoEmpleado, object CodCiudadResidencia, object CodProfesion, object Sexo, object CodEstadoCivil)
        {
            IDbCommand dc;

            using (dc = this.Motor.CrearCommand(cnBD))
            {
                // The base query joins the employee with its document type, the Dominio_TH rows of
                // domain "PPSDB" matched on Sexo, its state and its profession. Each argument
                // below is converted with ToString, so a null one throws, while DBNull.Value gives
                // empty text and adds no filter.
                dc.CommandText = "Select E.CodEmpleado CodEmpleado, Nombre1 PrimerNombre, Nombre2 SegundoNombre, Apellido1 PrmerApellido, Apellido2 SegundoApellido, TipoDocumento, NumDocumento, Descripcion Sexo, EstadoEmpleado, Profesion From Empleado_TPP E, TipoDocumento_TPP TD, Dominio_TH D, EstadoEmpleado_TPP EE, Profesion_TPP P Where TD.CodTipoDocumento = E.CodTipoDocumento  and D.CodDominio ='PPSDB' and D.Codigo = E.Sexo  and EE.CodEstadoEmpleado = E.CodEstadoEmpleado  and P.CodProfesion = E.CodProfesion";

                // Each filter is appended only when its argument's text is not empty. Most filters
                // bind their value as a named parameter on dc.
                if (CodEmpleado.ToString() != "")
                    dc.CommandText += " and E.CodEmpleado =" + Motor.CrearParam(dc, "Codempleado", CodEmpleado.ToString());

                if (Nombre1.ToString() != "")
                    dc.CommandText += " and " + Motor.Sql.DividirParaLike(Nombre1.ToString(), "Nombre1", dc);

                if (Apellido1.ToString() != "")
                    dc.CommandText += " and " + Motor.Sql.DividirParaLike(Apellido1.ToString(), "Apellido1", dc);

                if (CodTipoDocumento.ToString() != "")
                    dc.CommandText += " and E.CodTipoDocumento=" + Motor.CrearParam(dc, "CodTipoDocumento", CodTipoDocumento.ToString());

                // NumDocumento, and Sexo further down, go into the text as literals through
                // Motor.Sql.Cadena instead of as named parameters.
                if (NumDocumento.ToString() != "")
                    dc.CommandText += " and E.NumDocumento = " + Motor.Sql.Cadena(NumDocumento.ToString());

                if (CodEstadoEmpleado.ToString() != "")
                    dc.CommandText += " and E.CodEstadoEmpleado = " + Motor.CrearParam(dc, "CodEstadoEmpleado", CodEstadoEmpleado.ToString());

                if (CodCiudadResidencia.ToString() != "")
                    dc.CommandText += " and E.CodCiudadResidencia = " + Motor.CrearParam(dc, "CodCiudadResidencia", CodCiudadResidencia.ToString());

                if (CodProfesion.ToString() != "")
                    dc.CommandText += " and E.CodProfesion = " + Motor.CrearParam(dc, "CodProfesion", CodProfesion.ToString());

                if (Sexo.ToString() != "(todo)")
                    dc.CommandText += " and E.Sexo =" + this.Motor.Sql.Cadena(Sexo.ToString());

                if (CodEstadoCivil.ToString() != "")
                    dc.CommandText += " and E.CodEstadoCivil=" + Motor.CrearParam(dc, "CodEstadoCivil", CodEstadoCivil.ToString());

            }
            return dc;
        }

        /// <summary>Carga Datos de Empleado desde la base de datos (Filtro)
        /// </summary>
        /// <returns>
        /// Comando con el filtro de empleados
        /// </returns>
        /// <param name='CodEmpleado'>Codigo del Empleado</param>
        /// <param name='Nombre1'>Primer Nombre del Empleado</param>
        /// <param name='Apellido1'>Primer Apellido del Empleado</param>
        /// <param name='CodTipoDocumento'>Tipo de Documento</param>
        /// <param name='NumDocumento'>Numero de documento de identidad del Empleado</param>
        /// <param name='CodEstadoEmpleado'>Estado del Empleado</param>
        /// <param name='CodCiudadResidencia'>Ciudad de residencia</param>
        /// <param name='CodProfesion'>Profesion del Empleado</param>
        /// <param name='Sexo'>Masculino o femenino para empleados</param>
        /// <param name='CodEstadoCivil'>Estado civil del empleado</param>
        public System.Data.IDbCommand CargarFiltro(object CodEmpleado, object Nombre1, object Apellido1, object CodTipoDocumento, object NumDocumento, object CodEstadoEmpleado, object CodCiudadResidencia, object CodProfesion, object Sexo, object CodEstadoCivil)
        {
            IDbCommand dc;

            // Builds only the condition part: each non-empty filter appends " AND ..." and no
            // SELECT or FROM is ever added. Column names are upper case, every value goes through
            // a named parameter, and Sexo is matched against CODGENERO.
            using (dc = Motor.CrearCommand(cnBD))
            {
                if (CodEmpleado.ToString() != "")
                    dc.CommandText += " AND CODEMPLEADO =" + Motor.CrearParam(dc, "CODEMPLEADO", CodEmpleado.ToString());

                if (Nombre1.ToString() != "")
                    dc.CommandText += " AND " + Motor.Sql.DividirParaLike(Nombre1.ToString(), "NOMBRE1", dc);

                if (Apellido1.ToString() != "")
                    dc.CommandText += " AND " + Motor.Sql.DividirParaLike(Apellido1.ToString(), "APELLIDO1", dc);

                if (CodTipoDocumento.ToString() != "")
                    dc.CommandText += " AND CODTIPODOCUMENTO=" + Motor.CrearParam(dc, "CODTIPODOCUMENTO", CodTipoDocumento.ToString());

                if (NumDocumento.ToString() != "")
                    dc.CommandText += " AND NUMDOCUMENTO = " + Motor.CrearParam(dc, "NUMDOCUMENTO", NumDocumento.ToString());

                if (CodEstadoEmpleado.ToString() != "")
                    dc.CommandText += " AND CODESTADOEMPLEADO = " + Motor.CrearParam(dc, "CODESTADOEMPLEADO", CodEstadoEmpleado.ToString());

                if (CodCiudadResidencia.ToString() != "")
                    dc.CommandText += " AND CODCIUDADRESIDENCIA = " + Motor.CrearParam(dc, "CODCIUDADRESIDENCIA", CodCiudadResidencia.ToString());

                if (CodProfesion.ToString() != "")
                    dc.CommandText += " AND CODPROFESION = " + Motor.CrearParam(dc, "CODPROFESION", CodProfesion.ToString());

                if (Sexo.ToString() != "(todo)")
                    dc.CommandText += " AND CODGENERO =" + Motor.CrearParam(dc, "CODGENERO", Sexo.ToString());

                if (CodEstadoCivil.ToString() != "")
                    dc.CommandText += " AND CODESTADOCIVIL=" + Motor.CrearParam(dc, "CODESTADOCIVIL", CodEstadoCivil.ToString());
            }
            return dc;
        }

        public string GetNivelEducacion(decimal CodEmpleado)
        {
            
            // Returns CODNIVELEDUCACION as text, with empty text passed as the default.
            string CmdNivelEducacion = "select  codniveleducacion from empleado_tpp   where codempleado= " + CodEmpleado.ToString();
            string LevelStudy = this.Motor.LeerEscalar(CmdNivelEducacion, "").ToString();
            return LevelStudy;
        }

        public string EmpleadoExiste(decimal CodEmpleado)
        {
            // Convert.ToString turns null or DBNull into an empty string, so the result is either
            // the code as text or empty.
            string empleado = "SELECT CODEMPLEADO FROM EMPLEADO_TPP WHERE CODEMPLEADO= " + CodEmpleado.ToString();
            String codigoEmpleado = Convert.ToString(this.Motor.LeerEscalar(empleado, string.Empty));

            return codigoEmpleado;
        }

        public string ValidarSecuenciaEmpleado(string Tabla)
        {
            IDbCommand dc;
            using (dc = this.Motor.CrearCommand(cnBD))
            {
                // Tabla is bound as the CODSECUENCIA parameter; a null Tabla throws on ToString
                // before the command runs. The SECUENCIA value comes back as text, with empty text
                // as the default.
                dc.CommandText = "SELECT SECUENCIA FROM SECUENCIA_TH WHERE CODSECUENCIA= " + this.Motor.CrearParam(dc, "CODSECUENCIA", Tabla.ToString());
                String codigoEmpleado = Convert.ToString(this.Motor.LeerEscalar(dc, string.Empty));

                return codigoEmpleado;
            }
        }

        public DataTable DataSourceFiltro
        {
            get
            {
                // Returns null when dsFiltro has no table named Filtro, since the name indexer of
                // DataTableCollection returns null for an unknown name. dsFiltro is a public field
                // and the constructor does not set it.
                return this.dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Devuelve el datasource de Empleado
        /// </summary>
        /// <returns>
        /// Datatable
        /// </returns>
        public DataTable DataSource
        {
            get
            {
                // Filled by Seleccionar(decimal). The audit rereads of the write methods use
                // dsEmpleadoAuditoria, so they do not change what this returns.
                return this.dsEmpleado.Tables["Empleado_TPP"];
            }
        }

        /// <summary>
        /// Selecciona los datos de el nombre numero de documento del empleado
        /// </summary>
        /// <param name="codEmpleado">codigo del empleado</param>
        /// <param name="numVinculacion">numero de vinculacion del empleado</param>
        /// <param name="vinculacionDet">numero de vinculacionDet del empleado</param>
        public void SeleccionarDatosEmpleado(string codEmpleado, string numVinculacion, string vinculacionDet)
        {
            // A new DataSet replaces dsDatos, so tables from earlier loaders are gone after this
            // call.
            this.dsDatos = new DataSet();
            // Each argument goes through Convert.ToDecimal and back to text, so "042" becomes "42"
            // and a null string becomes "0". Text that is not a number throws FormatException
            // before any SQL is built, so only normalized numbers reach the query text.
            codEmpleado = Convert.ToDecimal(codEmpleado).ToString();
            numVinculacion = Convert.ToDecimal(numVinculacion).ToString();
            vinculacionDet = Convert.ToDecimal(vinculacionDet).ToString();
            // Joins the vinculación detail to the employee, its vinculación and many lookup
            // tables; every join is a LEFT JOIN except the one to the document type. The
            // DEPENDENCIA subqueries return the governing dependency's name, falling back to the
            // dependency's own name. CONTACTO and TELEFONOCONTACTO take one FAMILIAR_TPP row with
            // CODPARENTESCO 21, limited by TOP 1 on SqlClient, by ROWNUM = 1 on OracleClient, and
            // not at all on other providers. The image join keeps DATODIGITAL 3 whose upper-cased
            // FORMATO is .JPG or .PNG.
            string CmdDatos = "select EMP.NUMDOCUMENTO,EMP.NOMBRE1,EMP.NOMBRE2,EMP.APELLIDO1,EMP.APELLIDO2,EMP.FECHANACIMIENTO,EMP.TELEFONO,EMP.DIRECCION,CECO.CENTROCOSTO,(SELECT CASE WHEN d2.Dependencia IS NULL THEN dep.Dependencia ELSE d2.Dependencia END Dependgobierna from DEPENDENCIA_TEO DEP, DependenciaGobiernaXTipo2_VREO dg LEFT JOIN Dependencia_TEO d2 ON d2.CodDependencia = dg.CodDependenciaGobierna, VinculacionDet_TPP vd WHERE DG.CODDEPENDENCIA = VD.CODDEPENDENCIA and DEP.CODDEPENDENCIA = DG.CODDEPENDENCIA and VD.NUMVINCULACION =" + numVinculacion.ToString() + " AND vd.VINCULACIONDET =" + vinculacionDet.ToString() + " ) DEPENDENCIA,(SELECT CASE WHEN d2.Dependencia IS NULL THEN dep.Dependencia ELSE d2.Dependencia END Dependgobierna from DEPENDENCIA_TEO DEP, DependenciaGobiernaXTipo2_VREO dg LEFT JOIN Dependencia_TEO d2 ON d2.CodDependencia = dg.CodDependenciaGobierna, VinculacionDet_TPP vd WHERE DG.CODDEPENDENCIA = VD.CODDEPENDENCIAENCARGO and DEP.CODDEPENDENCIA = DG.CODDEPENDENCIA and VD.NUMVINCULACION =" + numVinculacion.ToString() + " AND vd.VINCULACIONDET =" + vinculacionDet.ToString() + " ) DEPENDENCIAENCARGO,CIUD.CIUDAD,SUCR.SUCURSAL,VINC.FECHAINGRESOEMPRESA,NICO.NIVELCONTRATACION,VIES.VINCULACIONESTADO,VINC.RETIROFECHA,GRAD.GRADO," + this.Motor.Sql.TruncNumeric2("VIDE.BASICO") + " BASICO,caem2.CARGOEMPRESA as CARGOENCARGO," + this.Motor.Sql.TruncNumeric2("VIDE.BASICOENCARGO") + " BASICOENCARGO,ESQU.ESQUEMA, caem.CARGOEMPRESA, DDI.formato,vide.GRADOENCARGO, TD.TIPODOCUMENTO, EMP.MOVIL, CI.CIUDAD, EMP.GRUPOSANGUINEO, (SELECT " + (this.Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 1 " : " ") + " FM.NOMBRE1 " + this.Motor.Sql.Concat() + "' '" + this.Motor.Sql.Concat() + " (CASE WHEN FM.NOMBRE2 IS NULL THEN '' ELSE FM.NOMBRE2 " + this.Motor.Sql.Concat() + "' ' END) " + this.Motor.Sql.Concat() +
 " FM.APELLIDO1 " + this.Motor.Sql.Concat() + "' '" + this.Motor.Sql.Concat() + " (CASE WHEN FM.APELLIDO2 IS NULL THEN '' ELSE FM.APELLIDO2 END) FROM FAMILIAR_TPP FM " +
 " WHERE FM.CODPARENTESCO = 21 AND EMP.CODEMPLEADO = FM.CODEMPLEADO " + (this.Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM =1" : " ") + " )  CONTACTO," +
 "(SELECT " + (this.Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 1 " : " ") + " FM.TELEFONO " +
 "FROM FAMILIAR_TPP FM  WHERE FM.CODPARENTESCO = 21 AND EMP.CODEMPLEADO = FM.CODEMPLEADO " + (this.Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM =1" : " ") + " ) TELEFONOCONTACTO, " +
 " VP.VINCULACIONTIPO, AR.AREA, vide.TIPOREG, CECO.CENTROCOSTO, CE.CENTROCOSTO CENTROCOSTOENCARGO, IA.VALOR, IAS. VALOR VALORSUB " +
 " FROM vinculaciondet_tpp vide LEFT JOIN centrocosto_tpp ceco on VIDE.CODCENTROCOSTO = CECO.CODCENTROCOSTO left join EMPLEADO_TPP EMP on VIDE.CODEMPLEADO=EMP.CODEMPLEADO LEFT JOIN ciudad_th ciud ON vide.codciudadubicacionlaboral = ciud.codciudad LEFT JOIN sucursal_tpp sucr ON vide.codsucursal = sucr.codsucursal LEFT JOIN vinculacion_tpp vinc ON vide.codempleado = vinc.codempleado AND vide.numvinculacion = vinc.numvinculacion LEFT JOIN nivelcontratacion_tpp nico ON vide.codnivelcontratacion = nico.codnivelcontratacion LEFT JOIN vinculacionestado_tpp vies ON vies.codvinculacionestado = vinc.codvinculacionestado LEFT JOIN cargoempresa_tpp caem ON vide.codcargoempresa = caem.codcargoempresa LEFT JOIN grado_tpp grad ON vide.grado = grad.codgrado LEFT JOIN cargoempresa_tpp caem2 ON vide.codencargo = caem2.codcargoempresa LEFT JOIN esquema_tcl esqu ON vide.codesquema = esqu.codesquema " +
 " left join DATODIGITALEMPLEADO_TPP DDI on EMP.codempleado=DDI.CODEMPLEADO and DDI.CODDATODIGITAL=3 and ((" + this.Motor.Sql.Upper("DDI.FORMATO") + " = '.JPG') OR (" + this.Motor.Sql.Upper("DDI.FORMATO") + " ='.PNG'))" +
 "INNER JOIN TIPODOCUMENTO_TPP TD ON TD.CODTIPODOCUMENTO = EMP.CODTIPODOCUMENTO LEFT JOIN CIUDAD_TH CI ON CI.CODCIUDAD = EMP.CODCIUDADRESIDENCIA LEFT JOIN VINCULACIONTIPO_TPP VP ON VP.CODVINCULACIONTIPO = vide.CODVINCULACIONTIPO LEFT JOIN AREA_TPP AR ON AR.CODAREA = vide.CODAREA " +
 " LEFT JOIN centrocosto_tpp ce on VIDE.CODCENTROCOSTOENCARGO = CE.CODCENTROCOSTO LEFT JOIN INFOADICIONAL_TPP IA ON IA.CODEMPLEADO = EMP.CODEMPLEADO AND IA.CODINFOADICIONALTIPO = 'COTIZ'LEFT JOIN INFOADICIONAL_TPP IAS ON IAS.CODEMPLEADO = EMP.CODEMPLEADO AND IAS.CODINFOADICIONALTIPO = 'SUBCO'" +
 " WHERE vide.codempleado =" + codEmpleado.ToString() + " AND VINC.NUMVINCULACION =" + numVinculacion.ToString() + " AND "
 + " vide.VINCULACIONDET=" + vinculacionDet.ToString();

            // Results go to DatosEmpleado, the same table name CargarFiltroEmpleado(string) uses,
            // so Datos shows whichever of the two ran last.
            this.dcSelEmpleado.CommandText = CmdDatos;
            this.Motor.CargarDatos(this.dsDatos, this.daDatosEmpleado, "DatosEmpleado");
        }

        //CARGAR PROCEDIMIENTO RETENCION
        public void ProcedimientoRetencion(string NumVinculacion, string VinculacionDet)
        {
            // Only NumVinculacion is converted here; non-numeric text throws FormatException. The
            // converted text is inserted in four places in the query.
            this.dsDatos = new DataSet();
            NumVinculacion = Convert.ToDecimal(NumVinculacion).ToString();

            // Metodo para agregar Procedimiento de Retencion
            string CmdDatos =
                @"SELECT
                                    LQ.CODCONCEPTO,
                                    CP.CONCEPTO,
                                    SUM(" + this.Motor.Sql.TruncNumeric2("(CASE WHEN LQ.CODCONCEPTO = " + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(6063) THEN LQ.VALOR ELSE 0 END)") + @") PROCEDIMIENTO,
                                    SUM(" + this.Motor.Sql.TruncNumeric2("(CASE WHEN LQ.CODCONCEPTO = " + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(6064) THEN LQ.VALOR ELSE 0 END)") + @") PORCENTAJE
                                FROM VINCULACION_TPP V1
                                    INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = V1.NUMVINCULACION AND LQ.CODNOMINA=(SELECT MAX(CODNOMINA) FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION=" + NumVinculacion + @" AND ESTADO='H') AND LQ.CODPROCEDENCIA=1 AND LQ.FECHA=(SELECT MAX(L2.FECHA) FROM LIQUIDACION_TCL L2 WHERE L2.NUMVINCULACION=" + NumVinculacion + @" AND L2.CODNOMINA=(SELECT MAX(CODNOMINA) FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION=" + NumVinculacion + @" AND ESTADO='H')) --SOLO PROCEDENCIA DE NOMINA
                                    INNER JOIN CONCEPTO_TCL CP ON CP.CODCONCEPTO = LQ.CODCONCEPTO
                                WHERE V1.numvinculacion = " + NumVinculacion + @"
                                    AND LQ.CODCONCEPTO = " + this.Motor.Sql.Owner() + @"CONFIGURACION_FRH(6063) 
                                GROUP BY LQ.CODCONCEPTO, CP.CONCEPTO";


            // Sums LIQUIDACION_TCL values per concept for the latest payroll: the highest
            // CODNOMINA in LIQUIDACIONBASE_TCL with ESTADO "H", at that payroll's latest FECHA,
            // with CODPROCEDENCIA 1. The WHERE keeps only the CONFIGURACION_FRH(6063) concept, so
            // PORCENTAJE sums to 0 unless settings 6063 and 6064 name the same concept. The --
            // comment inside the text ends at the verbatim string's line break; putting the query
            // on one line would comment out everything after it.
            this.dcProcedimiento.CommandText = CmdDatos;
            // The result goes to the Procedimiento table.
            this.Motor.CargarDatos(this.dsDatos, this.daProcedimiento, "Procedimiento");
        }

        //CARGAR PORCENTAJE RETENCION
        public void PorcentajeRetencion(string NumVinculacion, string VinculacionDet)
        {
            // Replaces dsDatos as well, so running this after ProcedimientoRetencion drops the
            // Procedimiento table. A caller that needs both must read the first result before the
            // second call.
            this.dsDatos = new DataSet();
            NumVinculacion = Convert.ToDecimal(NumVinculacion).ToString();


            // Metodo para agregar Porcentaje de Retencion
            string CmdDatos =
                @"SELECT
                                    LQ.CODCONCEPTO,
                                    CP.CONCEPTO,
                                    SUM(" + this.Motor.Sql.TruncNumeric2("(CASE WHEN LQ.CODCONCEPTO = " + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(6063) THEN LQ.VALOR ELSE 0 END)") + @") PROCEDIMIENTO,
                                    SUM(" + this.Motor.Sql.TruncNumeric2("(CASE WHEN LQ.CODCONCEPTO = " + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(6064) THEN LQ.VALOR ELSE 0 END)") + @") PORCENTAJE
                                FROM VINCULACION_TPP V1
                                    INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = V1.NUMVINCULACION AND LQ.CODNOMINA=(SELECT MAX(CODNOMINA) FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION=" + NumVinculacion + @" AND ESTADO='H') AND LQ.CODPROCEDENCIA=1 AND LQ.FECHA=(SELECT MAX(L2.FECHA) FROM LIQUIDACION_TCL L2 WHERE L2.NUMVINCULACION=" + NumVinculacion + @" AND L2.CODNOMINA=(SELECT MAX(CODNOMINA) FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION=" + NumVinculacion + @" AND ESTADO='H')) --SOLO PROCEDENCIA DE NOMINA
                                    INNER JOIN CONCEPTO_TCL CP ON CP.CODCONCEPTO = LQ.CODCONCEPTO
                                WHERE V1.numvinculacion = " + NumVinculacion + @"
                                    AND LQ.CODCONCEPTO = " + this.Motor.Sql.Owner() + @"CONFIGURACION_FRH(6064) 
                                GROUP BY LQ.CODCONCEPTO, CP.CONCEPTO";


            // The text matches ProcedimientoRetencion except that the WHERE keeps the 6064
            // concept, so here PROCEDIMIENTO sums to 0 unless both settings name the same concept.
            this.dcPorcentaje.CommandText = CmdDatos;
            this.Motor.CargarDatos(this.dsDatos, this.daPorcentaje, "Porcentaje");
        }

        public void ImagenEmpleado(string codEmpleado)
        {
            this.dsDatos = new DataSet();
            // Matches formato exactly as ".jpg", with no Upper and no PNG, unlike the image join
            // in SeleccionarDatosEmpleado; whether ".JPG" rows match depends on the database
            // collation. Non-numeric codEmpleado text throws in Convert.ToDecimal.
            string CmdDatos = "select DATODIGITAL from DATODIGITALEMPLEADO_TPP where codempleado=" + Convert.ToDecimal(codEmpleado).ToString() + " and formato='.jpg'";

            this.dcSelEmpleado.CommandText = CmdDatos;
            // daDatosImagenEmpleado shares dcSelEmpleado and fills the DatosImagen table.
            this.Motor.CargarDatos(this.dsDatos, this.daDatosImagenEmpleado, "DatosImagen");
        }

        public DataTable DatosImagen
        {
            get
            {
                // Null when the last loader created a different table, for example right after
                // CargarFondos. Before any loader has run, dsDatos is null, so this getter throws
                // NullReferenceException.
                return this.dsDatos.Tables["DatosImagen"];
            }
        }

        public DataTable Datos
        {
            get
            {
                // Filled by SeleccionarDatosEmpleado or CargarFiltroEmpleado(string), whichever
                // ran last; null after any other loader.
                return this.dsDatos.Tables["DatosEmpleado"];
            }
        }

        public DataTable Procedimiento
        {
            get
            {
                // Filled only by ProcedimientoRetencion.
                return this.dsDatos.Tables["Procedimiento"];
            }
        }

        public DataTable Porcentaje
        {
            get
            {
                // Filled only by PorcentajeRetencion.
                return this.dsDatos.Tables["Porcentaje"];
            }
        }

        public DataTable DatosFondos
        {
            get
            {
                // Filled only by CargarFondos.
                return this.dsDatos.Tables["DatosFondos"];
            }
        }

        public DataTable DatosTribu
        {
            get
            {
                // Filled only by DatosTributarios.
                return this.dsDatos.Tables["DatosTribu"];
            }
        }

        public void CargarFondos(string CodEmpleado, string NumVinculacion, string VinculacionDetalle)
        {
            this.dsDatos = new DataSet();
            // Same normalization as SeleccionarDatosEmpleado: "042" becomes "42", a null string
            // becomes "0", and non-numeric text throws FormatException.
            CodEmpleado = Convert.ToDecimal(CodEmpleado).ToString();
            NumVinculacion = Convert.ToDecimal(NumVinculacion).ToString();
            VinculacionDetalle = Convert.ToDecimal(VinculacionDetalle).ToString();
            // Returns the fund type, the fund's third-party name and the affiliation dates, joined
            // through the given detail row. Because BETWEEN binds tighter than OR, the bracket
            // holds three alternatives. The first is an affiliation date between FECHAINI and
            // FECHAFIN, or today's date when FECHAFIN is null. The second is no disaffiliation
            // date, and the third is disaffiliation exactly on FECHAFIN.
            string CmdDatosFondos = @"select FT.FONDOTIPO,T.TERCERO,FE.FECHAAFILIACION,FE.FECHADESAFILIACION"
                                        + " from VINCULACIONDET_TPP VD ,FONDOXEMPLEADO_TPP FE,FONDOTIPO_TPP FT, TERCEROS_TCL T "
                                        + " where FT.CODFONDOTIPO=FE.CODFONDOTIPO and T.CODTERCERO=FE.CODFONDO and Fe.codempleado=VD.CODEMPLEADO and VD.CODEMPLEADO=" + CodEmpleado.ToString()
                                        + " and VD.NUMVINCULACION=" + NumVinculacion.ToString() + " and VD.VINCULACIONDET=" + VinculacionDetalle.ToString()
                                        + " and (FE.FECHAAFILIACION between VD.FECHAINI and case when VD.FECHAFIN is null " +
                                        " then " + this.Motor.Sql.Fecha(DateTime.Now.ToShortDateString()) + " else VD.FECHAFIN end or FE.FECHADESAFILIACION is null or FE.FECHADESAFILIACION=VD.FECHAFIN)";
            this.dcSelFondosEmpleado.CommandText = CmdDatosFondos;
            this.Motor.CargarDatos(this.dsDatos, this.daDatosFondos, "DatosFondos");
        }

        public void DatosTributarios(decimal NumVinculacion, decimal VinculacionDet)
        {
            // The arguments are already decimals, so there is no Convert step; their
            // current-culture text goes straight into the query.
            this.dsDatos = new DataSet();

            // Lists periodic novelties with ESTADO "R" whose concept is in collection "BENTRIBU",
            // for a vinculación with CODVINCULACIONESTADO 1. The VinculacionDet join matches on
            // the vinculación only, so the detail filter just requires that the detail number
            // exists under it.
            string CmdDatos = @"SELECT     
                                        NV.CODCONCEPTO,
                                        CP.CONCEPTO,
                                        " + this.Motor.Sql.TruncNumeric2("NV.VALOR") + @"  VALORCONCEPTO  
                                    FROM NOVPERIODICA_TCL NV
                                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = NV.NUMVINCULACION
                                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                        INNER JOIN CONCEPTO_TCL CP ON CP.CODCONCEPTO = NV.CODCONCEPTO
                                    WHERE
                                        NV.ESTADO = 'R'
                                        AND V.CODVINCULACIONESTADO = 1
                                        AND (EXISTS(SELECT 1 FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='BENTRIBU' AND CODCONCEPTO = NV.CODCONCEPTO))
                                        AND NV.NUMVINCULACION = " + NumVinculacion.ToString() + @"
                                        AND VD.VINCULACIONDET = " + VinculacionDet.ToString();

            this.dcSelTributario.CommandText = CmdDatos;
            this.Motor.CargarDatos(this.dsDatos, this.daDatosTributarios, "DatosTribu");
        }

        public void CargarImagen(string CodEmpleado)
        {
            // Runs ImagenEmpleado, so the image ends up in DatosImagen.
            ImagenEmpleado(CodEmpleado);
        }

        public void CargarFiltroEmpleado(string NumVinculacion)
        {
            this.dsDatos = new DataSet();
            NumVinculacion = Convert.ToDecimal(NumVinculacion).ToString();
            // Reads, as a scalar, the detail of the vinculación with the latest FechaIni. The
            // query below then uses it as the only detail to return.
            decimal id = Convert.ToDecimal(Motor.LeerEscalar("Select t1.vinculacionDet from vinculacionDet_TPP t1 " +
                    "WHERE FechaIni = (select max(fechaIni) fechaini from VinculacionDet_TPP where NUMVINCULACION = " + NumVinculacion + ") " +
                    "AND t1.NUMVINCULACION = " + NumVinculacion));

            // The detail comes back only when the vinculación's CODVINCULACIONESTADO is 1 or 2, so
            // any other state leaves DatosEmpleado empty. Empleado_VIPP supplies the EMPLEADO
            // column and Esquema_TCL supplies ESQUEMA.
            string CmdDatos = " SELECT VD.CODEMPLEADO CODEMPLEADO, VD.NUMVINCULACION NUMVINCULACION, VINCULACIONDET, FECHAINI,FECHAFIN ,EMPLEADO,ESQUEMA, " +
                this.Motor.Sql.TruncNumeric2("BASICO") + " BASICO ,VD.FECHACREACION FECHACREACION,TIPOREG " +
                "From VinculacionDet_TPP VD,Empleado_VIPP E,Vinculacion_TPP V,Esquema_TCL ES " +
                "Where E.CodEmpleado = VD.CodEmpleado and V.NumVinculacion = VD.NumVinculacion and VD.CodEmpleado = V.CodEmpleado and ES.CodEsquema = VD.CodEsquema " +
                "and VD.NUMVINCULACION=" + NumVinculacion.ToString() + " and V.CODVINCULACIONESTADO in (1,2) AND VD.VINCULACIONDET = " + id;
            this.dcSelEmpleado.CommandText = CmdDatos;
            this.Motor.CargarDatos(this.dsDatos, this.daDatosEmpleado, "DatosEmpleado");
        }

        public string ValidaActividadEconomica(string CodActividad)
        {
            IDbCommand dc;
            using (dc = this.Motor.CrearCommand(cnBD))
            {
                // Both the activity code and the flag "S" for ACTIVO are bound as parameters. When
                // no active row matches, the default empty text comes back.
                dc.CommandText = "select Actividad from ACTIVIDADECONOMICA_TH WHERE codActividad=" + this.Motor.CrearParam(dc, "codActividad", CodActividad) + " AND ACTIVO= " + this.Motor.CrearParam(dc, "ACTIVO", "S");
                return this.Motor.LeerEscalar(dc, "").ToString();
            }


        }

        public void ActualizarCorreo(decimal CodEmpleado, string Email, bool CambiaCorreo)
        {
            IDbCommand dc;
            using (dc = Motor.CrearCommand(cnBD))
            {
                // Builds a one-off command on cnBD, with no permission check, no snapshot before
                // or after, and no EmpleadoActualizacion row.
                dc.CommandText = "UPDATE EMPLEADO_TPP SET EMAIL = " + this.Motor.CrearParam(dc, "EMAIL", Email) + " WHERE CODEMPLEADO=" + this.Motor.CrearParam(dc, "CodEmpleado", CodEmpleado);
                this.Motor.EjecutarNoQuery(dc);
                // One audit entry is always written. CambiaCorreo true adds a second one, so a
                // changed address leaves two "U" entries for one update.
                Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "U", "Actualizacion de Correo");
                if (CambiaCorreo)
                    Motor.Auditoria.Pista(CodEmpleado, "PP", "Empleado", "U", "Datos Básicos: Cambio de Correo");

            }
        }

        public string ObtenerNombreEmpleadoCompleto(decimal codEmpleado)
        {
            using (var cto = new PPContexto(Motor))
            {
                string nomCompleto = string.Empty;
                // Returns an empty string when no employee has the code.
                var empleado = cto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);

                if (empleado != null)
                {
                    // Builds "type  document (names)" with two spaces after the type, and a null
                    // second name or surname becomes empty. For example, type T, document 123,
                    // names N1, null, A1, A2 give "T  123 (N1  A1 A2)".
                    nomCompleto = ObtenerTipoDocumentoEmpleadoComprobante(empleado.CODTIPODOCUMENTO)
                        + "  " + empleado.NUMDOCUMENTO + " (" + empleado.NOMBRE1 + " " + (empleado.NOMBRE2 != null ? empleado.NOMBRE2 : "")
                        + " " + empleado.APELLIDO1 + " " + (empleado.APELLIDO2 != null ? empleado.APELLIDO2 : "") + ")";
                }
                return nomCompleto;
            }
        }

        private string ObtenerTipoDocumentoEmpleadoComprobante(decimal codTipoDocumento)
        {
            using (var cto = new PPContexto(Motor))
            {
                // Runs in its own PPContexto. When no TipoDocumentoNom_MPP row has the code, tipo
                // is null and reading TIPODOCUMENTO throws NullReferenceException.
                var tipo = cto.TipoDocumentoNom_MPP.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento);
                return tipo.TIPODOCUMENTO;
            }
        }

        public List<PensionadoBeneficiarios_MPP> CargarBeneficiarioPensionados(string codEmpleado)
        {
            using (var cto = new PPContexto(Motor))
            {
                StringBuilder query = new StringBuilder();
                StringBuilder where = new StringBuilder();

                // Reads PENSIONADO_TPP rows whose CODCAUSANTE is the given code, with the names
                // and document of each row's own employee. The LEFT JOIN carries CODPENSIONADOTIPO
                // = 2 in its ON clause, and the INNER JOIN on the document type then drops rows
                // with no matched employee, so only type 2 rows come back.
                query.Append("SELECT EM.NOMBRE1, EM.NOMBRE2, EM.APELLIDO1,  EM.APELLIDO2 , EM.NUMDOCUMENTO NUMBENEFICIARIO, TP.TIPODOCUMENTO AS TDCBENEFICIARIO");
                query.Append(" FROM  PENSIONADO_TPP PT");
                query.Append(" LEFT JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = PT.CODEMPLEADO AND PT.CODPENSIONADOTIPO = 2");
                query.Append(" INNER JOIN TIPODOCUMENTO_TPP TP ON TP.CODTIPODOCUMENTO = EM.CODTIPODOCUMENTO");
                // Convert.ToDecimal makes sure only a number reaches the text; non-numeric input
                // throws FormatException.
                query.Append(" WHERE PT.CODCAUSANTE = " + Convert.ToDecimal(codEmpleado).ToString());


                // Database.SqlQuery maps result columns to properties by name, so the aliases
                // NUMBENEFICIARIO and TDCBENEFICIARIO must match the property names of
                // PensionadoBeneficiarios_MPP.
                return cto.Database.SqlQuery<PensionadoBeneficiarios_MPP>(query.ToString()).ToList();
            }

        }

        public List<PensionadoNomina> CargarListaCodNominasPensionado(string codEmpleado)
        {
            using (var cto = new PPContexto(Motor))
            {
                StringBuilder query = new StringBuilder();

                // Returns each CODNOMINA whose vinculación belongs to one of the employee's
                // PENSIONADO_TPP rows, with "-" as a constant DESCRIPCION. The WHERE on B makes
                // the LEFT JOIN act as an inner match. With no DISTINCT, a payroll appears once
                // per matching pensionado row.
                query.Append("SELECT A.CODNOMINA , '-' DESCRIPCION ");
                query.Append(" FROM  liquidacionbase_tcl  A");
                query.Append(" LEFT JOIN PENSIONADO_TPP B ");
                query.Append(" ON   A.NUMVINCULACION =   B.NUMVINCULACION ");
                query.Append(" WHERE B.CODEMPLEADO =  " + Convert.ToDecimal(codEmpleado).ToString());

                return cto.Database.SqlQuery<PensionadoNomina>(query.ToString()).ToList();
            }
        }

        public List<PensionadoNumVinculacion> CargarListaCodNumvinculacionPensionado(string codEmpleado)
        {
            using (var cto = new PPContexto(Motor))
            {
                StringBuilder query = new StringBuilder();

                // TO_CHAR returns FECHARESOLUCION as DD/MM/YYYY text in FECHARESOLUCION_FORMATO,
                // and unlike SeleccionarDatosEmpleado this text has no provider branch. Every join
                // is inner, so a vinculación missing its state, pensionado, pension type or
                // pension row is left out.
                query.Append("SELECT D.NUMVINCULACION, Z.PENSIONTIPO, X.NUMERORESOLUCION, TO_CHAR(X.FECHARESOLUCION, 'DD/MM/YYYY') AS FECHARESOLUCION_FORMATO, E.VINCULACIONESTADO AS ESTADO");
                query.Append(" FROM VINCULACION_TPP D");
                query.Append(" INNER JOIN  VINCULACIONESTADO_TPP E ");
                query.Append(" ON d.codvinculacionestado = e.codvinculacionestado ");
                query.Append(" INNER JOIN PENSIONADO_TPP A ");
                query.Append(" ON a.numvinculacion = D.numvinculacion ");
                query.Append(" INNER JOIN PENSIONTIPO_TH Z ");
                query.Append(" ON a.codpensiontipo = z.codpensiontipo ");
                query.Append(" INNER JOIN PENSION_TPP X ");
                query.Append(" ON A.CODPENSION = X.CODPENSION ");
                query.Append(" WHERE D.CODEMPLEADO =  " + Convert.ToDecimal(codEmpleado).ToString());

                // Columns map onto PensionadoNumVinculacion properties by name, so renaming an
                // alias also requires renaming the matching property.
                return cto.Database.SqlQuery<PensionadoNumVinculacion>(query.ToString()).ToList();
            }
        }

    }
}
