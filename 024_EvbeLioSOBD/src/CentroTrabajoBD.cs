/*
 * Reads and writes rows of the CentroTrabajo_TSS table through a Motor. The constructor opens one
 * connection and builds four commands on it: insert, update, delete and select by code. The public
 * methods fill those commands by parameter name and run them. Insertar, Actualizar, Seleccionar
 * and Borrar each call Motor.Seguridad.Permiso with an action letter before any value is bound and
 * call Motor.Auditoria.Pista with a short summary after the statement runs. Seleccionar fills the
 * shared CentroTrabajoDs that DataSource exposes, and two nested LsSel subclasses are set up over
 * other tables.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using HG = EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
    public class CentroTrabajoBD : BaseBD
    {
        /// <summary>
        /// Reused by every Seleccionar call; Motor.CargarDatos loads the table "CentroTrabajo_TSS"
        /// here, and DataSource reads that same table.
        /// </summary>
        private CentroTrabajoDs dsCentroTrabajo;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// The one connection shared by the four commands and by every command CargarFiltro
        /// creates; Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;

        /// <summary>
        /// Commands are built once and reused; every name passed to Motor.CrearParam here must
        /// match the name later passed to Motor.ValorParam, or the value would not reach the
        /// statement.
        /// </summary>
        public CentroTrabajoBD(Motor MotorBD)
            : base(MotorBD)
                {
                    dsCentroTrabajo = new CentroTrabajoDs();

                    cnBD = Motor.CrearConnection();
                    dcIns = Motor.CrearCommand(cnBD);
                    dcUpd = Motor.CrearCommand(cnBD);
                    dcDel = Motor.CrearCommand(cnBD);
                    dcSel = Motor.CrearCommand(cnBD);
                    // The adapter wraps dcSel, so CargarDatos runs the select with whatever code
                    // Seleccionar bound last.
                    daDatos = Motor.CrearDataAdapter(dcSel);

                    dcIns.CommandText = "Insert into CentroTrabajo_TSS(CodCentroTrabajo,CentroTrabajo,Obs,CodCiudad,Direccion,Telefono,Zona,Pisos, Clase,CodNivelRiesgo,NumeroEmpleados,NumeroContratistas,ResponsableCT,DocResponsableCT,Antiguedad,CodMedidaTiempo) values(" + Motor.CrearParam(dcIns, "CodCentroTrabajo") + "" + "," + Motor.CrearParam(dcIns, "CentroTrabajo") + "" + "," + Motor.CrearParam(dcIns, "Obs") + "" + "," + Motor.CrearParam(dcIns, "CodCiudad") + "" + "," + Motor.CrearParam(dcIns, "Direccion") + "" + "," + Motor.CrearParam(dcIns, "Telefono") + "" + "," + Motor.CrearParam(dcIns, "Zona") + "" + "," + Motor.CrearParam(dcIns, "Pisos") + "" + "," + Motor.CrearParam(dcIns, "Clase") + "" + "," + Motor.CrearParam(dcIns, "CodNivelRiesgo") + "" + "," + Motor.CrearParam(dcIns, "NumeroEmpleados") + "" + "," + Motor.CrearParam(dcIns, "NumeroContratistas") + "" + "," + Motor.CrearParam(dcIns, "ResponsableCT") + "" + "," + Motor.CrearParam(dcIns, "DocResponsableCT") + "" + "," + Motor.CrearParam(dcIns, "Antiguedad") + "" + "," + Motor.CrearParam(dcIns, "CodMedidaTiempo") + "" + ")";
                    // All 15 non-key columns are overwritten, and CodCentroTrabajo appears only in
                    // the WHERE clause, so Actualizar can never change a row's code.
                    dcUpd.CommandText = "Update CentroTrabajo_TSS set CentroTrabajo=" + Motor.CrearParam(dcUpd, "CentroTrabajo") + "" + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + "" + ",CodCiudad=" + Motor.CrearParam(dcUpd, "CodCiudad") + "" + ",Direccion=" + Motor.CrearParam(dcUpd, "Direccion") + "" + ",Telefono=" + Motor.CrearParam(dcUpd, "Telefono") + "" + ",Zona=" + Motor.CrearParam(dcUpd, "Zona") + "" + ",Pisos=" + Motor.CrearParam(dcUpd, "Pisos") + "" + ",Clase=" + Motor.CrearParam(dcUpd, "Clase") + "" + ",CodNivelRiesgo=" + Motor.CrearParam(dcUpd, "CodNivelRiesgo") + "" + ",NumeroEmpleados=" + Motor.CrearParam(dcUpd, "NumeroEmpleados") + "" + ",NumeroContratistas=" + Motor.CrearParam(dcUpd, "NumeroContratistas") + "" + ",ResponsableCT=" + Motor.CrearParam(dcUpd, "ResponsableCT") + "" + ",DocResponsableCT=" + Motor.CrearParam(dcUpd, "DocResponsableCT") + "" + ",Antiguedad=" + Motor.CrearParam(dcUpd, "Antiguedad") + "" + ",CodMedidaTiempo=" + Motor.CrearParam(dcUpd, "CodMedidaTiempo") + "" + " where CodCentroTrabajo=" + Motor.CrearParam(dcUpd, "CodCentroTrabajo") + "";
                    dcDel.CommandText = "Delete from CentroTrabajo_TSS  where CodCentroTrabajo=" + Motor.CrearParam(dcDel, "CodCentroTrabajo") + "";
                    dcSel.CommandText = "Select CodCentroTrabajo,CentroTrabajo,Obs,CodCiudad,Direccion,Telefono,Zona,Pisos,Clase,CodNivelRiesgo,NumeroEmpleados,NumeroContratistas,ResponsableCT,DocResponsableCT,Antiguedad,CodMedidaTiempo from CentroTrabajo_TSS  where CodCentroTrabajo=" + Motor.CrearParam(dcSel, "CodCentroTrabajo") + "";
                }
        
        /// <summary>
        /// Commands and dataset are released only when disposing is true, but the fields are set to
        /// null either way, so any later call to these methods would find null fields.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                {
                    cnBD.Dispose();
                    dsCentroTrabajo.Dispose();
                    dcIns.Dispose();
                    dcUpd.Dispose();
                    dcDel.Dispose();
                    dcSel.Dispose();
                }
            cnBD = null;
            dsCentroTrabajo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// All sixteen values are bound by name to dcIns and the insert runs, with Permiso before
        /// binding and Pista after execution.
        /// </summary>
        public void Insertar(decimal CodCentroTrabajo, string CentroTrabajo, Object Obs,Object codCiudad, Object direccion, 
            Object telefono, Object zona, Object pisos,Object clase, Object codNivelRiesgo, Object numeroEmpleados, 
            Object numeroContratistas,Object responsableCT,Object docResponsableCT, Object antiguedad,Object CodMedidaTiempo)
        {
            // The summary holds only five of the fields; for code 7, name "Norte" and null Obs it
            // starts " CodCentroTrabajo=7 CentroTrabajo=Norte Obs=", since C# concatenates null as
            // empty text.
            String s = " CodCentroTrabajo=" + CodCentroTrabajo + " CentroTrabajo=" + CentroTrabajo + " Obs=" + Obs + " Pisos=" + pisos + " Clase=" + clase;

            // Runs before any parameter is bound, so the permission call comes first for every
            // write.
            Motor.Seguridad.Permiso("CentroTrabajo", "I");
            Motor.ValorParam(dcIns, "CodCentroTrabajo", CodCentroTrabajo);
            Motor.ValorParam(dcIns, "CentroTrabajo", CentroTrabajo);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "CodCiudad", codCiudad);
            Motor.ValorParam(dcIns, "Direccion", direccion);
            Motor.ValorParam(dcIns, "Telefono", telefono);
            Motor.ValorParam(dcIns, "Zona", zona);
            Motor.ValorParam(dcIns, "Pisos", pisos);
            Motor.ValorParam(dcIns, "Clase", clase);
            Motor.ValorParam(dcIns, "CodNivelRiesgo", codNivelRiesgo);
            Motor.ValorParam(dcIns, "NumeroEmpleados", numeroEmpleados);
            Motor.ValorParam(dcIns, "NumeroContratistas", numeroContratistas);
            Motor.ValorParam(dcIns, "ResponsableCT", responsableCT);
            Motor.ValorParam(dcIns, "DocResponsableCT", docResponsableCT);
            Motor.ValorParam(dcIns, "Antiguedad", antiguedad);
            Motor.ValorParam(dcIns, "CodMedidaTiempo", CodMedidaTiempo);
            Motor.EjecutarNoQuery(dcIns);
           
            // Reached only after EjecutarNoQuery returns; if execution throws, this call is
            // skipped.
            Motor.Auditoria.Pista("SS", "CentroTrabajo", "I", s);

        }

        /// <summary>
        /// Binds the same sixteen values to dcUpd; if no row has the given code, the update changes
        /// no rows and nothing here checks for that.
        /// </summary>
        public void Actualizar(decimal CodCentroTrabajo, string CentroTrabajo, Object Obs, Object codCiudad, Object direccion,
            Object telefono, Object zona, Object pisos, Object clase, Object codNivelRiesgo, Object numeroEmpleados,
            Object numeroContratistas, Object responsableCT, Object docResponsableCT, Object antiguedad, Object CodMedidaTiempo)
        {
            String s = " CodCentroTrabajo=" + CodCentroTrabajo + " CentroTrabajo=" + CentroTrabajo + " Obs=" + Obs + " Pisos=" + pisos + " Clase=" + clase;

            Motor.Seguridad.Permiso("CentroTrabajo", "U");
            Motor.ValorParam(dcUpd, "CodCentroTrabajo", CodCentroTrabajo);
            Motor.ValorParam(dcUpd, "CentroTrabajo", CentroTrabajo);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodCiudad", codCiudad);
            Motor.ValorParam(dcUpd, "Direccion", direccion);
            Motor.ValorParam(dcUpd, "Telefono", telefono);
            Motor.ValorParam(dcUpd, "Zona", zona);
            Motor.ValorParam(dcUpd, "Pisos", pisos);
            Motor.ValorParam(dcUpd, "Clase", clase);
            Motor.ValorParam(dcUpd, "CodNivelRiesgo", codNivelRiesgo);
            Motor.ValorParam(dcUpd, "NumeroEmpleados", numeroEmpleados);
            Motor.ValorParam(dcUpd, "NumeroContratistas", numeroContratistas);
            Motor.ValorParam(dcUpd, "ResponsableCT", responsableCT);
            Motor.ValorParam(dcUpd, "DocResponsableCT", docResponsableCT);
            Motor.ValorParam(dcUpd, "Antiguedad", antiguedad);
            Motor.ValorParam(dcUpd, "CodMedidaTiempo", CodMedidaTiempo);
            Motor.EjecutarNoQuery(dcUpd);
            
            Motor.Auditoria.Pista("SS", "CentroTrabajo", "U", s);
        }

        /// <summary>
        /// Binds the code to dcSel, then loads the result into dsCentroTrabajo; callers read the
        /// row through DataSource afterwards.
        /// </summary>
        public void Seleccionar(decimal CodCentroTrabajo)
        {
            String s = " CodCentroTrabajo=" + CodCentroTrabajo;

            Motor.Seguridad.Permiso("CentroTrabajo", "S");
            Motor.ValorParam(dcSel, "CodCentroTrabajo", CodCentroTrabajo);
            Motor.CargarDatos(dsCentroTrabajo, daDatos, "CentroTrabajo_TSS");

            Motor.Auditoria.Pista("SS", "CentroTrabajo", "S", s);
        }

        /// <summary>
        /// Deletes by code only; a code with no row runs without any check here.
        /// </summary>
        public void Borrar(decimal CodCentroTrabajo)
        {
            String s = " CodCentroTrabajo=" + CodCentroTrabajo;

            Motor.Seguridad.Permiso("CentroTrabajo", "D");
            Motor.ValorParam(dcDel, "CodCentroTrabajo", CodCentroTrabajo);
            Motor.EjecutarNoQuery(dcDel);
            
            Motor.Auditoria.Pista("SS", "CentroTrabajo", "D", s);
        }

        /// <summary>
        /// Returns true only when LeerEscalar yields the "" fallback passed to it, meaning no name
        /// came back for that code; an existing name returns false.
        /// </summary>
        public bool ValidaCodCentroTrabajo(decimal CodCentroTrabajo)
        {
            // The decimal is put straight into the text, so code 12 gives "...where
            // CodCentroTrabajo=12".
            String sSql = "Select CentroTrabajo From CentroTrabajo_TSS where CodCentroTrabajo=" + CodCentroTrabajo;
            String s = (String)Motor.LeerEscalar(sSql, "");
            if (s == "") return true;
            else return false;
        }

        /// <summary>
        /// Returns the name stored for the code, or the "" fallback when LeerEscalar yields it.
        /// </summary>
        public string CentroTrabajo(decimal CodCentroTrabajo)
        {
            String sSql = "Select CentroTrabajo From CentroTrabajo_TSS where CodCentroTrabajo=" + CodCentroTrabajo;
            String s = (String)Motor.LeerEscalar(sSql, "");
            return s;
        }

        /// <summary>
        /// Builds a fresh command on the shared connection each call and hands it to the caller,
        /// who then owns it.
        /// </summary>
        public IDbCommand CargarFiltro(Object CentroTrabajo)
        {
            IDbCommand dc = Motor.CrearCommand(cnBD);
                {
                    // A non-empty value adds " AND " plus the clause from
                    // Motor.Sql.DividirParaLike on column CENTROTRABAJO; an empty value leaves the
                    // command text untouched, and a null argument throws on ToString.
                    if (CentroTrabajo.ToString() != "") dc.CommandText += " AND " + Motor.Sql.DividirParaLike(CentroTrabajo.ToString(), "CENTROTRABAJO", dc);

                    return dc;
                }

        }

        /// <summary>
        /// Reads the table named "Filtro" from the public dsFiltro field.
        /// </summary>
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }

        /// <summary>
        /// Holds whatever the last Seleccionar loaded into CentroTrabajo_TSS.
        /// </summary>
        public DataTable DataSource { get { return dsCentroTrabajo.Tables["CentroTrabajo_TSS"]; } }

        /// <summary>
        /// Passes the table MedidaTiempo_TH and the columns CodMedidaTiempo and MedidaTiempo to
        /// LsSel; CodMedidaTiempo is also a column of CentroTrabajo_TSS.
        /// </summary>
        public class MedidaTiempoLsSel : LsSel
        {
            public MedidaTiempoLsSel(Motor MotorBD, bool AgregarItemTodo)
                : base(MotorBD, "MedidaTiempo_TH", "CodMedidaTiempo", "MedidaTiempo", false)
            {
                // Stores the caller's flag in the inherited AgregarItemTodo property.
                this.AgregarItemTodo = AgregarItemTodo;
            }
        }

        /// <summary>
        /// Same pattern over NIVELRIESGO_TSO with the columns CodNivelRiesgo and NivelRiesgo;
        /// CodNivelRiesgo is also a CentroTrabajo_TSS column.
        /// </summary>
        public class NivelRiesgoLsSel : LsSel
        {
            public NivelRiesgoLsSel(Motor MotorBD, bool AgregarItemTodo)
                : base(MotorBD, "NIVELRIESGO_TSO", "CodNivelRiesgo", "NivelRiesgo", false)
            {
                this.AgregarItemTodo = AgregarItemTodo;
            }
        }

    }
}
