/*
 * Reads and writes rows of IdiomaEmpleado_TPP, keyed by employee, language and skill codes,
 * through parameterized commands built once in the constructor and reused on every call, plus
 * scalar lookups against IdiomaNivel_TPP and Empleado_VIPP. Insertar, Actualizar, Borrar and the
 * three-argument Seleccionar first call Motor.Seguridad.Permiso, then fill the shared command
 * parameters, run the statement and record an audit trail through Motor.Auditoria. The insert,
 * update and delete paths take their audit snapshots with the four-argument Seleccionar, which
 * loads into a separate dataset so the table behind DataSource is not replaced. The three LsSel
 * subclasses at the end only supply table, key and display column names for selection lists.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase para manipulación del dataset dsIdiomaEmpleado 
    ///</summary>
    public class IdiomaEmpleadoBD : BaseBD
    {
        /// <summary>
        /// Holds the rows exposed by DataSource; only the three-argument Seleccionar fills it.
        /// </summary>
        private IdiomaEmpleadoDs dsIdiomaEmpleado;
        /// <summary>
        /// Filled by the four-argument Seleccionar, so snapshots taken inside Insertar, Actualizar
        /// and Borrar leave the DataSource rows untouched.
        /// </summary>
        private IdiomaEmpleadoDs dsIdiomaEmpleadoAuditoria;
        private IdiomaNivelDs dsIdiomaNivel;
        /// <summary>
        /// Every command here shares the single connection cnBD; parameters are created once in the
        /// constructor and only their values are reassigned per call, so calls on one instance must
        /// not overlap.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelIdiomaNivel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosIdiomaNivel;
        private IDbDataAdapter daFiltro;
        private IDbCommand dcSelFiltro;
        public DataSet dsFiltro;

        // Constructor
        public IdiomaEmpleadoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsIdiomaEmpleado = new IdiomaEmpleadoDs();
            dsIdiomaEmpleadoAuditoria = new IdiomaEmpleadoDs();
            dsIdiomaNivel = new IdiomaNivelDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelIdiomaNivel = Motor.CrearCommand(cnBD);

            // Both Seleccionar overloads read through this adapter and therefore through the same
            // dcSel parameters.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosIdiomaNivel = Motor.CrearDataAdapter(dcSelIdiomaNivel);

            // The text returned by Motor.CrearParam for each name is spliced in as that value's
            // placeholder; Motor.ValorParam later assigns the value by the same name.
            dcIns.CommandText = "Insert into IdiomaEmpleado_TPP(CodEmpleado,CodIdioma,CodIdiomaDestreza,Porcentaje,Obs)" +
                " values(" +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "CodIdioma") + "," +
                Motor.CrearParam(dcIns, "CodIdiomaDestreza") + "," +
                Motor.CrearParam(dcIns, "Porcentaje") + "," +
                Motor.CrearParam(dcIns, "Obs") + ")";

            // Only Porcentaje and Obs can change; the three codes form the key in the where
            // clause, so a different language or skill needs Borrar followed by Insertar.
            dcUpd.CommandText = "Update IdiomaEmpleado_TPP" +
                " set Porcentaje=" +
                Motor.CrearParam(dcUpd, "Porcentaje") + "," +

                "Obs=" +
                Motor.CrearParam(dcUpd, "Obs") + " where " +
                "CodEmpleado=" +
                Motor.CrearParam(dcUpd, "CodEmpleado") +
                " And " +
                "CodIdioma=" +
                Motor.CrearParam(dcUpd, "CodIdioma") +
                " And " +
                "CodIdiomaDestreza=" +
                Motor.CrearParam(dcUpd, "CodIdiomaDestreza");

            dcDel.CommandText = "Delete from IdiomaEmpleado_TPP  where " +
                "CodEmpleado=" +
                Motor.CrearParam(dcDel, "CodEmpleado") +
                " And " +
                "CodIdioma=" +
                Motor.CrearParam(dcDel, "CodIdioma") +
                " And " +
                "CodIdiomaDestreza=" +
                Motor.CrearParam(dcDel, "CodIdiomaDestreza");

            dcSel.CommandText = "Select " +
                "CodEmpleado," +
                "CodIdioma," +
                "CodIdiomaDestreza," +
                "Porcentaje," +
                "Obs from IdiomaEmpleado_TPP  where " +
                "CodEmpleado=" +
                Motor.CrearParam(dcSel, "CodEmpleado") +
                " And " +
                "CodIdioma=" +
                Motor.CrearParam(dcSel, "CodIdioma") +
                " And " +
                "CodIdiomaDestreza=" +
                Motor.CrearParam(dcSel, "CodIdiomaDestreza");

            // Finds the level whose range contains a percentage; SeleccionarIdiomaNivel puts the
            // same value in both parameters, so 65 matches a row with PorcInferior 60 and
            // PorcSuperior 70, and both bounds are inclusive.
            dcSelIdiomaNivel.CommandText = "Select " +
                "CodIdiomaNivel, " +
                "IdiomaNivel, " +
                "PorcInferior, " +
                "PorcSuperior" +
                " from IdiomaNivel_TPP" +
                "  where " +
                "PorcInferior <=" +
                Motor.CrearParam(dcSelIdiomaNivel, "PorcenIni") +
                " And " +
                "PorcSuperior >=" +
                Motor.CrearParam(dcSelIdiomaNivel, "PorcenFin");
        }

        /// <summary>
        /// Under Dispose(true) the connection, the two datasets and the five commands are disposed;
        /// in either case the references are then cleared before the base class runs its own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsIdiomaEmpleado.Dispose();
                dsIdiomaNivel.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelIdiomaNivel.Dispose();
            }
            cnBD = null;
            dsIdiomaEmpleado = null;
            dsIdiomaNivel = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelIdiomaNivel = null;
            base.Dispose(disposing);
        }

        public void Insertar(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza,
            decimal Porcentaje, object Obs)
        {
            // The permission check runs before any parameter is set or statement executed.
            Motor.Seguridad.Permiso("IdiomaEmpleado", "I");
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodIdioma", CodIdioma);
            Motor.ValorParam(dcIns, "CodIdiomaDestreza", CodIdiomaDestreza);
            Motor.ValorParam(dcIns, "Porcentaje", Porcentaje);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.EjecutarNoQuery(dcIns);

            // Auditoria Insertar
            Seleccionar(CodEmpleado, CodIdioma, CodIdiomaDestreza, false);
            // After the insert the row is reread by key into the audit dataset and serialized to
            // JSON, which becomes the new-data argument of the audit record filed under
            // CodEmpleado.
            string DatosFila = Motor.Auditoria.SerializarJson(dsIdiomaEmpleadoAuditoria.Tables["IdiomaEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "IdiomaEmpleado", "I", DatosFila);
        }

        public void Actualizar(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza,
            decimal Porcentaje, object Obs)
        {

            Motor.Seguridad.Permiso("IdiomaEmpleado", "U");
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodIdioma", CodIdioma);
            Motor.ValorParam(dcUpd, "CodIdiomaDestreza", CodIdiomaDestreza);
            Motor.ValorParam(dcUpd, "Porcentaje", Porcentaje);
            Motor.ValorParam(dcUpd, "Obs", Obs);

            // Auditoria Original
            Seleccionar(CodEmpleado, CodIdioma, CodIdiomaDestreza, false);
            // The row is read before dcUpd runs so the original values can be logged; the reread
            // after execution captures the new values, and Pista receives new first, then
            // original.
            string AuditoriaDatosOriginales = Motor.Auditoria.SerializarJson(dsIdiomaEmpleadoAuditoria.Tables["IdiomaEmpleado_TPP"]);

            Motor.EjecutarNoQuery(dcUpd);

            // Auditoria Actualizar
            Seleccionar(CodEmpleado, CodIdioma, CodIdiomaDestreza, false);
            string AuditoriaDatosNuevos = Motor.Auditoria.SerializarJson(dsIdiomaEmpleadoAuditoria.Tables["IdiomaEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "IdiomaEmpleado", "U", AuditoriaDatosNuevos, AuditoriaDatosOriginales);
        }

        public void Seleccionar(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza)
        {
            Motor.Seguridad.Permiso("IdiomaEmpleado", "S");
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodIdioma", CodIdioma);
            Motor.ValorParam(dcSel, "CodIdiomaDestreza", CodIdiomaDestreza);
            Motor.CargarDatos(dsIdiomaEmpleado, daDatos, "IdiomaEmpleado_TPP");

            // Auditoria Seleccionar      
            string DatosFila = Motor.Auditoria.SerializarJson(dsIdiomaEmpleado.Tables["IdiomaEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "IdiomaEmpleado", "S", DatosFila);
        }

        /// <summary>
        /// Audit read with no permission check and no audit record of its own. With SqlClient the
        /// read is skipped while Motor.TransaccionActiva is true, leaving the audit dataset holding
        /// whatever the previous load put there; with any other provider it always reads.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza, bool auditoriaConsulta)
        {
            // Equivalent to: the provider is not SqlClient, or no transaction is active.
            if ((Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient ||
                Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "CodIdioma", CodIdioma);
                Motor.ValorParam(dcSel, "CodIdiomaDestreza", CodIdiomaDestreza);
                Motor.CargarDatos(dsIdiomaEmpleadoAuditoria, daDatos, "IdiomaEmpleado_TPP");
            }
        }

        public void Borrar(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza)
        {
            Motor.Seguridad.Permiso("IdiomaEmpleado", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodIdioma", CodIdioma);
            Motor.ValorParam(dcDel, "CodIdiomaDestreza",
                CodIdiomaDestreza);

            // The row is captured before the delete, since afterwards the key matches nothing;
            // Pista then gets an empty new-data string and the captured row as original data.
            Seleccionar(CodEmpleado, CodIdioma, CodIdiomaDestreza, false);

            string AuditoriaDatos = Motor.Auditoria.SerializarJson(dsIdiomaEmpleadoAuditoria.Tables["IdiomaEmpleado_TPP"]);

            Motor.EjecutarNoQuery(dcDel);

            // Auditoria
            Motor.Auditoria.Pista(CodEmpleado, "PP", "IdiomaEmpleado", "D", "", AuditoriaDatos);

        }

        /// <summary>
        /// No permission check or audit here; the result replaces the IdiomaNivel_TPP table read
        /// through DataSourceIdiomaNivel.
        /// </summary>
        public void SeleccionarIdiomaNivel(decimal Porcentaje)
        {
            Motor.ValorParam(dcSelIdiomaNivel, "PorcenIni", Porcentaje);
            Motor.ValorParam(dcSelIdiomaNivel, "PorcenFin", Porcentaje);
            Motor.CargarDatos(dsIdiomaNivel, daDatosIdiomaNivel, "IdiomaNivel_TPP");
        }

        /// <summary>
        /// The key values are written directly into the SQL text, and the method returns false only
        /// when the text of the scalar read is empty.
        /// </summary>
        public bool validaIdiomaExiste(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza)
        {
            string lcConsulta = "Select CodIdiomaDestreza From IdiomaEmpleado_TPP" +
               " Where  CodEmpleado = " + CodEmpleado +
               " and CodIdioma = " + CodIdioma +
               " and CodIdiomaDestreza = " + CodIdiomaDestreza;


            string Resul = Motor.LeerEscalar(lcConsulta, "").ToString();

            if (Resul == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Builds a new command on cnBD whose text holds only an " AND column= placeholder"
        /// condition for each argument whose ToString is not empty; for example CodEmpleado 5 with
        /// the other two empty gives a single CODEMPLEADO condition. A null argument throws
        /// NullReferenceException at ToString, and the returned command belongs to the caller.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodIdioma, object CodIdiomaDestreza)
        {
            IDbCommand Comando;

            Comando = Motor.CrearCommand(cnBD);
            {
                if (CodEmpleado.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODEMPLEADO= "
                        + Motor.CrearParam(Comando, "CODEMPLEADO", CodEmpleado);

                if (CodIdioma.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODIDIOMA= "
                       + Motor.CrearParam(Comando, "CODIDIOMA", CodIdioma);

                if (CodIdiomaDestreza.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODIDIOMADESTREZA= "
                       + Motor.CrearParam(Comando, "CODIDIOMADESTREZA", CodIdiomaDestreza);

            }

            return Comando;

        }

        // Tabla Datasource
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }
        
        /// <summary>
        /// Refilled on each call of the three-argument Seleccionar.
        /// </summary>
        public DataTable DataSource { get { return dsIdiomaEmpleado.Tables["IdiomaEmpleado_TPP"]; } }
        public DataTable DataSourceIdiomaNivel { get { return dsIdiomaNivel.Tables["IdiomaNivel_TPP"]; } }
        /// <summary>
        /// Returns the Empleado column for the code, cast to string; the code is written into the
        /// SQL as a quoted literal.
        /// </summary>
        public string ValidarEmpleado(decimal CodEmpleado)
        {
            string resultado;
            string sql = "Select Empleado from Empleado_VIPP" +
                       " where CodEmpleado='" + CodEmpleado.ToString() + "'";
            resultado = (string)Motor.LeerEscalar(sql, "");
            return resultado;
        }

        /// <summary>
        /// Reads both bounds of the level in two scalar queries and returns their midpoint
        /// truncated by the int cast: PorcInferior 60 and PorcSuperior 75 give 135 / 2 = 67.5,
        /// returned as 67.
        /// </summary>
        public int CalcularPorcentaje(decimal CodIdiomaNivel)
        {
            decimal PorcentajeIni;
            decimal PorcentajeFin;
            int PorcentajeFinal;

            string sql1 = "Select PorcInferior from IdiomaNivel_TPP where CodIdiomaNivel"
                + "='" + CodIdiomaNivel.ToString() + "'";
            PorcentajeIni = Convert.ToDecimal(Motor.LeerEscalar(sql1, 0));

            sql1 = "Select PorcSuperior from IdiomaNivel_TPP where CodIdiomaNivel"
                + "='" + CodIdiomaNivel.ToString() + "'";
            PorcentajeFin = Convert.ToDecimal(Motor.LeerEscalar(sql1, 0));

            PorcentajeFinal = (int)((PorcentajeIni + PorcentajeFin) / 2);

            return PorcentajeFinal;
        }

        /// <summary>
        /// Applies the same inclusive range test as dcSelIdiomaNivel but as one scalar read of
        /// CodIdiomaNivel, with the percentage written into the SQL as a quoted literal; if ranges
        /// overlap, which matching row is returned depends on the database.
        /// </summary>
        public decimal IdiomaNivel(decimal Porcentaje)
        {
            string sql2 = "Select CodIdiomaNivel"
            + " from IdiomaNivel_TPP" +
            " where PorcInferior <= '" +
            Porcentaje.ToString() + "' And " +
            "PorcSuperior >= '" +
            Porcentaje.ToString() + "'";
            decimal Nivel = Convert.ToDecimal(Motor.LeerEscalar(sql2, 0));

            return Nivel;
        }
    }

    /// <summary>
    /// Selection list over Idioma_TPP with CodIdioma as key and Idioma as display text;
    /// AgregarItemTodo is assigned after the base constructor has run.
    /// </summary>
    public class IdiomaLsSel : LsSel
    {
        public IdiomaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Idioma_TPP", "CodIdioma", "Idioma", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Same pattern over IdiomaDestreza_TPP, keyed by CodIdiomaDestreza and showing IdiomaDestreza.
    /// </summary>
    public class IdiomaDestrezaLsSel : LsSel
    {
        public IdiomaDestrezaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "IdiomaDestreza_TPP", "CodIdiomaDestreza", "IdiomaDestreza", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Same pattern over IdiomaNivel_TPP, keyed by CodIdiomaNivel and showing IdiomaNivel.
    /// </summary>
    public class IdiomaNivelLsSel : LsSel
    {
        public IdiomaNivelLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "IdiomaNivel_TPP", "CodIdiomaNivel", "IdiomaNivel", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
