/*
 * Reads, inserts, updates and deletes rows of EvaluacionValoracionRiesgo_TSO, keyed by
 * codvaloracionriesgo, and looks up text labels by value range in NivelProbabilidad_TSO and
 * NivelRiesgo_TSO. The constructor builds one connection and four commands on it. The select
 * command also backs the data adapter, so Seleccionar fills the typed dataset that DataSource
 * exposes. Each write or read of the main table first calls Motor.Seguridad.Permiso with a
 * one-letter action, then sets the command text and runs it, then records an audit trail with the
 * same letter. Dispose releases the dataset, the connection and the commands.
 */
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Clase de acceso a datos del proceso EvaluacionValoracionRiesgo.
    /// </summary>
    public class EvaluacionValoracionRiesgoBD : BaseBD
    {
        #region Miembros

        /// <summary>
        /// Typed dataset that Seleccionar fills and DataSource reads; it lives for the whole life
        /// of this object.
        /// </summary>
        private EvaluacionValoracionRiesgoDs dsEvaluacionValoracionRiesgo;
        /// <summary>
        /// Single connection shared by all four commands below.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        /// <summary>
        /// Shared with daDatos, so the CommandText that Seleccionar sets here is what the adapter
        /// runs.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        #endregion

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        public EvaluacionValoracionRiesgoBD(Motor motor)
            : base(motor)
        {
            this.dsEvaluacionValoracionRiesgo = new EvaluacionValoracionRiesgoDs();

            this.cnBD = Motor.CrearConnection();

            this.dcIns = Motor.CrearCommand(this.cnBD);
            this.dcUpd = Motor.CrearCommand(this.cnBD);
            this.dcSel = Motor.CrearCommand(this.cnBD);
            this.dcDel = Motor.CrearCommand(this.cnBD);

            // Built on dcSel rather than on a fixed query, so the query can be swapped per call
            // without rebuilding the adapter.
            this.daDatos = Motor.CrearDataAdapter(this.dcSel);
        }

        /// <summary>
        /// Filtra los registros de la tabla EvaluacionValoracionRiesgo.
        /// </summary>
        public void Seleccionar(decimal codValoracionRiesgo)
        {
            // Permission check comes before any SQL is built. The letters S, I, U and D used
            // across the methods match the action passed to the audit call at the end of each
            // method.
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "S");

            // The string CrearParam returns is spliced into the SQL text, so the key value is
            // bound through the command rather than written into the text.
            this.dcSel.CommandText = "SELECT codvaloracionriesgo, codniveldeficiencia, codnivelexposicion, codnivelconsecuencia" +
                 " FROM EvaluacionValoracionRiesgo_TSO" +
                 " WHERE codvaloracionriesgo = " + Motor.CrearParam(this.dcSel, "CodValoracionRiesgo", codValoracionRiesgo);

            // The table name here must match the one DataSource looks up, or DataSource would read
            // a different table.
            Motor.CargarDatos(this.dsEvaluacionValoracionRiesgo, this.daDatos, "EvaluacionValoracionRiesgo_TSO");

            // For a key of 12 this gives " CodValoracionRiesgo=12", which becomes the audit
            // detail.
            string comentario = string.Format(" CodValoracionRiesgo={0}",codValoracionRiesgo.ToString());
            Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "S", comentario);
        }


        /// <summary>
        /// Inserta un registro en la tabla EvaluacionValoracionRiesgo.
        /// </summary>
        public void Insertar(decimal codValoracionRiesgo, decimal codNivelDeficiencia, decimal codNivelExposicion, decimal codNivelConsecuencia)
        {
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "I");

            // The column list and the VALUES list follow the same order, and each CrearParam call
            // adds its parameter to dcIns.
            this.dcIns.CommandText = "INSERT INTO EvaluacionValoracionRiesgo_TSO (codvaloracionriesgo, codniveldeficiencia, codnivelexposicion, codnivelconsecuencia)" +
                " VALUES (" + Motor.CrearParam(this.dcIns, "CodValoracionRiesgo", codValoracionRiesgo) + ", " +
                             Motor.CrearParam(this.dcIns, "CodNivelDeficiencia", codNivelDeficiencia) + ", " +
                             Motor.CrearParam(this.dcIns, "CodNivelExposicion", codNivelExposicion) + ", " +
                             Motor.CrearParam(this.dcIns, "CodNivelConsecuencia", codNivelConsecuencia) + ")";

            // The audit call comes only after this returns, so an insert that throws leaves no
            // trail.
            Motor.EjecutarNoQuery(this.dcIns);

            string comentario = string.Format(" CodValoracionRiesgo={0} CodNivelDeficiencia={1} CodNivelExposicion={2} CodNivelConsecuencia{3}",
                codValoracionRiesgo.ToString(), 
                codNivelDeficiencia, 
                codNivelExposicion.ToString(),
                codNivelConsecuencia.ToString());
            
            Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "I", comentario);
        }


        /// <summary>
        /// Actualiza un registro en la tabla EvaluacionValoracionRiesgo.
        /// </summary>
        public void Actualizar(decimal codValoracionRiesgo, decimal codNivelDeficiencia, decimal codNivelExposicion, decimal codNivelConsecuencia)
        {
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "U");
            
            // Only the three level codes are overwritten. The key stays fixed and is used to pick
            // the row in WHERE.
            this.dcUpd.CommandText = "UPDATE EvaluacionValoracionRiesgo_TSO" +
                                " SET codniveldeficiencia = " + Motor.CrearParam(this.dcUpd, "CodNivelDeficiencia", codNivelDeficiencia) + ", " +
                                " codnivelexposicion = " + Motor.CrearParam(this.dcUpd, "CodNivelExposicion", codNivelExposicion) + ", " +
                                " codnivelconsecuencia = " + Motor.CrearParam(this.dcUpd, "CodNivelConsecuencia", codNivelConsecuencia) +      
                                " WHERE codvaloracionriesgo = " + Motor.CrearParam(this.dcUpd, "CodValoracionRiesgo", codValoracionRiesgo);
            
            // Runs without reading back how many rows changed, so a key that matches no row passes
            // silently here.
            Motor.EjecutarNoQuery(this.dcUpd);

            string comentario = string.Format(" CodValoracionRiesgo={0} CodNivelDeficiencia={1} CodNivelExposicion={2} CodNivelConsecuencia{3}",
                codValoracionRiesgo.ToString(),
                codNivelDeficiencia.ToString(),
                codNivelExposicion.ToString(),
                codNivelConsecuencia.ToString());
            
            Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "U", comentario);
        }


        /// <summary>
        /// Borra un registro de la tabla EvaluacionValoracionRiesgo.
        /// </summary>
        public void Eliminar(decimal codValoracionRiesgo)
        {
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "D");

            // Removes every row whose key matches.
            this.dcDel.CommandText = "DELETE FROM EvaluacionValoracionRiesgo_TSO WHERE codvaloracionriesgo = " + Motor.CrearParam(this.dcDel, "CodValoracionRiesgo", codValoracionRiesgo);
            
            Motor.EjecutarNoQuery(this.dcDel);

            string comentario = string.Format(" CodValoracionRiesgo={0}",codValoracionRiesgo.ToString());
            Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "D", comentario);
        }


        /// <summary>
        /// Obtiene la Nivel de Probabilidad
        /// </summary>
        public string ObtenerNivelProbabilidad(decimal valor)
        {
            // Picks the row whose range holds the value, with both ends inclusive. For example,
            // valor 20 matches a row with valormin 10 and valormax 24, and so does valor 24.
            string sql = "SELECT NivelProbabilidad FROM NivelProbabilidad_TSO WHERE valormin <= " + valor.ToString() + " AND valormax >= " + valor.ToString();
            // The scalar result is cast to string, which the caller gets back unchanged.
            string nivelProb = (string)Motor.LeerEscalar(sql, string.Empty);

            return nivelProb;
        }

        /// <summary>
        /// Obtiene la Nivel de Riesgo
        /// </summary>
        public string ObtenerNivelRiesgo(decimal valor)
        {
            // The three NivelRiesgo_TSO lookups use the same range rule and differ only in the
            // column they return.
            string sql = "SELECT nivelriesgo FROM NivelRiesgo_TSO WHERE valormin <= " + valor.ToString() + " AND valormax >= " + valor.ToString();
            string nivelRiesgo = (string)Motor.LeerEscalar(sql, string.Empty);

            return nivelRiesgo;
        }

        /// <summary>
        /// Obtiene la Interpretacion del Nivel de Riesgo
        /// </summary>
        public string ObtenerInterpretacionNivelRiesgo(decimal valor)
        {
            // Same range match as ObtenerNivelRiesgo, but returns the interpretation text.
            string sql = "SELECT interpretacionnivelriesgo FROM NivelRiesgo_TSO WHERE valormin <= " + valor.ToString() + " AND valormax >= " + valor.ToString();
            string nivelRiesgo = (string)Motor.LeerEscalar(sql, string.Empty);

            return nivelRiesgo;
        }

        /// <summary>
        /// Obtiene la Aceptabilidad del Riesgo
        /// </summary>
        public string ObtenerAceptabilidadRiesgo(decimal valor)
        {
            // Same range match again, returning the acceptability text.
            string sql = "SELECT aceptabilidadriesgo FROM NivelRiesgo_TSO WHERE valormin <= " + valor.ToString() + " AND valormax >= " + valor.ToString();
            string nivelRiesgo = (string)Motor.LeerEscalar(sql, string.Empty);

            return nivelRiesgo;
        }

        /// <summary>
        /// DataTable con el resultado de la consulta.
        /// </summary>
        public DataTable DataSource
        {
            // Returns whatever the last Seleccionar call loaded into the dataset.
            get { return this.dsEvaluacionValoracionRiesgo.Tables["EvaluacionValoracionRiesgo_TSO"]; }
        }

        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only when called with disposing true.
            if (disposing)
            {
                this.dsEvaluacionValoracionRiesgo.Dispose();
                this.cnBD.Dispose();

                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcSel.Dispose();
                this.dcDel.Dispose();
            }

            // The fields are cleared in both cases, so any later use of this object fails on a
            // null field.
            this.dsEvaluacionValoracionRiesgo = null;
            this.cnBD = null;

            this.dcIns = null;
            this.dcUpd = null;
            this.dcSel = null;
            this.dcDel = null;

            // The base class is disposed after this class's own resources are released.
            base.Dispose(disposing);
        }
    }
}
