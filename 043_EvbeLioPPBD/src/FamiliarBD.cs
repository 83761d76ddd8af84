/*
 * Reads and writes rows of the Familiar_TPP table, each keyed by CodEmpleado plus Consecutivo, and
 * runs count, lookup and date-range queries over that table and a few related ones. The
 * constructor builds insert, update, delete and select commands once on a single connection, and
 * Insertar, Actualizar, Seleccionar and Borrar only fill their parameter values and run them.
 * Every write first reloads the affected row into a separate audit dataset through the
 * three-argument Seleccionar, serializes it to JSON and hands the snapshot to
 * Motor.Auditoria.Pista. The helper methods use ad-hoc commands or SQL strings read through
 * Motor.LeerEscalar, and the model-based queries go through a PPContexto that is created on first
 * use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Data.Common;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Holds reusable commands and datasets, so parameter values set by one call stay on the
    /// command until the next call overwrites them.
    /// </summary>
    public class FamiliarBD : BaseBD
    {
		#region Atributos

        /// <summary>
        /// Target of the two-argument Seleccionar and the table exposed by DataSource.
        /// </summary>
        private FamiliarDs dsFamiliar;
        /// <summary>
        /// Filled only by the three-argument Seleccionar so that audit snapshots never replace what
        /// DataSource shows.
        /// </summary>
        private FamiliarDs dsFamiliarAuditoria;
        /// <summary>
        /// Built once in the constructor; Insertar only sets values on it.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Shared by both Seleccionar overloads through daDatos, since the adapter was created over
        /// this command.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// One connection from Motor, used by every command created in this class, including the
        /// short-lived ones in the helper methods.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter whose select command is dcSel; CargarDatos fills datasets through it.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Public dataset whose "Filtro" table is returned by DataSourceFiltro.
        /// </summary>
        public DataSet dsFiltro;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor de la Clase Familiar
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos a utilizar</param>
		public FamiliarBD(Motor MotorBD) : base(MotorBD)
        {
            // Two separate FamiliarDs instances keep the caller-facing data apart from the
            // before/after snapshots used for auditing.
            dsFamiliar = new FamiliarDs();
            dsFamiliarAuditoria = new FamiliarDs();
            // Every command below is created on this same connection object.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel, so whatever key values were last set on dcSel decide
            // which row CargarDatos loads.
            daDatos = Motor.CrearDataAdapter(dcSel);


            // Each CrearParam call returns the placeholder text that is spliced into the SQL for
            // the named parameter on dcIns; the five date columns are declared as DbType.Date and
            // all others keep the default type. Insertar must set a value for every name used
            // here.
            dcIns.CommandText = "Insert into Familiar_TPP(CodEmpleado,Consecutivo,NumDoc,CodTipoDocumento,Nombre,FechaNacimiento,Subsidio,Dependencia,CodParentesco,CodCiudadNacimiento,Telefono,Direccion,GrupoSanguineo,CodCiudadResidencia,EMail,Nombre1,Nombre2,Apellido1,Apellido2,CodConceptoUPC,ContactoEmergencia,CodGradoDiscapacidad,CodTipoDIscapacidad,Condicionespecial,CODMEDICINAPREPAGADA,BENEFICIOSPREPAGADA,FECHAINIBENEFICIOSPREPAGADA,FECHAFINBENEFICIOSPREPAGADA, DEPTRIBUTARIO, FECHAINIDEPTRIBUTARIO,FECHAFINDEPTRIBUTARIO) values(" + this.Motor.CrearParam(this.dcIns, "CodEmpleado") + "," + this.Motor.CrearParam(this.dcIns, "Consecutivo") + "," + this.Motor.CrearParam(this.dcIns, "NumDoc") + "," + this.Motor.CrearParam(this.dcIns, "CodTipoDocumento") + "," + this.Motor.CrearParam(this.dcIns, "Nombre") + "," + this.Motor.CrearParam(this.dcIns, "FechaNacimiento", DbType.Date) + "," + this.Motor.CrearParam(this.dcIns, "Subsidio") + "," + this.Motor.CrearParam(this.dcIns, "Dependencia") + "," + this.Motor.CrearParam(this.dcIns, "CodParentesco") + "," + this.Motor.CrearParam(this.dcIns, "CodCiudadNacimiento") + "," + this.Motor.CrearParam(this.dcIns, "Telefono") + "," + this.Motor.CrearParam(this.dcIns, "Direccion") + "," + this.Motor.CrearParam(this.dcIns, "GrupoSanguineo") + "," + this.Motor.CrearParam(this.dcIns, "CodCiudadResidencia") + "," + this.Motor.CrearParam(this.dcIns, "EMail") + "," + this.Motor.CrearParam(this.dcIns, "Nombre1") + "," + this.Motor.CrearParam(this.dcIns, "Nombre2") + "," + this.Motor.CrearParam(this.dcIns, "Apellido1") + "," + this.Motor.CrearParam(this.dcIns, "Apellido2") + "," + this.Motor.CrearParam(this.dcIns, "CodConceptoUPC") + "," + this.Motor.CrearParam(this.dcIns, "ContactoEmergencia") + "," + this.Motor.CrearParam(this.dcIns, "CodGradoDiscapacidad") + "," + this.Motor.CrearParam(this.dcIns, "CodTipoDIscapacidad") + "," + this.Motor.CrearParam(this.dcIns, "CondicionEspecial") + "," + this.Motor.CrearParam(this.dcIns, "CODMEDICINAPREPAGADA") + "," + this.Motor.CrearParam(this.dcIns, "BENEFICIOSPREPAGADA") + "," + this.Motor.CrearParam(this.dcIns, "FECHAINIBENEFICIOSPREPAGADA", DbType.Date) + "," + this.Motor.CrearParam(this.dcIns, "FECHAFINBENEFICIOSPREPAGADA", DbType.Date) + "," + this.Motor.CrearParam(this.dcIns, "DEPTRIBUTARIO") + "," + this.Motor.CrearParam(this.dcIns, "FECHAINIDEPTRIBUTARIO", DbType.Date) + "," + this.Motor.CrearParam(this.dcIns, "FECHAFINDEPTRIBUTARIO", DbType.Date) + ")";
            // Sets every non-key column and matches exactly one row by the composite key
            // CodEmpleado plus Consecutivo, which are bound as parameters last.
            dcUpd.CommandText = "Update Familiar_TPP set NumDoc=" + this.Motor.CrearParam(this.dcUpd, "NumDoc") + ",CodTipoDocumento=" + this.Motor.CrearParam(this.dcUpd, "CodTipoDocumento") + ",Nombre=" + this.Motor.CrearParam(this.dcUpd, "Nombre") + ",FechaNacimiento=" + this.Motor.CrearParam(this.dcUpd, "FechaNacimiento", DbType.Date) + ",Subsidio=" + this.Motor.CrearParam(this.dcUpd, "Subsidio") + ",Dependencia=" + this.Motor.CrearParam(this.dcUpd, "Dependencia") + ",CodParentesco=" + this.Motor.CrearParam(this.dcUpd, "CodParentesco") + ",CodCiudadNacimiento=" + this.Motor.CrearParam(this.dcUpd, "CodCiudadNacimiento") + ",Telefono=" + this.Motor.CrearParam(this.dcUpd, "Telefono") + ",Direccion=" + this.Motor.CrearParam(this.dcUpd, "Direccion") + ",GrupoSanguineo=" + this.Motor.CrearParam(this.dcUpd, "GrupoSanguineo") + ",CodCiudadResidencia=" + this.Motor.CrearParam(this.dcUpd, "CodCiudadResidencia") + ",EMail=" + this.Motor.CrearParam(this.dcUpd, "EMail") + ",Nombre1=" + this.Motor.CrearParam(this.dcUpd, "Nombre1") + ",Nombre2=" + this.Motor.CrearParam(this.dcUpd, "Nombre2") + ",Apellido1=" + this.Motor.CrearParam(this.dcUpd, "Apellido1") + ",Apellido2=" + this.Motor.CrearParam(this.dcUpd, "Apellido2") + ",CodConceptoUPC=" + this.Motor.CrearParam(this.dcUpd, "CodConceptoUPC") + ",ContactoEmergencia=" + this.Motor.CrearParam(this.dcUpd, "ContactoEmergencia") + ",CondicionEspecial=" + this.Motor.CrearParam(this.dcUpd, "CondicionEspecial") + ",CodGradoDiscapacidad=" + this.Motor.CrearParam(this.dcUpd, "CodGradoDiscapacidad") + ",CodTipoDIscapacidad=" + this.Motor.CrearParam(this.dcUpd, "CodTipoDIscapacidad") + ",CODMEDICINAPREPAGADA=" + this.Motor.CrearParam(this.dcUpd, "CODMEDICINAPREPAGADA") + ",BENEFICIOSPREPAGADA=" + this.Motor.CrearParam(this.dcUpd, "BENEFICIOSPREPAGADA") + ",FECHAINIBENEFICIOSPREPAGADA=" + this.Motor.CrearParam(this.dcUpd, "FECHAINIBENEFICIOSPREPAGADA", DbType.Date) + ",FECHAFINBENEFICIOSPREPAGADA=" + this.Motor.CrearParam(this.dcUpd, "FECHAFINBENEFICIOSPREPAGADA", DbType.Date) + ", DEPTRIBUTARIO = " + this.Motor.CrearParam(this.dcUpd, "DEPTRIBUTARIO") + ",FECHAINIDEPTRIBUTARIO=" + this.Motor.CrearParam(this.dcUpd, "FECHAINIDEPTRIBUTARIO", DbType.Date) + ",FECHAFINDEPTRIBUTARIO=" + this.Motor.CrearParam(this.dcUpd, "FECHAFINDEPTRIBUTARIO", DbType.Date) + " where  CodEmpleado=" + this.Motor.CrearParam(this.dcUpd, "CodEmpleado") + " And Consecutivo=" + this.Motor.CrearParam(this.dcUpd, "Consecutivo");
            // Deletes by the same composite key, so at most the row with that employee code and
            // consecutive number is removed.
            dcDel.CommandText = "Delete from Familiar_TPP  where CodEmpleado=" + this.Motor.CrearParam(this.dcDel, "CodEmpleado") + " And Consecutivo=" + this.Motor.CrearParam(this.dcDel, "Consecutivo");
            // Reads the full column set for one key pair; this is the row shape that the audit
            // snapshots serialize.
            dcSel.CommandText = "Select CodEmpleado,Consecutivo,NumDoc,CodTipoDocumento,Nombre,FechaNacimiento,Subsidio,Dependencia,CodParentesco,CodCiudadNacimiento,Telefono,Direccion,GrupoSanguineo,CodCiudadResidencia,EMail,Nombre1,Nombre2,Apellido1,Apellido2,CodConceptoUPC,ContactoEmergencia,Codtipodiscapacidad,Codgradodiscapacidad,Condicionespecial,CODMEDICINAPREPAGADA,BENEFICIOSPREPAGADA,FECHAINIBENEFICIOSPREPAGADA,FECHAFINBENEFICIOSPREPAGADA,DEPTRIBUTARIO,FECHAINIDEPTRIBUTARIO,FECHAFINDEPTRIBUTARIO from Familiar_TPP  where CodEmpleado=" + this.Motor.CrearParam(this.dcSel, "CodEmpleado") + " And Consecutivo=" + this.Motor.CrearParam(this.dcSel, "Consecutivo");

        }
        #endregion

        #region Metodos  GetDispose
        /// <summary>
        /// Disposes the connection, dsFamiliar and the four commands only when called with
        /// disposing true, but clears the references in both paths before deferring to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The connection is disposed first; the commands created on it are disposed right
                // after.
                cnBD.Dispose();
                dsFamiliar.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsFamiliar = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        #endregion
        #region Metodos Generados

       #region Insertar
		/// <summary>
		/// Permite Insertar registro en la tabla Familiar
        /// </summary>
        public void Insertar(decimal CodEmpleado,
        decimal Consecutivo,
        string NumDoc,
        decimal CodTipoDocumento,
        string Nombre,
        DateTime? FechaNacimiento,
        decimal Subsidio,
        decimal Dependencia,
        decimal CodParentesco,
        decimal CodCiudadNacimiento,
        object Telefono,
        object Direccion,
        string GrupoSanguineo,
        decimal CodCiudadResidencia,
        object EMail,
        string Nombre1,
        object Nombre2,
        string Apellido1,
        object Apellido2,
        object CodConceptoUPC,
        string ContactoEmergencia,
        object CodGradoDiscapacidad,
        object CodTipoDIscapacidad,
        string CondicionEspecial,
        object CODMEDICINAPREPAGADA,
        object BENEFICIOSPREPAGADA,
        object FECHAINIBENEFICIOSPREPAGADA,
        object FECHAFINBENEFICIOSPREPAGADA,
        decimal Deptributario,
        object FECHAINIDEPTRIBUTARIO,
        object FECHAFINDEPTRIBUTARIO)
		{
		    // The permission check for operation "I" on "Familiar" runs before any parameter is
		    // touched.
		    Motor.Seguridad.Permiso("Familiar", "I");			
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Consecutivo", Consecutivo);
            Motor.ValorParam(dcIns, "NumDoc", NumDoc);
            Motor.ValorParam(dcIns, "CodTipoDocumento", CodTipoDocumento);
            Motor.ValorParam(dcIns, "Nombre", Nombre);
            // FechaNacimiento is nullable here, whereas Actualizar takes a plain DateTime, so only
            // an insert can store a row without a birth date from this method.
            Motor.ValorParam(dcIns, "FechaNacimiento", FechaNacimiento);
            Motor.ValorParam(dcIns, "Subsidio", Subsidio);
            Motor.ValorParam(dcIns, "Dependencia", Dependencia);
            Motor.ValorParam(dcIns, "CodParentesco", CodParentesco);
            Motor.ValorParam(dcIns, "CodCiudadNacimiento", CodCiudadNacimiento);
            Motor.ValorParam(dcIns, "Telefono", Telefono);
            Motor.ValorParam(dcIns, "Direccion", Direccion);
            Motor.ValorParam(dcIns, "GrupoSanguineo", GrupoSanguineo);
            Motor.ValorParam(dcIns, "CodCiudadResidencia", CodCiudadResidencia);
            Motor.ValorParam(dcIns, "EMail", EMail);
            Motor.ValorParam(dcIns, "Nombre1", Nombre1);
            Motor.ValorParam(dcIns, "Nombre2", Nombre2);
            Motor.ValorParam(dcIns, "Apellido1", Apellido1);
            Motor.ValorParam(dcIns, "Apellido2", Apellido2);
            // A null, blank or "0" CodConceptoUPC is stored as DBNull; for example "0" becomes
            // NULL while "12" is stored as 12. Actualizar passes the value through unchanged.
            Motor.ValorParam(dcIns, "CodConceptoUPC", ((CodConceptoUPC == null || string.IsNullOrWhiteSpace(CodConceptoUPC.ToString()) || CodConceptoUPC.ToString().Equals("0")) ? DBNull.Value : CodConceptoUPC));
            Motor.ValorParam(dcIns, "ContactoEmergencia", ContactoEmergencia);
            Motor.ValorParam(dcIns, "CodGradoDiscapacidad", CodGradoDiscapacidad);
            Motor.ValorParam(dcIns, "CodTipoDIscapacidad", CodTipoDIscapacidad);
            Motor.ValorParam(dcIns, "CondicionEspecial", CondicionEspecial);
            Motor.ValorParam(dcIns, "CODMEDICINAPREPAGADA", CODMEDICINAPREPAGADA);
            Motor.ValorParam(dcIns, "BENEFICIOSPREPAGADA", BENEFICIOSPREPAGADA);
            Motor.ValorParam(dcIns, "FECHAINIBENEFICIOSPREPAGADA", FECHAINIBENEFICIOSPREPAGADA);
            Motor.ValorParam(dcIns, "FECHAFINBENEFICIOSPREPAGADA", FECHAFINBENEFICIOSPREPAGADA);
 
            // The decimal Deptributario argument feeds the DEPTRIBUTARIO column; the date checks
            // in ValidacionDepEntreFechasI and ValidacionDepEntreFechasU only count rows where
            // this column equals 1.
            Motor.ValorParam(dcIns, "DEPTRIBUTARIO", Deptributario);
            Motor.ValorParam(dcIns, "FECHAINIDEPTRIBUTARIO", FECHAINIDEPTRIBUTARIO);
            Motor.ValorParam(dcIns, "FECHAFINDEPTRIBUTARIO", FECHAFINDEPTRIBUTARIO);
            // The insert runs first so that the reload on the next line can read the new row back.
            Motor.EjecutarNoQuery(dcIns);
            // Reloads the inserted row into dsFamiliarAuditoria, the dataset that the snapshot on
            // the next line serializes.
            Seleccionar(CodEmpleado, Consecutivo, false);
            string Auditoria = Motor.Auditoria.SerializarJson(this.dsFamiliarAuditoria.Tables["Familiar_TPP"]);
            // Records operation "I" for module "PP" with the new row as the only snapshot.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Familiar", "I", Auditoria);
        }
        #endregion

        #region Actualizar
		/// <summary>
		/// Permite Actualizar registro en la tabla Familiar
        /// </summary>
        public void Actualizar(decimal CodEmpleado,
        decimal Consecutivo,
        string NumDoc,
        decimal CodTipoDocumento,
        string Nombre,
        DateTime FechaNacimiento,
        decimal Subsidio,
        decimal Dependencia,
        decimal CodParentesco,
        decimal CodCiudadNacimiento,
        object Telefono,
        object Direccion,
        string GrupoSanguineo,
        decimal CodCiudadResidencia,
        object EMail,
        string Nombre1,
        object Nombre2,
        string Apellido1,
        object Apellido2,
        object CodConceptoUPC,
        string ContactoEmergencia,
        object CodGradoDiscapacidad,
        object CodTipoDIscapacidad,
        string CondicionEspecial,
        object CODMEDICINAPREPAGADA,
        object BENEFICIOSPREPAGADA,
        object FECHAINIBENEFICIOSPREPAGADA,
        object FECHAFINBENEFICIOSPREPAGADA,
        decimal Deptributario,
        object FECHAINIDEPTRIBUTARIO = null,
        object FECHAFINDEPTRIBUTARIO = null)
		{
		    // Permission is checked for operation "U" before parameters are set or anything is
		    // read.
		    Motor.Seguridad.Permiso("Familiar", "U");
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "Consecutivo", Consecutivo);
            Motor.ValorParam(dcUpd, "NumDoc", NumDoc);
            Motor.ValorParam(dcUpd, "CodTipoDocumento", CodTipoDocumento);
            Motor.ValorParam(dcUpd, "Nombre", Nombre);
            Motor.ValorParam(dcUpd, "FechaNacimiento", FechaNacimiento);
            Motor.ValorParam(dcUpd, "Subsidio", Subsidio);
            Motor.ValorParam(dcUpd, "Dependencia", Dependencia);
            Motor.ValorParam(dcUpd, "CodParentesco", CodParentesco);
            Motor.ValorParam(dcUpd, "CodCiudadNacimiento", CodCiudadNacimiento);
            Motor.ValorParam(dcUpd, "Telefono", Telefono);
            Motor.ValorParam(dcUpd, "Direccion", Direccion);
            Motor.ValorParam(dcUpd, "GrupoSanguineo", GrupoSanguineo);
            Motor.ValorParam(dcUpd, "CodCiudadResidencia", CodCiudadResidencia);
            Motor.ValorParam(dcUpd, "EMail", EMail);
            Motor.ValorParam(dcUpd, "Nombre1", Nombre1);
            Motor.ValorParam(dcUpd, "Nombre2", Nombre2);
            Motor.ValorParam(dcUpd, "Apellido1", Apellido1);
            Motor.ValorParam(dcUpd, "Apellido2", Apellido2);
            // Unlike Insertar, a "0" or blank CodConceptoUPC is written as given instead of being
            // turned into NULL.
            Motor.ValorParam(dcUpd, "CodConceptoUPC", CodConceptoUPC);
            Motor.ValorParam(dcUpd, "ContactoEmergencia", ContactoEmergencia);
            Motor.ValorParam(dcUpd, "CodGradoDiscapacidad", CodGradoDiscapacidad);
            Motor.ValorParam(dcUpd, "CodTipoDIscapacidad", CodTipoDIscapacidad);
            Motor.ValorParam(dcUpd, "CondicionEspecial", CondicionEspecial);
            Motor.ValorParam(dcUpd, "CODMEDICINAPREPAGADA", CODMEDICINAPREPAGADA);
            Motor.ValorParam(dcUpd, "BENEFICIOSPREPAGADA", BENEFICIOSPREPAGADA);
            Motor.ValorParam(dcUpd, "FECHAINIBENEFICIOSPREPAGADA", FECHAINIBENEFICIOSPREPAGADA);
            Motor.ValorParam(dcUpd, "FECHAFINBENEFICIOSPREPAGADA", FECHAFINBENEFICIOSPREPAGADA);
  
            Motor.ValorParam(dcUpd, "DEPTRIBUTARIO", Deptributario);
            // FECHAINIDEPTRIBUTARIO and FECHAFINDEPTRIBUTARIO default to null when callers omit
            // them.
            Motor.ValorParam(dcUpd, "FECHAINIDEPTRIBUTARIO", FECHAINIDEPTRIBUTARIO);
            Motor.ValorParam(dcUpd, "FECHAFINDEPTRIBUTARIO", FECHAFINDEPTRIBUTARIO);
            // Loads the row before the update runs, so AuditoriaAnterior holds the old values.
            Seleccionar(CodEmpleado, Consecutivo, false);
            string AuditoriaAnterior = Motor.Auditoria.SerializarJson(this.dsFamiliarAuditoria.Tables["Familiar_TPP"]);
            // The update must run between the two reloads; moving it earlier would make both
            // snapshots show the new values.
            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(CodEmpleado, Consecutivo, false);
            string AuditoriaActual = Motor.Auditoria.SerializarJson(this.dsFamiliarAuditoria.Tables["Familiar_TPP"]);
            // Pista receives the current snapshot first and the previous one second.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Familiar", "U", AuditoriaActual, AuditoriaAnterior);
		    
        }
        #endregion

        #region Seleccionar
		/// <summary>
		/// Permite Seleccionar registro en la tabla Familiar
        /// </summary>
        public void Seleccionar(decimal CodEmpleado,decimal Consecutivo)
		{
		    // The permission check for operation "S" runs before the select, so the read is gated
		    // like the writes.
		    Motor.Seguridad.Permiso("Familiar", "S");
		    Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "Consecutivo", Consecutivo);
		    // Loads into dsFamiliar, so DataSource reflects this key pair after the call.
		    Motor.CargarDatos(dsFamiliar, daDatos,"Familiar_TPP");
		    string Auditoria = Motor.Auditoria.SerializarJson(this.dsFamiliar.Tables["Familiar_TPP"]);
            // Even plain reads are recorded in the audit trail, with the loaded rows serialized as
            // JSON.
            Motor.Auditoria.Pista(CodEmpleado,"PP","Familiar","S",Auditoria);
		}
        #endregion

        #region SeleccionarAuditoria
		/// <summary>
		/// Permite Seleccionar registro de consulta en la tabla Familiar
        /// </summary>
        public void Seleccionar(decimal CodEmpleado,decimal Consecutivo, bool auditoriaConsulta)
		{
		    // Reloads for every provider other than SqlClient; with SqlClient it reloads only when
		    // Motor reports no active transaction. Inside a SqlClient transaction,
		    // dsFamiliarAuditoria keeps whatever it held before, and callers serialize those
		    // contents. This overload performs no permission check and writes no audit entry, and
		    // the bool argument is not read.
		    if ((((Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient)) || ((Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient) & (!Motor.TransaccionActiva))))
            {
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "Consecutivo", Consecutivo);
                // Shares dcSel and daDatos with the two-argument Seleccionar, so it overwrites the
                // key values left on dcSel by an earlier call.
                Motor.CargarDatos(dsFamiliarAuditoria, daDatos,"Familiar_TPP");
            }
        }
        #endregion

        #region Borrar
		/// <summary>
		/// Permite Borrar registro en la tabla Familiar
        /// </summary>
        public void Borrar(decimal CodEmpleado,decimal Consecutivo)
		{
		    // Permission for operation "D" is checked before the row is read or deleted.
		    Motor.Seguridad.Permiso("Familiar", "D");
		    Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
		    // The snapshot has to be taken before the delete on the next lines, because the row no
		    // longer exists afterwards.
		    Seleccionar(CodEmpleado, Consecutivo, false);
		    string Auditoria = Motor.Auditoria.SerializarJson(this.dsFamiliarAuditoria.Tables["Familiar_TPP"]);
		    Motor.EjecutarNoQuery(dcDel);
            // An empty string is passed as the current snapshot and the deleted row as the
            // previous one, matching the argument order Actualizar uses.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Familiar", "D", "", Auditoria);
		}
		#endregion



        #endregion

        #region Metodos Adicionales
        /// <summary>
        /// Returns CODESTADOCIVIL for the employee, and the inner join keeps the result only when
        /// that code also exists in ESTADOCIVIL_TPP. The employee code is concatenated into the SQL
        /// text as a number.
        /// </summary>
        public decimal BuscarEstadoCivil(decimal codEmpleado)
        {

            string SeleccionarSalario = @"	SELECT
								E.CODESTADOCIVIL
							FROM
								EMPLEADO_TPP E
								INNER JOIN ESTADOCIVIL_TPP EC ON E.CODESTADOCIVIL = EC.CODESTADOCIVIL
							WHERE
							   E.CODEMPLEADO =" + codEmpleado.ToString();

            // LeerEscalar is called with 0 as its second argument, and its result is converted
            // with Convert.ToDecimal.
            decimal Result = Convert.ToDecimal(Motor.LeerEscalar(SeleccionarSalario,0));
            return Result;
        }

        /// <summary>
        /// Counts Familiar_TPP rows of the employee whose codparentesco is '9' or '10' and returns
        /// true when that count is above zero.
        /// </summary>
        public bool TieneHermanos(decimal codEmpleado)
        {

            string SeleccionarSalario = @"SELECT count(*) FROM familiar_tpp WHERE codparentesco IN ('9','10') AND codempleado = " + codEmpleado.ToString();

            // The scalar is turned into text and parsed back with decimal.Parse, so a count of 2
            // becomes "2" and then 2m.
            decimal Result = decimal.Parse(Motor.LeerEscalar(SeleccionarSalario, 0).ToString());
            if (Result == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the same count as TieneHermanos but returns the number itself, for example 2 for
        /// two matching rows.
        /// </summary>
        public decimal TieneHermanosCantidad(decimal codEmpleado)
        {

            string SeleccionarSalario = @"SELECT count(*) FROM familiar_tpp WHERE codparentesco IN ('9','10') AND codempleado = " + codEmpleado.ToString();

            decimal Result = decimal.Parse(Motor.LeerEscalar(SeleccionarSalario, 0).ToString());
            return Result;
        }


        /// <summary>
        /// Like TieneHermanos, but only rows with beneficiosprepagada = 'S' are counted.
        /// </summary>
        public bool TieneHermanosBeneficio(decimal codEmpleado)
        {

            string SeleccionarSalario = @"SELECT count(*) FROM familiar_tpp WHERE codparentesco IN ('9','10') AND beneficiosprepagada = 'S' AND codempleado = " + codEmpleado.ToString();

            decimal Result = decimal.Parse(Motor.LeerEscalar(SeleccionarSalario, 0).ToString());
            if (Result == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts every Familiar_TPP row of the employee, whatever its codparentesco.
        /// </summary>
        public decimal CantidadNucleoFamiliar(decimal codEmpleado)
        {

            string SeleccionarSalario = @"SELECT count(*) FROM familiar_tpp WHERE codempleado = " + codEmpleado.ToString();

            decimal Result = Convert.ToDecimal(Motor.LeerEscalar(SeleccionarSalario, 0));
            return Result;
        }
        /// <summary>
        /// Counts the employee's rows flagged beneficiosprepagada = 'S'.
        /// </summary>
        public decimal CantidadNucleoFamiliarPrepagada(decimal codEmpleado)
        {

            string SeleccionarSalario = @"SELECT count(*) FROM familiar_tpp WHERE beneficiosprepagada = 'S' and codempleado = " + codEmpleado.ToString();

             return  Convert.ToDecimal(Motor.LeerEscalar(SeleccionarSalario, 0));
           
        }
        /// <summary>
        /// Returns true when at least one row of the employee has codparentesco 3 or 4; the
        /// employee code is bound as a parameter rather than concatenated.
        /// </summary>
        public bool BuscarHijos(string codEmpleado)
        {
            var Query = string.Empty;
            bool Estado = false;
            using (IDbCommand Comando = Motor.CrearCommand(this.cnBD))
            {
                // Each matching row yields the literal 'true', so any returned text signals a
                // match and the actual value is not inspected.
                Query = @"	SELECT
							'true'
						FROM
							familiar_tpp
						WHERE
							codparentesco IN (3,4)
						and CODEMPLEADO =" + Motor.CrearParam(Comando, "CodEmpleado", codEmpleado);
                Comando.CommandText = Query;
                var ExisteHijo = Motor.LeerEscalar(Comando, string.Empty);

                // Any non-blank scalar sets Estado to true; a blank result leaves it false.
                if (!string.IsNullOrWhiteSpace(ExisteHijo.ToString()))
                    Estado = true;
            }

            return Estado;
        }

        /// <summary>
        /// Same test as BuscarHijos with the extra condition beneficiosprepagada = 'S'.
        /// </summary>
        public bool BuscarHijosBeneficio(string codEmpleado)
        {
            var Query = string.Empty;
            bool Estado = false;
            using (IDbCommand Comando = Motor.CrearCommand(this.cnBD))
            {
                Query = @"	SELECT
							'true'
						FROM
							familiar_tpp
						WHERE
							codparentesco IN (3,4)
                        and beneficiosprepagada = 'S'
						and CODEMPLEADO =" + Motor.CrearParam(Comando, "CodEmpleado", codEmpleado);
                Comando.CommandText = Query;
                var ExisteHijo = Motor.LeerEscalar(Comando, string.Empty);

                if (!string.IsNullOrWhiteSpace(ExisteHijo.ToString()))
                    Estado = true;
            }

            return Estado;
        }
        /// <summary>
        /// Counts rows with codparentesco 9 or 10 for a string employee code bound as a parameter,
        /// and returns the count as a decimal.
        /// </summary>
        public decimal BuscarHermanos(string codEmpleado)
        {
            var Query = string.Empty;
            decimal ExisteHijo;
            using (IDbCommand Comando = Motor.CrearCommand(this.cnBD))
            {
                Query = @"	SELECT
							count(*)
						FROM
							familiar_tpp
						WHERE
							codparentesco IN (9,10)
						and CODEMPLEADO =" + Motor.CrearParam(Comando, "CodEmpleado", codEmpleado);
                Comando.CommandText = Query;
                ExisteHijo = Convert.ToDecimal(Motor.LeerEscalar(Comando, 0));
            }
            return ExisteHijo;

        }
        /// <summary>
        /// Returns an empty string at once for a null or blank code without opening a command;
        /// otherwise it returns the FONDO of MEDICINAPREPAGADA_TCL for that CODFONDO as text.
        /// </summary>
        public string BuscarMedicimaPrepagada(string CodFondo)
        {
            if (string.IsNullOrWhiteSpace(CodFondo))
                return string.Empty;

            string NombreFondo;
            using (IDbCommand Comando = Motor.CrearCommand(this.cnBD))
            {
                Comando.CommandText = @"select FONDO from MEDICINAPREPAGADA_TCL where CODFONDO=" + Motor.CrearParam(Comando, "CodFondo", CodFondo);
                // The scalar is read with an empty-string second argument and converted with
                // ToString.
                NombreFondo = Motor.LeerEscalar(Comando, "").ToString();
            }
            
            return NombreFondo;
        }

        /// <summary>
        /// Sets CONTACTOEMERGENCIA to the same value on every Familiar_TPP row of the employee,
        /// because the WHERE clause filters only by CODEMPLEADO.
        /// </summary>
        public void ActualizarContactoEmergencia(decimal CodEmpleado,string Estado)
        {
            // Estado is inserted through Motor.Sql.Cadena, while the employee code is concatenated
            // as a number.
            string query = @"UPDATE FAMILIAR_TPP SET CONTACTOEMERGENCIA =" + Motor.Sql.Cadena(Estado) + " WHERE CODEMPLEADO =" + CodEmpleado.ToString();
            Motor.EjecutarNoQuery(query);
            // The SQL text itself is logged in the position used for the previous snapshot, and
            // the current snapshot is left empty.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Familiar", "U", "", query);
        }

        /// <summary>
        /// Looks for a detail row with TIPOREG = 2 that belongs to the vinculation with the latest
        /// FECHAINGRESOEMPRESA for its NUMVINCULACION, and returns true only when the scalar read
        /// back is 1.
        /// </summary>
        public bool ValidarExistenciaEmpleados(decimal CodEmpleado)
        {
            decimal Conteo;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                // The correlated subquery picks MAX(FECHAINGRESOEMPRESA) within the same
                // NUMVINCULACION, so older entries of that vinculation are excluded by the join.
                cmd.CommandText = "SELECT 1 FROM EMPLEADO_TPP EMP " +
                    "INNER JOIN VINCULACIONDET_TPP VDE ON VDE.CODEMPLEADO= EMP.CODEMPLEADO " +
                    "INNER JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION= VDE.NUMVINCULACION AND VIN.CODEMPLEADO= VDE.CODEMPLEADO " +
                    "AND VIN.FECHAINGRESOEMPRESA= (SELECT MAX(VIN2.FECHAINGRESOEMPRESA ) FROM   VINCULACION_TPP VIN2 WHERE VIN2.NUMVINCULACION= VIN.NUMVINCULACION) WHERE " +
                    "EMP.CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado) + 
                    " AND VDE.TIPOREG=2";
                Conteo = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            if (Conteo == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Uses the same joins as ValidarExistenciaEmpleados plus CODVINCULACIONESTADO = 1, and
        /// returns that detail row's CODCARGOEMPRESA.
        /// </summary>
        public decimal ObtenerCodCargoEmpresaVicActual(decimal CodEmpleado)
        {
            decimal CodCargoEmpresa;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT VDE.CODCARGOEMPRESA FROM EMPLEADO_TPP EMP " +
                    "INNER JOIN VINCULACIONDET_TPP VDE ON VDE.CODEMPLEADO= EMP.CODEMPLEADO " +
                    "INNER JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION= VDE.NUMVINCULACION AND VIN.CODEMPLEADO= VDE.CODEMPLEADO " +
                    "AND VIN.FECHAINGRESOEMPRESA= (SELECT MAX(VIN2.FECHAINGRESOEMPRESA ) FROM   VINCULACION_TPP VIN2 WHERE VIN2.NUMVINCULACION= VIN.NUMVINCULACION) WHERE " +
                    "EMP.CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado) +
                    " AND VIN.CODVINCULACIONESTADO = 1 AND VDE.TIPOREG = 2";
                    // The result is parsed from its text form; the value returned is whatever
                    // LeerEscalar yields for the first column.
                    CodCargoEmpresa = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            
                return CodCargoEmpresa;
        }

        /// <summary>
        /// Backing field for BDContexto; it stays null until the first LINQ-based method runs.
        /// </summary>
        private PPContexto _BDContexto { get; set; }


        /// <summary>
        /// Creates a PPContexto on the same Motor on first access and returns that same instance on
        /// every later call.
        /// </summary>
        private PPContexto BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new PPContexto(Motor);
                return _BDContexto;
            }
        }


        /// <summary>
        /// Returns the number of the employee's rows plus one; for example 3 rows with
        /// codparentesco 0 give 4. A positive codparentesco narrows the count to that value first,
        /// so 2 matching rows give 3.
        /// </summary>
        public decimal TotalFamilia(decimal CodEmpleado, decimal codparentesco = 0)
        {
            var Familias = BDContexto.Familiar_MPP.Where(f => f.CODEMPLEADO == CodEmpleado);
            if (codparentesco > 0)
                Familias = Familias.Where(x => x.CODPARENTESCO == codparentesco);

            // Filtering happens before ToList, but the rows are then loaded and counted in memory.
            return Familias.ToList().Count() + 1;
        }

        /// <summary>
        /// Returns how many of the employee's rows carry the given CODPARENTESCO; selecting
        /// CODPARENTESCO before Count does not change the number.
        /// </summary>
        public decimal ValidarConteo(decimal codempleado, decimal codparentesco)
        {
            var Info = BDContexto.Familiar_MPP.
                Where(x => x.CODEMPLEADO == codempleado
                && x.CODPARENTESCO == codparentesco).Select(x => x.CODPARENTESCO).Count();
            return Info;
        }

        /// <summary>
        /// Filters by CODEMPLEADO equal to the argument and returns the NUMDOC of each matching
        /// row, duplicates included.
        /// </summary>
        public List<string> DocumentoFamiliar(decimal NumdocumentoTitular)
        {
            var Familias = BDContexto.Familiar_MPP.Where(x => x.CODEMPLEADO == NumdocumentoTitular).Select(x => x.NUMDOC).ToList();
            return Familias;
        }

        /// <summary>
        /// Counts the employee's rows whose NUMDOC equals Docfamiliar.ToString(); decimal ToString
        /// keeps the scale, so 123.0m is compared as "123.0".
        /// </summary>
        public decimal ValidarParentesco(decimal Titular, decimal Docfamiliar)
        {
            var Titularesco = BDContexto.Familiar_MPP.Where(x => x.CODEMPLEADO == Titular && x.NUMDOC == Docfamiliar.ToString()).ToList().Count();
            return (decimal)Titularesco;
        }

        /// <summary>
        /// Returns an empty list for a blank Codentrada; otherwise it returns the distinct
        /// CODSALIDA values whose CODENTRADA contains the input, compared after upper-casing both
        /// sides, so "ab" matches "XABY".
        /// </summary>
        public List<string> AliasNumero(string CodAliasnumero, string Codentrada)
        {
            var Alias = new List<string>();
            if (!string.IsNullOrWhiteSpace(Codentrada))
                Alias = BDContexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == CodAliasnumero && x.CODENTRADA.ToUpper().Contains(Codentrada.ToUpper())).Select(x => x.CODSALIDA).Distinct().ToList();

            return Alias;
        }
        /// <summary>
        /// Reverse of AliasNumero, matching the input against CODSALIDA and returning one
        /// CODENTRADA. It gives an empty string for a blank input and null when nothing matches.
        /// </summary>
        public string AliasNumeroEntrada(string CodAliasnumero,string salida)
        {
           var Alias =string.Empty;
            if (!string.IsNullOrWhiteSpace(salida))
                Alias = BDContexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == CodAliasnumero && x.CODSALIDA.ToUpper().Contains(salida.ToUpper())).Select(x => x.CODENTRADA).Distinct().FirstOrDefault();

            return Alias;
        }

        /// <summary>
        /// Returns BENEFICIOSPREPAGADA from the first row whose NUMDOC matches, or null when there
        /// is none; the match is not limited to one employee.
        /// </summary>
        public string BeneficioPrepagada(string NumDocumento)
        {
            string Respuesta = BDContexto.Familiar_MPP
                 .Where(x => x.NUMDOC == NumDocumento).Select(x => x.BENEFICIOSPREPAGADA).FirstOrDefault();

            return Respuesta;
        }

        public DataTable DataSourceFiltro
        {
            get
            {
                // Reads the "Filtro" table from the public dsFiltro dataset.
                return dsFiltro.Tables["Filtro"];            }
        }


        public DataTable DataSource
        {
            // Exposes the table loaded by the two-argument Seleccionar.
            get { return dsFamiliar.Tables["Familiar_TPP"]; }
        }

        /// <summary>
        /// Starts from an empty command on the shared connection and appends one " AND ..."
        /// condition with its own parameter for each argument whose text is not empty. The returned
        /// command holds only those conditions, and callers own it and must dispose it.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object Consecutivo, object CodParentesco, object Nombre, object TipoDocumento, object NumDoc)
        {
            IDbCommand dcSelFiltro;
            dcSelFiltro = Motor.CrearCommand(this.cnBD);
            {
                // Each argument is tested through ToString, so every argument must be non-null; an
                // empty string or DBNull.Value skips that filter.
                if (CodEmpleado.ToString() != "")
                    dcSelFiltro.CommandText += " AND CODEMPLEADO= " + this.Motor.CrearParam(dcSelFiltro, "CODEMPLEADO", CodEmpleado.ToString());
                if (Consecutivo.ToString() != "")
                    dcSelFiltro.CommandText += " AND CONSECUTIVO= " + this.Motor.CrearParam(dcSelFiltro, "CONSECUTIVO", Consecutivo.ToString());
                if (CodParentesco.ToString() != "")
                    dcSelFiltro.CommandText += " AND CODPARENTESCO=" + this.Motor.CrearParam(dcSelFiltro, "CODPARENTESCO", CodParentesco.ToString());
                // The name filter is built by Motor.Sql.DividirParaLike on column NOMBRE, which
                // adds to the same command.
                if (Nombre.ToString() != "")
                    dcSelFiltro.CommandText += " AND " + this.Motor.Sql.DividirParaLike(Nombre.ToString(), "NOMBRE", dcSelFiltro);
                if (TipoDocumento.ToString() != "")
                    dcSelFiltro.CommandText += " AND CODTIPODOCUMENTO=" + this.Motor.CrearParam(dcSelFiltro, "CODTIPODOCUMENTO", TipoDocumento.ToString());
                if (NumDoc.ToString() != "")
                    dcSelFiltro.CommandText += " AND NUMDOCUMENTO=" + this.Motor.CrearParam(dcSelFiltro, "NUMDOCUMENTO", NumDoc.ToString());
            }
            return dcSelFiltro;
        }
        /// <summary>
        /// Returns the Concepto text of an active (Activo = 'S') row of Concepto_TCL for the code,
        /// with the code inserted through Motor.Sql.Cadena.
        /// </summary>
        public string ValidaConceptoUPC(string CodConcepto)
        {
            string ConceptoUPC;
            using (IDbCommand Comando = Motor.CrearCommand(this.cnBD))
            {
                Comando.CommandText = "Select Concepto From Concepto_TCL Where CodConcepto =" + Motor.Sql.Cadena(CodConcepto) + " and Activo = 'S' ";
                // The scalar is cast directly to string, so it must already be a string or null.
                ConceptoUPC = (string)Motor.LeerEscalar(Comando, "");
            }
            return ConceptoUPC;
        }
        #region RetornarConsecutivo
		/// <summary>
		/// Permite Seleccionar registro en la tabla Familiar
        /// </summary>
        public string RetornarConsecutivo(decimal CodEmpleado)
		{
            var Consecutivo = string.Empty;
		    // The employee code is written inside quotes as a string literal, and MAX over an
		    // employee with no rows returns NULL.
		    var Query = @"Select Max(Consecutivo) from Familiar_TPP where CodEmpleado='" + CodEmpleado.ToString() + "'";
            // LeerEscalar receives "" as its second argument, and the result is converted with
            // ToString.
            Consecutivo = Motor.LeerEscalar(Query,"").ToString();		    
            return Consecutivo;
        }
        #endregion

        /// <summary>
        /// Returns true when an existing row of the employee with deptributario = 1 overlaps the
        /// new range. A row counts when the new start falls inside its ini..fin range, when the new
        /// start equals its start, or, if a valid end date is given, when the new end falls inside
        /// its range.
        /// </summary>
        public bool ValidacionDepEntreFechasI(decimal CodEmplado, object FECHAINIDEPTRIBUTARIO, object FECHAFINDEPTRIBUTARIO)
        {
            string Query;            
            decimal Conteo;
            // FECHAINIDEPTRIBUTARIO must hold parseable date text, because it is converted before
            // any check.
            var Fec = Fecha.ParseFecha(FECHAINIDEPTRIBUTARIO.ToString());
            
            using (ClasesGeneralesBD Cedula = new ClasesGeneralesBD(Motor))
            {
                // In SQL, BETWEEN against a NULL FECHAFINDEPTRIBUTARIO is never true, so an
                // open-ended row can only match through the equal-start condition.
                Query = @"select count(*) from familiar_tpp where codempleado = " + CodEmplado.ToString() + " and deptributario = 1 " +
                " and (" + Motor.Sql.Fecha(Fec.ToShortDateString()) + " between FECHAINIDEPTRIBUTARIO and FECHAFINDEPTRIBUTARIO " +
                "or  FECHAINIDEPTRIBUTARIO = " + Motor.Sql.Fecha(Fec.ToShortDateString());
                // The end-date condition is added only when the end text is non-empty and
                // Validar.EsFecha accepts it; otherwise only the start date is tested.
                if (!string.IsNullOrEmpty(FECHAFINDEPTRIBUTARIO.ToString()) && Validar.EsFecha(FECHAFINDEPTRIBUTARIO.ToString()))
                {
                    var FecFin = Fecha.ParseFecha(FECHAFINDEPTRIBUTARIO.ToString());
                    Query += " or " + Motor.Sql.Fecha(FecFin.ToShortDateString()) + " between FECHAINIDEPTRIBUTARIO and FECHAFINDEPTRIBUTARIO";
                }                
                // Closes the parenthesis opened before the first date test, so the OR conditions
                // stay grouped under the employee and deptributario filters.
                Query += ")";                
            }            
            Conteo = decimal.Parse(Motor.LeerEscalar(Query,0).ToString());
            if (Conteo == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Update version of ValidacionDepEntreFechasI. It excludes the row being edited through
        /// CONSECUTIVO &lt;&gt; Consecutivo and has no equal-start condition, so an open-ended row
        /// with a NULL end never matches here.
        /// </summary>
        public bool ValidacionDepEntreFechasU(decimal CodEmplado, object FECHAINIDEPTRIBUTARIO, object FECHAFINDEPTRIBUTARIO,decimal Consecutivo)
        {
            string Query;
            decimal Conteo;
            var Fec = Fecha.ParseFecha(FECHAINIDEPTRIBUTARIO.ToString());
            using (ClasesGeneralesBD Cedula = new ClasesGeneralesBD(Motor))
            {
                // The query text contains a literal line break between conditions, which is
                // harmless SQL whitespace.
                Query = @"select count(*) from familiar_tpp where codempleado = " + CodEmplado.ToString() + " and deptributario = 1 \r\n                    and CONSECUTIVO <> " + Consecutivo.ToString() +
                " and (" + Motor.Sql.Fecha(Fec.ToShortDateString()) + " between FECHAINIDEPTRIBUTARIO and FECHAFINDEPTRIBUTARIO";
                if (!string.IsNullOrEmpty(FECHAFINDEPTRIBUTARIO.ToString()) && Validar.EsFecha(FECHAFINDEPTRIBUTARIO.ToString()))
                {
                    var FecFin = Fecha.ParseFecha(FECHAFINDEPTRIBUTARIO.ToString());
                    Query += " or " + Motor.Sql.Fecha(FecFin.ToShortDateString()) + " between FECHAINIDEPTRIBUTARIO and FECHAFINDEPTRIBUTARIO";
                }
                Query += ")";                
            }
            Conteo = decimal.Parse(Motor.LeerEscalar(Query,0).ToString());
            if (Conteo == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Finds the consecutive number of the employee's open-ended dependent row (end NULL, start
        /// set) with the latest start before the given date, and returns 0 when none exists. For
        /// example, with open rows starting on day 5 and day 20 and a given date of day 25, the
        /// day-20 row is returned.
        /// </summary>
        public decimal ConsecutivoActuaizarAnteDepediente(decimal Codempleado, object FECHAINIDEPTRIBUTARIO)
        {
            var Fec = Fecha.ParseFecha(FECHAINIDEPTRIBUTARIO.ToString());
            var Query = string.Empty;
            // Only the Oracle and SQL Server providers are handled; each limits the ordered result
            // to one row with its own syntax.
            switch (Motor.Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    Query = @"	select  consecutivo from familiar_tpp 
                        where codempleado = " + Codempleado.ToString() + @"
                        and fechafindeptributario is null
                        and fechainideptributario is not null
                        and fechainideptributario < " + Motor.Sql.Fecha(Fec.ToShortDateString()) + @" 
                        order by 
                        fechainideptributario desc
                        FETCH FIRST 1 ROWS ONLY
                        ";
                    break;
                case EnumProveedorBD.SqlClient:
                    Query = @"	select top 1 consecutivo from familiar_tpp 
                        where codempleado = " + Codempleado.ToString() + @"
                        and fechafindeptributario is null
                        and fechainideptributario is not null
                        and fechainideptributario < " + Motor.Sql.Fecha(Fec.ToShortDateString()) + @" 
                        order by 
                        fechainideptributario desc ";
                    break;                
            }            
            var Conteo = Motor.LeerEscalar(Query,0);
            decimal Consecutivo = decimal.Zero;            
            // A null or DBNull scalar, meaning no row matched, is mapped to 0; any other value is
            // converted to decimal.
            Consecutivo = Conteo == null || Conteo == DBNull.Value
                    ? decimal.Zero
                    : Convert.ToDecimal(Conteo);            
            return Consecutivo;
        }

        /// <summary>
        /// Closes an earlier dependent period by setting its end to the day before the new start; a
        /// new start on the 1st of a month sets the old end to the last day of the prior month.
        /// </summary>
        public void ActDepTriAnt(decimal CodEmpleado, decimal Consecutivo, object FECHAINIDEPTRIBUTARIO)
        {
            string Query;
            DateTime FechaFin;

            FechaFin = Fecha.ParseFecha(FECHAINIDEPTRIBUTARIO.ToString()).AddDays(-1);
            Query = "UPDATE FAMILIAR_TPP SET fechafindeptributario =" + Motor.Sql.Fecha(FechaFin.ToShortDateString()) + "  WHERE CODEMPLEADO =" + CodEmpleado.ToString() + " and consecutivo=" + Consecutivo.ToString();
            Motor.EjecutarNoQuery(Query);
            // Logged as an update with an empty current snapshot and the SQL text in the
            // previous-snapshot position.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Familiar", "U", "", Query);
        }



        /// <summary>
        /// Looks up one row by the model's CODEMPLEADO and CONSECUTIVO through the context,
        /// returning null when there is no match.
        /// </summary>
        public Modelo.Familiar_MPP Seleccionar(Modelo.Familiar_MPP Modelo)
        {
            return BDContexto.Familiar_MPP.FirstOrDefault(m => m.CODEMPLEADO == Modelo.CODEMPLEADO && m.CONSECUTIVO == Modelo.CONSECUTIVO);
        }


        /// <summary>
        /// Returns every row of the model's employee; the model's CONSECUTIVO and other fields are
        /// ignored.
        /// </summary>
        public List<Modelo.Familiar_MPP> Filtrar(Modelo.Familiar_MPP Modelo)
        {
            return BDContexto.Familiar_MPP.Where(m => m.CODEMPLEADO == Modelo.CODEMPLEADO).ToList();
        }




        #endregion
    }
}
