/*
 * Stores and queries the attribute links of two kinds of position in a database: one table keyed
 * by CodManualCargo, CodAtributo, CodCargo and Secuencia, and a second keyed by CodCargoEmpresa
 * and Nivel instead of CodCargo. The constructor builds fixed parameterized commands on one shared
 * connection. The insert, update and delete methods fill those commands' parameters and run them.
 * The Consultar* methods assemble ad hoc SELECT text and load the result into the public dsDatos,
 * which the Datos property exposes. Each write or select checks a permission through
 * Motor.Seguridad first and records an audit entry through Motor.Auditoria after running its
 * statement.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.EO.BD
{
    public class AtributoCargoBD : BaseBD
    {
        #region "Atributos"
        /// <summary>
        /// Typed DataSet that Seleccionar fills and that DataSource reads. It lives as long as the
        /// instance.
        /// </summary>
        private AtributoCargoDS dsAtributoCargo;
        /// <summary>
        /// Insert, update, delete and select commands are built once in the constructor and reused
        /// by every call. Each call only overwrites their parameter values, so parameters left
        /// unset keep the value from the previous call.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcUpdDatosCargo;
        private IDbCommand dcUpdDatosCargoEmpresa;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// One connection is shared by every command of this class, including the short-lived ones
        /// created in the Exist* and Consultar* methods.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Scratch command for the Consultar* methods. Each call replaces it and disposes it once
        /// the data is loaded.
        /// </summary>
        private IDbCommand dcDatos;
        /// <summary>
        /// Starts as the adapter on dcSel. Each Consultar* call replaces it with an adapter on
        /// dcDatos, so Seleccionar has to point it back at dcSel before loading.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Holds the result of the last Consultar* call. Each call replaces it, and the Datos
        /// property reads its "Datos" table.
        /// </summary>
        public DataSet dsDatos;

        /// <summary>
        /// Commands for the company-position table (AtributoCargoEmpresa_TEO), keyed by
        /// CodCargoEmpresa and Nivel rather than CodCargo.
        /// </summary>
        private IDbCommand dcInsACE;
        private IDbCommand dcDelACE;
        /// <summary>
        /// Import variants of the two inserts. They also write FechaFin, so a row can be loaded
        /// already closed.
        /// </summary>
        private IDbCommand dcInsImportacion;
        private IDbCommand dcInsACEImportacion; 
        #endregion

        public AtributoCargoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsAtributoCargo = new AtributoCargoDS();
            // Every command below is created on this one connection, so they all share its state.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdDatosCargo = Motor.CrearCommand(cnBD);
            dcUpdDatosCargoEmpresa = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel here, which lets Seleccionar work before any
            // Consultar* call has replaced daDatos.
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcInsACE = Motor.CrearCommand(cnBD);
            dcDelACE = Motor.CrearCommand(cnBD);
            dcInsImportacion = Motor.CrearCommand(cnBD);
            dcInsACEImportacion = Motor.CrearCommand(cnBD);
            // Motor.CrearParam registers a named parameter on the command and returns the text
            // spliced into the SQL at that position. The names given here must match the names
            // later passed to Motor.ValorParam in Insertar. FechaIni and FechaActoAdministrativo
            // are declared with DbType.Date.
            dcIns.CommandText = "Insert into AtributoCargo_TEO(CodManualCargo,CodAtributo,CodCargo,Secuencia,Peso,FechaIni,CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,ObjActoAdmvo) values(" + Motor.CrearParam(dcIns, "CodManualCargo") + "," + Motor.CrearParam(dcIns, "CodAtributo") + "," + Motor.CrearParam(dcIns, "CodCargo") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," + Motor.CrearParam(dcIns, "Peso") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo", DbType.Date) + "," + Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + "," + Motor.CrearParam(dcIns, "ObjActoAdmvo") + ")";
            // The SET clause assigns CodAtributo to itself, so running it leaves the column values
            // of matching rows as they are. It only matches rows on the three key columns.
            dcUpd.CommandText = "Update AtributoCargo_TEO set CodAtributo=CodAtributo where CodManualCargo=" + Motor.CrearParam(dcUpd, "CodManualCargo") + " And CodAtributo=" + Motor.CrearParam(dcUpd, "CodAtributo") + " And CodCargo=" + Motor.CrearParam(dcUpd, "CodCargo");
            // The delete also matches Secuencia, so it removes only one sequence of an attribute
            // on a position, not all of its rows.
            dcDel.CommandText = "Delete from AtributoCargo_TEO  where CodManualCargo=" + Motor.CrearParam(dcDel, "CodManualCargo") + " And CodAtributo=" + Motor.CrearParam(dcDel, "CodAtributo") + " And CodCargo=" + Motor.CrearParam(dcDel, "CodCargo") + " And Secuencia=" + Motor.CrearParam(dcDel, "Secuencia");
            // Only the three key columns are selected, so DataSource exposes just those columns.
            dcSel.CommandText = "Select CodManualCargo,CodAtributo,CodCargo from AtributoCargo_TEO  where CodManualCargo=" + Motor.CrearParam(dcSel, "CodManualCargo") + " And CodAtributo=" + Motor.CrearParam(dcSel, "CodAtributo") + " And CodCargo=" + Motor.CrearParam(dcSel, "CodCargo");

            dcInsACE.CommandText = "Insert into AtributoCargoEmpresa_TEO(CodManualCargo,CodAtributo,Secuencia,CodCargoEmpresa,Peso,Nivel,FechaIni,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,ObjActoAdmvo) values(" + Motor.CrearParam(dcInsACE, "CodManualCargo") + "," + Motor.CrearParam(dcInsACE, "CodAtributo") + "," + Motor.CrearParam(dcInsACE, "Secuencia") + "," + Motor.CrearParam(dcInsACE, "CodCargoEmpresa") + "," + Motor.CrearParam(dcInsACE, "Peso") + "," + Motor.CrearParam(dcInsACE, "Nivel") + "," + Motor.CrearParam(dcInsACE, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcInsACE, "CodActoAdministrativo") + "," + Motor.CrearParam(dcInsACE, "FechaActoAdministrativo", DbType.Date) + "," + Motor.CrearParam(dcInsACE, "NumeroActoAdministrativo") + "," + Motor.CrearParam(dcInsACE, "ObjActoAdmvo") + ")";
            // Deletes from the company table match on five columns: manual, attribute, Nivel,
            // company position and Secuencia.
            dcDelACE.CommandText = "Delete from AtributoCargoEmpresa_TEO  where CodManualCargo=" + Motor.CrearParam(dcDelACE, "CodManualCargo") + " And CodAtributo=" + Motor.CrearParam(dcDelACE, "CodAtributo") + " And Nivel=" + Motor.CrearParam(dcDelACE, "Nivel") + " And CodCargoEmpresa=" + Motor.CrearParam(dcDelACE, "CodCargoEmpresa") + " And Secuencia=" + Motor.CrearParam(dcDelACE, "Secuencia");
            // This update, and dcUpdDatosCargo below, name the act-number parameter
            // "NumActoAdministrativo", while the inserts use "NumeroActoAdministrativo". The
            // Actualizar* methods pass the matching name.
            dcUpdDatosCargoEmpresa.CommandText = "Update AtributoCargoEmpresa_TEO  set FechaFin = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "FechaFin", DbType.Date) + ", CodActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodActoAdministrativo") + ", FechaActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "FechaActoAdministrativo", DbType.Date) + ", NumeroActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "NumActoAdministrativo") + ", ObjActoAdmvo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "ObjActoAdmvo") + " where  CodManualCargo=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodManualCargo") + " And CodAtributo=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodAtributo") + " And Nivel=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "Nivel") + " And CodCargoEmpresa=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodCargoEmpresa") + " And Secuencia = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "Secuencia");
            // This update closes a row of AtributoCargo_TEO by setting FechaFin and the
            // administrative act fields, matched by manual, attribute, position and Secuencia.
            dcUpdDatosCargo.CommandText = "Update AtributoCargo_TEO  set FechaFin = " + Motor.CrearParam(dcUpdDatosCargo, "FechaFin") + ", CodActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargo, "CodActoAdministrativo") + ", FechaActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargo, "FechaActoAdministrativo", DbType.Date) + ", NumeroActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargo, "NumActoAdministrativo") + ", ObjActoAdmvo = " + Motor.CrearParam(dcUpdDatosCargo, "ObjActoAdmvo") + " where  CodManualCargo=" + Motor.CrearParam(dcUpdDatosCargo, "CodManualCargo") + " And CodAtributo=" + Motor.CrearParam(dcUpdDatosCargo, "CodAtributo") + " And CodCargo=" + Motor.CrearParam(dcUpdDatosCargo, "CodCargo") + " And Secuencia=" + Motor.CrearParam(dcUpdDatosCargo, "Secuencia");
            
            // Same column list as dcIns, plus FechaFin declared as a date.
            dcInsImportacion.CommandText = "Insert into AtributoCargo_TEO(CodManualCargo,CodAtributo,CodCargo,Secuencia,Peso,FechaIni,FechaFin,CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,ObjActoAdmvo) values(" + Motor.CrearParam(dcInsImportacion, "CodManualCargo") + "," + Motor.CrearParam(dcInsImportacion, "CodAtributo") + "," + Motor.CrearParam(dcInsImportacion, "CodCargo") + "," + Motor.CrearParam(dcInsImportacion, "Secuencia") + "," + Motor.CrearParam(dcInsImportacion, "Peso") + "," + Motor.CrearParam(dcInsImportacion, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcInsImportacion, "FechaFin", DbType.Date) + "," + Motor.CrearParam(dcInsImportacion, "CodActoAdministrativo") + "," + Motor.CrearParam(dcInsImportacion, "FechaActoAdministrativo", DbType.Date) + "," + Motor.CrearParam(dcInsImportacion, "NumeroActoAdministrativo") + "," + Motor.CrearParam(dcInsImportacion, "ObjActoAdmvo") + ")";
            dcInsACEImportacion.CommandText = "Insert into AtributoCargoEmpresa_TEO(CodManualCargo,CodAtributo,Secuencia,CodCargoEmpresa,Peso,Nivel,FechaIni,FechaFin,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,ObjActoAdmvo) values(" + Motor.CrearParam(dcInsACEImportacion, "CodManualCargo") + "," + Motor.CrearParam(dcInsACEImportacion, "CodAtributo") + "," + Motor.CrearParam(dcInsACEImportacion, "Secuencia") + "," + Motor.CrearParam(dcInsACEImportacion, "CodCargoEmpresa") + "," + Motor.CrearParam(dcInsACEImportacion, "Peso") + "," + Motor.CrearParam(dcInsACEImportacion, "Nivel") + "," + Motor.CrearParam(dcInsACEImportacion, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcInsACEImportacion, "FechaFin", DbType.Date) + "," + Motor.CrearParam(dcInsACEImportacion, "CodActoAdministrativo") + "," + Motor.CrearParam(dcInsACEImportacion, "FechaActoAdministrativo", DbType.Date) + "," + Motor.CrearParam(dcInsACEImportacion, "NumeroActoAdministrativo") + "," + Motor.CrearParam(dcInsACEImportacion, "ObjActoAdmvo") + ")";            
        }


        /// <summary>
        /// With disposing true, this releases the connection, the typed DataSet and the listed
        /// commands. Whatever the value of disposing, it then nulls those fields and calls the base
        /// Dispose last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsAtributoCargo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcInsACE.Dispose();
                dcDelACE.Dispose();
                dcInsImportacion.Dispose();
                dcInsACEImportacion.Dispose();
            }
            // These fields are nulled outside the if, so any later call that uses them on this
            // instance ends in a NullReferenceException.
            cnBD = null;
            dsAtributoCargo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcInsACE = null;
            dcDelACE = null;
            dcInsImportacion = null;
            dcInsACEImportacion = null;

            base.Dispose(disposing);
        }


        /// <summary>
        /// Adds one attribute row for a position. The permission check runs before any parameter is
        /// set, and the audit entry is written only after EjecutarNoQuery returns.
        /// </summary>
        public void Insertar(decimal CodAtributo, string CodCargo, string CodManualCargo, decimal Secuencia, decimal Peso, object FechaIni, object CodActoAdmvo, object oFechaActoAdmvo, object NumActoAdmvo, object ObjActoAdmvo)
        {
            // Audit key text. For example, CodAtributo 5 and CodCargo "A1" give " CodAtributo=5
            // CodCargo=A1". Manual and Secuencia are not part of it.
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "I");
            Motor.ValorParam(dcIns, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcIns, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcIns, "CodCargo", CodCargo);
            Motor.ValorParam(dcIns, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns, "Peso", Peso);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            // An empty or whitespace act code is stored as DBNull, and any other value is stored
            // as given. A null CodActoAdmvo throws a NullReferenceException at ToString() before
            // anything runs.
            Motor.ValorParam(dcIns, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            // The act date, act number and act object pass through unchanged, so callers have to
            // supply DBNull themselves if they want a database null.
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", oFechaActoAdmvo);
            Motor.ValorParam(dcIns, "NumeroActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcIns, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("EO", "AtributoCargo", "I", sLlave);
        }
        /// <summary>
        /// Same steps as Insertar, but it runs dcInsImportacion and also sets FechaFin. It checks
        /// and logs the same "I" action on "AtributoCargo".
        /// </summary>
        public void InsertarImportacion(decimal CodAtributo, string CodCargo, string CodManualCargo, decimal Secuencia, decimal Peso, object FechaIni, object FechaFin, object CodActoAdmvo, object oFechaActoAdmvo, object NumActoAdmvo, object ObjActoAdmvo)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "I");
            Motor.ValorParam(dcInsImportacion, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcInsImportacion, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcInsImportacion, "CodCargo", CodCargo);
            Motor.ValorParam(dcInsImportacion, "Secuencia", Secuencia);
            Motor.ValorParam(dcInsImportacion, "Peso", Peso);
            Motor.ValorParam(dcInsImportacion, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsImportacion, "FechaFin", FechaFin);
            // Same blank-to-DBNull rule as in Insertar. Here, too, a null argument fails at
            // ToString().
            Motor.ValorParam(dcInsImportacion, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            Motor.ValorParam(dcInsImportacion, "FechaActoAdministrativo", oFechaActoAdmvo);
            Motor.ValorParam(dcInsImportacion, "NumeroActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcInsImportacion, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcInsImportacion);
            Motor.Auditoria.Pista("EO", "AtributoCargo", "I", sLlave);
        }

        #region ACE
        /// <summary>
        /// Inserts into the company-position table. The CodCargo argument fills CodCargoEmpresa.
        /// Unlike Insertar, Secuencia comes before CodManualCargo in the argument list.
        /// </summary>
        public void InsertarACE(decimal CodAtributo, string CodCargo, decimal Secuencia, string CodManualCargo, decimal Peso, decimal Nivel, object FechaIni, object CodActoAdmvo, object FechaActoAdmvo, object NumActoAdmvo, object ObjActoAdmvo)
        {
            // The key text labels the value as CodCargoEmpresa.
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargoEmpresa=" + CodCargo;
            // The permission is checked on "AtributoCargo", while the audit below records the
            // entity "AtributoCargoEmpresa".
            Motor.Seguridad.Permiso("AtributoCargo", "I");
            Motor.ValorParam(dcInsACE, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcInsACE, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcInsACE, "Secuencia", Secuencia);
            Motor.ValorParam(dcInsACE, "CodCargoEmpresa", CodCargo);
            Motor.ValorParam(dcInsACE, "Peso", Peso);
            Motor.ValorParam(dcInsACE, "Nivel", Nivel);
            Motor.ValorParam(dcInsACE, "FechaIni", FechaIni);
            // Blank act codes become DBNull, and a null argument throws before the insert.
            Motor.ValorParam(dcInsACE, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            Motor.ValorParam(dcInsACE, "FechaActoAdministrativo", FechaActoAdmvo);
            Motor.ValorParam(dcInsACE, "NumeroActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcInsACE, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcInsACE);
            Motor.Auditoria.Pista("EO", "AtributoCargoEmpresa", "I", sLlave);
        }

        /// <summary>
        /// Import variant of InsertarACE that also writes FechaFin. It follows the same permission,
        /// parameter and audit order.
        /// </summary>
        public void InsertarACEImportacion(decimal CodAtributo, string CodCargo, decimal Secuencia, string CodManualCargo, decimal Peso, decimal Nivel, object FechaIni, object FechaFin, object CodActoAdmvo, object FechaActoAdmvo, object NumActoAdmvo, object ObjActoAdmvo)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargoEmpresa=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "I");
            Motor.ValorParam(dcInsACEImportacion, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcInsACEImportacion, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcInsACEImportacion, "Secuencia", Secuencia);
            Motor.ValorParam(dcInsACEImportacion, "CodCargoEmpresa", CodCargo);
            Motor.ValorParam(dcInsACEImportacion, "Peso", Peso);
            Motor.ValorParam(dcInsACEImportacion, "Nivel", Nivel);
            Motor.ValorParam(dcInsACEImportacion, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsACEImportacion, "FechaFin", FechaFin);
            // Same blank-to-DBNull conversion for the act code.
            Motor.ValorParam(dcInsACEImportacion, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            Motor.ValorParam(dcInsACEImportacion, "FechaActoAdministrativo", FechaActoAdmvo);
            Motor.ValorParam(dcInsACEImportacion, "NumeroActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcInsACEImportacion, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcInsACEImportacion);
            Motor.Auditoria.Pista("EO", "AtributoCargoEmpresa", "I", sLlave);
        }
        #endregion

        /// <summary>
        /// Runs dcUpd under the "U" permission and logs a "U" audit entry with the attribute and
        /// position key.
        /// </summary>
        public void Actualizar(decimal CodAtributo, string CodCargo, string CodManualCargo)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "U");
            Motor.ValorParam(dcUpd, "CodAtributo", CodManualCargo);
            Motor.ValorParam(dcUpd, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcUpd, "CodCargo", CodCargo);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("EO", "AtributoCargo", "U", sLlave);
        }

        /// <summary>
        /// Closes or annotates a company-position row. It sets FechaFin and the act fields on the
        /// single row matched by manual, attribute, Secuencia, Nivel and CodCargoEmpresa.
        /// </summary>
        public void ActualizarDatosCargoEmpresa(decimal CodAtributo, string CodCargo, decimal Secuencia, string CodManualCargo ,decimal Nivel, object FechaFin, object CodActoAdmvo, object FechaActoAdmvo, object NumActoAdmvo, object ObjActoAdmvo)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "U");
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "Nivel", Nivel);
            // The CodCargo argument is bound to the CodCargoEmpresa parameter of the WHERE clause.
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodCargoEmpresa", CodCargo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "FechaFin", FechaFin);
            // A blank act code is written as DBNull, so the act code column is cleared when the
            // caller passes "" or spaces.
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "FechaActoAdministrativo", FechaActoAdmvo);
            // The parameter name here is "NumActoAdministrativo", which matches the update command
            // text and not the inserts.
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "NumActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcUpdDatosCargoEmpresa);
            // The audit entry names "AtributoCargo" even though the row changed is in the company
            // table.
            Motor.Auditoria.Pista("EO", "AtributoCargo", "U", sLlave);
        }
        /// <summary>
        /// Sets FechaFin and the act fields on one AtributoCargo_TEO row. Secuencia comes last in
        /// the argument list, but it is still part of the match.
        /// </summary>
        public void ActualizarDatosCargo(decimal CodAtributo, string CodCargo, string CodManualCargo, object FechaFin, object CodActoAdmvo, object FechaActoAdmvo, object NumActoAdmvo, object ObjActoAdmvo, decimal Secuencia)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            // The permission check here and the audit action below both use "D", the same action
            // code that Borrar uses.
            Motor.Seguridad.Permiso("AtributoCargo", "D");
            Motor.ValorParam(dcUpdDatosCargo, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcUpdDatosCargo, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcUpdDatosCargo, "CodCargo", CodCargo);
            Motor.ValorParam(dcUpdDatosCargo, "FechaFin", FechaFin);
            // A blank act code is written as DBNull, and a null argument throws at ToString().
            Motor.ValorParam(dcUpdDatosCargo, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargo, "FechaActoAdministrativo", FechaActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargo, "NumActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargo, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargo, "Secuencia", Secuencia);
            
            Motor.EjecutarNoQuery(dcUpdDatosCargo);
            Motor.Auditoria.Pista("EO", "AtributoCargo", "D", sLlave);
        }

        /// <summary>
        /// Loads the rows matching the three keys into dsAtributoCargo's "AtributoCargo_TEO" table,
        /// which callers then read through DataSource.
        /// </summary>
        public void Seleccionar(decimal CodAtributo, string CodCargo, string CodManualCargo)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "S");
            Motor.ValorParam(dcSel, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcSel, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcSel, "CodCargo", CodCargo);
            // The Consultar* methods replace daDatos with an adapter on dcDatos. Without this
            // line, this load would run the last ad hoc query instead of dcSel.
            daDatos.SelectCommand = dcSel;
            Motor.CargarDatos(dsAtributoCargo, daDatos, "AtributoCargo_TEO");
            Motor.Auditoria.Pista("EO", "AtributoCargo", "S", sLlave);
        }
        /// <summary>
        /// Deletes one row of AtributoCargo_TEO, identified by manual, attribute, position and
        /// Secuencia. Permission comes first, then the delete, then the "D" audit entry.
        /// </summary>
        public void Borrar(decimal CodAtributo, string CodCargo, string CodManualCargo, decimal Secuencia)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargo=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "D");
            Motor.ValorParam(dcDel, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcDel, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcDel, "CodCargo", CodCargo);
            Motor.ValorParam(dcDel, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("EO", "AtributoCargo", "D", sLlave);
        }
        /// <summary>
        /// Deletes one company-position row by manual, attribute, Nivel, company position and
        /// Secuencia. The CodCargo argument fills CodCargoEmpresa.
        /// </summary>
        public void BorrarACE(decimal CodAtributo, string CodCargo, string CodManualCargo, decimal Nivel, decimal Secuencia)
        {
            string sLlave = " CodAtributo=" + CodAtributo + " CodCargoEmpresa=" + CodCargo;
            Motor.Seguridad.Permiso("AtributoCargo", "D");
            Motor.ValorParam(dcDelACE, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcDelACE, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcDelACE, "Nivel", Nivel);
            Motor.ValorParam(dcDelACE, "CodCargoEmpresa", CodCargo);
            Motor.ValorParam(dcDelACE, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcDelACE);
            Motor.Auditoria.Pista("EO", "AtributoCargoEmpresa", "D", sLlave);
        }

        /// <summary>
        /// Reports whether any employee evaluation element exists for this attribute on a company
        /// position and manual. The query joins evaluations to their elements and to the company
        /// attribute rows, then returns true when the count is above zero.
        /// </summary>
        public Boolean ExisteEvalucionEmpleadoXAtributo(decimal CodAtributo, decimal CodManualCargo, decimal CodCargoEmpresa)
        {
            // The command is created per call on the shared connection and disposed by the using
            // block. The three-argument CrearParam both declares a parameter and sets its value.
            using (IDbCommand dcEval = Motor.CrearCommand(cnBD))
            {
                // The row-limiting syntax depends on the database type: SQL Server gets "TOP 1"
                // after SELECT, Oracle gets " AND ROWNUM = 1" at the end, and any other type gets
                // neither. COUNT(*) without GROUP BY returns a single row in every case.
                dcEval.CommandText = "SELECT " + ((Motor.Certificado.TipoBD == EnumTipoBD.SqlServer) ? "TOP 1" : string.Empty) + @"
COUNT(*) FROM EVALUACIONEMPLEADO2_TED EE2 
INNER JOIN EVALUACIONEMPLEADOELEMENTO_TED EEE ON EEE.CODEVALUACION=EE2.CODEVALUACION AND EEE.CODEMPLEADO=EE2.CODEMPLEADO
INNER JOIN ATRIBUTOCARGOEMPRESA_TEO ACE ON EE2.CODCARGOEMPRESAEVAL=ACE.CODCARGOEMPRESA AND ACE.CODATRIBUTO=EEE.CODATRIBUTO
WHERE  
ACE.CodManualCargo=" + Motor.CrearParam(dcEval, "CodManualCargo", CodManualCargo) + @" 
AND ACE.CodCargoEmpresa=" + Motor.CrearParam(dcEval, "CodCargoEmpresa", CodCargoEmpresa) + @"  
AND ACE.CODATRIBUTO=" + Motor.CrearParam(dcEval, "CODATRIBUTO", CodAtributo) + ((Motor.Certificado.TipoBD == EnumTipoBD.Oracle) ? " AND ROWNUM = 1" : string.Empty);
                // The scalar is converted to decimal. For example, a count of 3 returns true and a
                // count of 0 returns false.
                decimal ExisteEval = Convert.ToDecimal(Motor.LeerEscalar(dcEval, 0));
                if (ExisteEval > 0) return true;
                else return false;
            }
        } 

        /// <summary>
        /// Counts attribute links in one of the two tables, chosen by Envio. Any count above zero
        /// gives true.
        /// </summary>
        public Boolean ExisteAtributoXCargo(decimal CodAtributo, string Envio, decimal CodCargo, decimal CodManualCargo)
        {
            using (IDbCommand dcAtributos = Motor.CrearCommand(cnBD))
            {
                // Envio "G" queries AtributoCargo_TEO by CodCargo. Any other value, including
                // null, queries AtributoCargoEmpresa_TEO by CodCargoEmpresa. CodCargo is a decimal
                // here but a string in the insert methods.
                if (Envio == "G")
                    dcAtributos.CommandText = "SELECT count(*) FROM AtributoCargo_TEO WHERE CODATRIBUTO=" + Motor.CrearParam(dcAtributos, "CodAtributo", CodAtributo) + " AND CodManualCargo=" + Motor.CrearParam(dcAtributos, "Manual", CodManualCargo) + " AND CodCargo=" + Motor.CrearParam(dcAtributos, "CodCargo", CodCargo);
                else
                    dcAtributos.CommandText = "SELECT count(*) FROM AtributoCargoEmpresa_TEO WHERE CODATRIBUTO=" + Motor.CrearParam(dcAtributos, "CodAtributo", CodAtributo) + " AND CodManualCargo=" + Motor.CrearParam(dcAtributos, "Manual", CodManualCargo) + " AND CodCargoEmpresa=" + Motor.CrearParam(dcAtributos, "CodcargoEmpresa", CodCargo);
                // Neither query filters on FechaFin, so closed rows count as existing too.
                decimal cant = Convert.ToDecimal(Motor.LeerEscalar(dcAtributos, 0));
                if (cant > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Loads into dsDatos the attributes of any type and group whose name and code contain the
        /// given text and that are not yet linked to the position. The "G" branch checks the
        /// position table, and any other sEnvio checks the company table. Callers read the result
        /// through Datos.
        /// </summary>
        public void ConsultarAtributosTipoTodosGrupoTodos(string CodigoCargo, string Atributo, string CodAtributo, string sEnvio, string Nivel, string CodManualCargo)
        {
            string variable;

            if (sEnvio == "G")
            {
                // In this "G" branch, only open links (FechaFin null) exclude an attribute, so an
                // attribute whose links are all closed is listed again. Both search texts are
                // wrapped in % on each side, so an empty text matches every non-null value.
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (Select * From AtributoCargo_TEO C Where A.CodAtributo = C.CodAtributo and C.CodCargo=" + Motor.Sql.Cadena(CodigoCargo) + " and C.CodManualCargo=" + Motor.Sql.Cadena(CodManualCargo) + " and c.Fechafin is null)";
            }
            else
            {
                // The company-table text is left with two subqueries open. The optional filters
                // below have to be appended before the closing parentheses are added.
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoEmpresa_TEO C Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa=" + Motor.Sql.Cadena(CodigoCargo) + " ";
                // An empty or whitespace Nivel means no level filter, so open links at any level
                // exclude the attribute.
                if (!string.IsNullOrWhiteSpace(Nivel))
                    variable += " and C.Nivel=" + Motor.Sql.Cadena(Nivel) + " ";
                // An empty manual likewise drops the manual filter, and links from every manual
                // count.
                if (!string.IsNullOrWhiteSpace(CodManualCargo))
                    variable += " and c.codmanualcargo = " + Motor.Sql.Cadena(CodManualCargo);

                // Adds the open-link condition and closes the inner EXISTS and the NOT EXISTS.
                variable += " and c.FechaFin is null))";
            }

            // A new command, DataSet and adapter replace the previous ones on every call. This is
            // why Seleccionar resets daDatos.SelectCommand.
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = variable;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }
        /// <summary>
        /// Same as ConsultarAtributosTipoTodosGrupoTodos, restricted to one attribute group. Here
        /// neither branch filters on FechaFin, so a closed link still hides the attribute.
        /// </summary>
        public void ConsultarAtributosTipoTodos(string CodigoCargo, decimal GrupoAtributo, string Atributo, string CodAtributo, string sEnvio, string Nivel, string CodManualCargo)
        {
            string variable;

            if (sEnvio == "G")
            {
                // GrupoAtributo is written into the SQL as its decimal text. For example, 3
                // becomes "CodAtributoGrupo = 3".
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where CodAtributoGrupo = " + GrupoAtributo.ToString() + " and upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargo_TEO C Where A.CodAtributo = C.CodAtributo and C.CodCargo=" + Motor.Sql.Cadena(CodigoCargo) + " and C.CodManualCargo=" + Motor.Sql.Cadena(CodManualCargo) + ")";
            }
            else
            {
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where CodAtributoGrupo = " + GrupoAtributo.ToString() + " and upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + "  and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoEmpresa_TEO C Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa =" + Motor.Sql.Cadena(CodigoCargo) + " ";
                // Same optional Nivel and manual filters as the other Consultar* methods, appended
                // before the closing "))".
                if (!string.IsNullOrWhiteSpace(Nivel))
                    variable += " and C.Nivel=" + Motor.Sql.Cadena(Nivel) + " ";
                if (!string.IsNullOrWhiteSpace(CodManualCargo))
                    variable += " and c.codmanualcargo = " + Motor.Sql.Cadena(CodManualCargo);

                variable += "))";
            }

            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = variable;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }
        /// <summary>
        /// Free search over Atributo_TEO. Each filter argument that is an empty string adds
        /// nothing, so four empty strings list every attribute. A null argument throws at Equals.
        /// </summary>
        public void ConsultarAtributos(string CodAtributo, string Atributo, string GrupoAtributo, string TipoAtributo)
        {
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            // "1=1" lets every optional filter below start with AND, whichever of them are
            // present.
            dcDatos.CommandText = @"SELECT
                                        CODATRIBUTO, 
                                        ATRIBUTO
                                        FROM
                                        ATRIBUTO_TEO A 
                                        WHERE
                                        1=1 ";
            if (!CodAtributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                dcDatos.CommandText += " AND CODATRIBUTO LIKE " + Motor.Sql.Cadena("%" + CodAtributo + "%");
            }
            if (!Atributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                // The search text is upper-cased before the match against UPPER(ATRIBUTO), so the
                // search ignores case. For example, "ven" becomes the pattern "%VEN%".
                dcDatos.CommandText += " AND UPPER (ATRIBUTO) LIKE " + Motor.Sql.Cadena("%" + Atributo.ToUpper() + "%");
            }
            if (!TipoAtributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                // Type and group are compared by equality, not LIKE, and are wrapped through
                // Motor.Sql.Cadena as text.
                dcDatos.CommandText += " AND CODATRIBUTOTIPO = " + Motor.Sql.Cadena(TipoAtributo);
            }
            if (!GrupoAtributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                dcDatos.CommandText += " AND CODATRIBUTOGRUPO = " + Motor.Sql.Cadena(GrupoAtributo);
            }
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Same as ConsultarAtributosTipoTodos, but it filters by attribute type (CodAtributoTipo)
        /// instead of group.
        /// </summary>
        public void ConsultarAtributosGrupoTodos(string CodigoCargo, decimal TipoAtributo, string Atributo, string CodAtributo, string sEnvio, string Nivel, string CodManualCargo)
        {
            string variable;

            if (sEnvio == "G")
            {
                // Like the other typed variants, this "G" branch excludes attributes linked to the
                // position whether or not the link is closed.
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where CodAtributoTipo = " + TipoAtributo.ToString() + " and upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargo_TEO C Where A.CodAtributo = C.CodAtributo and C.CodCargo=" + Motor.Sql.Cadena(CodigoCargo) + " and C.CodManualCargo=" + Motor.Sql.Cadena(CodManualCargo) + ")";
            }
            else
            {
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where CodAtributoTipo = " + TipoAtributo.ToString() + " and upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoEmpresa_TEO C Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa =" + Motor.Sql.Cadena(CodigoCargo) + " ";
                // Optional Nivel and manual filters for the company branch. They must stay before
                // the closing "))".
                if (!string.IsNullOrWhiteSpace(Nivel))
                    variable += " and C.Nivel=" + Motor.Sql.Cadena(Nivel) + " ";
                if (!string.IsNullOrWhiteSpace(CodManualCargo))
                    variable += " and c.codmanualcargo = " + Motor.Sql.Cadena(CodManualCargo);

                variable += "))";
            }

            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = variable;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }
        /// <summary>
        /// Filters by both attribute type and group, with the same exclusion of already linked
        /// attributes as the other Consultar* methods.
        /// </summary>
        public void ConsultarAtributosTipoEspecificoGrupoEspecifico(string CodigoCargo, decimal TipoAtributo, decimal GrupoAtributo, string Atributo, string CodAtributo, string sEnvio, string Nivel, string CodManualCargo)
        {
            string variable;

            if (sEnvio == "G")
            {
                // Both decimals are written into the SQL as their text. For example, type 1 and
                // group 4 give "CodAtributoTipo = 1 and CodAtributoGrupo = 4".
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where CodAtributoTipo = " + TipoAtributo.ToString() + " and CodAtributoGrupo = " + GrupoAtributo.ToString() + " and upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargo_TEO C Where A.CodAtributo = C.CodAtributo and C.CodCargo=" + Motor.Sql.Cadena(CodigoCargo) + " and C.CodManualCargo=" + Motor.Sql.Cadena(CodManualCargo) + ")";
            }
            else
            {
                variable = "Select CodAtributo, Atributo From Atributo_TEO A Where CodAtributoTipo = " + TipoAtributo.ToString() + " and CodAtributoGrupo = " + GrupoAtributo.ToString() + " and upper (Atributo) like " + Motor.Sql.Cadena("%" + Atributo + "%") + " and CodAtributo like " + Motor.Sql.Cadena("%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoEmpresa_TEO C Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa =" + Motor.Sql.Cadena(CodigoCargo) + " ";
                // Empty Nivel or manual strings drop their condition, so the exclusion then covers
                // links at every level or in every manual.
                if (!string.IsNullOrWhiteSpace(Nivel))
                    variable += " and C.Nivel=" + Motor.Sql.Cadena(Nivel) + " ";
                if (!string.IsNullOrWhiteSpace(CodManualCargo))
                    variable += " and c.codmanualcargo = " + Motor.Sql.Cadena(CodManualCargo);

                variable += "))";
            }

            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = variable;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }
        /// <summary>
        /// Loads the open (FechaFin null) attribute links of a position into dsDatos. The
        /// AtributoPeso column is built as the Peso text joined to the attribute name. sEnvio "P"
        /// reads the company table and also returns the act columns. Any other value reads
        /// AtributoCargo_TEO.
        /// </summary>
        public void ConsultarAtributosAsignados(string Codigo, string sEnvio, string CodManualCargo, string CodNivel)
        {
            string variable;

            if (sEnvio == "P")
            {
                // Motor.Sql.ConvChar and Motor.Sql.Concat supply the database-specific conversion
                // and concatenation for the AtributoPeso column.
                variable = "select C.CodAtributo,A.Atributo,C.Secuencia,C.Peso, " + Motor.Sql.ConvChar("C.Peso") + Motor.Sql.Concat() + " A.Atributo AtributoPeso, c.codactoadministrativo, c.fechaactoadministrativo, c.numeroactoadministrativo from AtributoCargoEmpresa_TEO C, Atributo_TEO A where C.CodAtributo = A.CodAtributo and C.CodCargoEmpresa=" + Motor.Sql.Cadena(Codigo) + " ";
                // The Nivel filter is added only when CodNivel is not blank, so an empty level
                // lists links at every level.
                if (!string.IsNullOrWhiteSpace(CodNivel))
                    variable += " and C.nivel=" + Motor.Sql.Cadena(CodNivel) + " ";
                variable += " and C.CodManualCargo=" + Motor.Sql.Cadena(CodManualCargo) + " and c.FechaFin is null";
            }
            else
            {
                // In this branch, CodCargo is unqualified and refers to the AtributoCargo_TEO
                // column, since Atributo_TEO is only joined on CodAtributo.
                variable = "select C.CodAtributo,A.Atributo,C.Secuencia,C.Peso, " + Motor.Sql.ConvChar("C.Peso") + Motor.Sql.Concat() + " A.Atributo AtributoPeso from AtributoCargo_TEO C, Atributo_TEO A where C.CodAtributo = A.CodAtributo and CodCargo=" + Motor.Sql.Cadena(Codigo) + " and C.CodManualCargo=" + Motor.Sql.Cadena(CodManualCargo) + " and c.FechaFin is null";
            }
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = variable;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }
        /// <summary>
        /// Returns the position's name from the company-position table when sEnvio is "P", and from
        /// the position table otherwise. Convert.ToString turns a null scalar into an empty string.
        /// </summary>
        public String ConsultarCargo(string Codigo, string sEnvio)
        {
            String sVariable;
            if (sEnvio == "P")
            {
                sVariable = "Select CargoEmpresa from CargoEmpresa_TPP where CodCargoEmpresa=" + Motor.Sql.Cadena(Codigo);
                return Convert.ToString(Motor.LeerEscalar(sVariable));
            }
            else
            {
                sVariable = "Select Cargo from Cargo_TPP where CodCargo=" + Motor.Sql.Cadena(Codigo);
                return Convert.ToString(Motor.LeerEscalar(sVariable));
            }
        }

        /// <summary>
        /// Exposes the table that Seleccionar last filled in dsAtributoCargo.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsAtributoCargo.Tables["AtributoCargo_TEO"]; }
        }
        /// <summary>
        /// Reads the "Datos" table from the DataSet left by the last Consultar* call. Before any
        /// such call dsDatos is null, and this getter throws a NullReferenceException.
        /// </summary>
        public DataTable Datos
        {
            get { return dsDatos.Tables["Datos"]; }
        }

        /// <summary>
        /// With esNuevoModelo true, only open links (FECHAFIN IS NULL) are counted. With false,
        /// closed links count too.
        /// </summary>
        public Boolean ExisteAtributoCargoAbierto(decimal CodAtributo, string CodCargo, decimal CodManualCargo, Boolean esNuevoModelo)
        {
            using (IDbCommand dcAtributos = Motor.CrearCommand(cnBD))
            {
                dcAtributos.CommandText = "SELECT COUNT(*) FROM ATRIBUTOCARGO_TEO WHERE CODMANUALCARGO=" + Motor.CrearParam(dcAtributos, "CODMANUALCARGO", CodManualCargo) + " AND CODATRIBUTO=" + Motor.CrearParam(dcAtributos, "CODATRIBUTO", CodAtributo) + " AND CODCARGO=" + Motor.CrearParam(dcAtributos, "CODCARGO", CodCargo) + (esNuevoModelo ? " AND FECHAFIN IS NULL" : string.Empty);
                decimal cant = Convert.ToDecimal(Motor.LeerEscalar(dcAtributos, 0));
                // A count of one or more gives true. Zero matching rows give false.
                if (cant >= 1)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// CodCargoEmpresa is a string here, while CodManualCargo and Nivel are decimals bound as
        /// parameters.
        /// </summary>
        public Boolean ExisteAtributoCargoEmpresaAbierto(decimal CodAtributo, string CodCargoEmpresa, decimal CodManualCargo, decimal Nivel, Boolean esNuevoModelo)
        {
            using (IDbCommand dcAtributos = Motor.CrearCommand(cnBD))
            {
                // Same rules as ExisteAtributoCargoAbierto, with Nivel added to the match.
                dcAtributos.CommandText = "SELECT COUNT(*) FROM ATRIBUTOCARGOEMPRESA_TEO WHERE CODMANUALCARGO=" + Motor.CrearParam(dcAtributos, "CODMANUALCARGO", CodManualCargo) + " AND CODATRIBUTO=" + Motor.CrearParam(dcAtributos, "CODATRIBUTO", CodAtributo) + " AND CODCARGOEMPRESA=" + Motor.CrearParam(dcAtributos, "CODCARGOEMPRESA", CodCargoEmpresa) + " AND NIVEL = " + Motor.CrearParam(dcAtributos, "NIVEL", Nivel) + (esNuevoModelo ? " AND FECHAFIN IS NULL" : string.Empty);
                decimal cant = Convert.ToDecimal(Motor.LeerEscalar(dcAtributos, 0));
                if (cant >= 1)
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Método que se encarga de verificar si existen atributos por cargo/atributos por cargo empresa con una campo de fecha inicial particular.
        /// </summary>
        /// <param name="CodAtributo">Código del atributo</param>
        /// <param name="CodManualCargo">Código del manual de cargos</param>
        /// <param name="FechaIni">Fecha inicial</param>
        /// <param name="CodCargo">Código(Si vuelve este parámetro no hace falta el de cargoempresa)</param>
        /// <param name="CodCargoEmpresa">Código del cargo empresa</param>
        /// <param name="Nivel">Nivel</param>
        public Boolean ExisteAtributosAbiertosXFecha(decimal CodAtributo, decimal CodManualCargo, DateTime FechaIni, String CodCargo, String CodCargoEmpresa, String Nivel)
        {
            // Chooses the table from which key strings are empty. For example, CodCargo "10" with
            // an empty CodCargoEmpresa and Nivel queries AtributoCargo_TEO. CodCargo "10" with
            // Nivel "2" goes to the company table instead. A null string argument throws at
            // Equals.
            using (IDbCommand dcAtributos = Motor.CrearCommand(cnBD))
            {
                if (!CodCargo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && CodCargoEmpresa.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && Nivel.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                    dcAtributos.CommandText = "SELECT COUNT(*) FROM ATRIBUTOCARGO_TEO WHERE CODMANUALCARGO=" + Motor.CrearParam(dcAtributos, "CODMANUALCARGO", CodManualCargo) + " AND CODATRIBUTO=" + Motor.CrearParam(dcAtributos, "CODATRIBUTO", CodAtributo) + " AND CODCARGO=" + Motor.CrearParam(dcAtributos, "CODCARGO", CodCargo) + " AND FECHAINI = " + Motor.CrearParam(dcAtributos, "FechaIni", FechaIni);
                else
                    dcAtributos.CommandText = "SELECT COUNT(*) FROM ATRIBUTOCARGOEMPRESA_TEO WHERE CODMANUALCARGO=" + Motor.CrearParam(dcAtributos, "CODMANUALCARGO", CodManualCargo) + " AND CODATRIBUTO=" + Motor.CrearParam(dcAtributos, "CODATRIBUTO", CodAtributo) + " AND CODCARGOEMPRESA=" + Motor.CrearParam(dcAtributos, "CODCARGOEMPRESA", CodCargoEmpresa) + " AND NIVEL = " + Motor.CrearParam(dcAtributos, "NIVEL", Nivel) + " AND FECHAINI = " + Motor.CrearParam(dcAtributos, "FechaIni", FechaIni);
                // Only a count of exactly 1 gives true. Zero rows, or two or more rows with that
                // start date, give false.
                decimal cant = Convert.ToDecimal(Motor.LeerEscalar(dcAtributos, 0));
                if (cant == 1)
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Método que se encarga de encontrar el nivel del atributo de cargo, el parámetro que recibe es el código del cargo empresa, el nivel es importantes para saber cuantas filas de archivo en el 
        /// excel se van a importar.
        /// </summary>
        public decimal ObtenerCargoNivel(String codCargoEmpresa)
        {
            // Reads the nivel value linked to the company position. Convert.ToDecimal turns a null
            // scalar into 0.
            return Convert.ToDecimal(Motor.LeerEscalar(@"SELECT cn.nivel 
FROM Cargoempresanivel_teo cn 
INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = cn.codcargoempresa 
WHERE ce.codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa), 0));
        } 
    }
}
