/*
 * Reads and writes rows of ActividadGrupoG_TBS, keyed by CodFactorGrupo, through four
 * parameterized commands that the constructor builds once on a single connection from the Motor.
 * Insertar, Actualizar and Borrar bind their values and run a non-query. Seleccionar binds the key
 * and fills the typed dataset that DataSource exposes. Each of these four first calls the security
 * permission check for "FactorGrupo" with an operation letter (I, U, S or D), then writes an audit
 * trail entry with the same letter. CalcularCodFactorGrupo derives the next key, and CargarGrid
 * builds a separate command from optional filters.
 */
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary> permite editar datos de la tabla ActividadGrupo_TBS </summary>
    public class ActividadGrupoBD : BaseBD
    {
        /// <summary>
        /// Typed dataset that Seleccionar fills and that DataSource reads from.
        /// </summary>
        private ActividadGrupoDs dsActividadGrupo;
        /// <summary>
        /// All four commands share cnBD. Their parameters are created once in the constructor, and
        /// each call only changes the parameter values.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbCommand dcSelFiltro;private IDbDataAdapter daFiltro;
        /// <summary> dataset que contiene las opciones de filtro </summary>
        public DataSet dsFiltro;
        /// <summary> constructor de la clase</summary>
        /// <param name="MotorBD">permite conectarse a un motor particular</param>
        public ActividadGrupoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsActividadGrupo = new ActividadGrupoDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so Seleccionar only has to set the key parameter before
            // loading.
            daDatos = Motor.CrearDataAdapter(dcSel);

            //comandos de inserción de datos
            dcIns.CommandText = "Insert into ActividadGrupoG_TBS(CodFactorGrupo,FactorGrupo) values("
                + Motor.CrearParam(dcIns, "CodFactorGrupo") + ","
                + Motor.CrearParam(dcIns, "FactorGrupo") + ")";
            //comandos de actualización de datos

            dcUpd.CommandText = "Update ActividadGrupoG_TBS set "
                + "FactorGrupo=" + Motor.CrearParam(dcUpd, "FactorGrupo")
                + " where CodFactorGrupo=" + Motor.CrearParam(dcUpd, "CodFactorGrupo");
            //comandos de eliminación de datos
            dcDel.CommandText = "Delete from ActividadGrupoG_TBS "
                + " where CodFactorGrupo=" + Motor.CrearParam(dcDel, "CodFactorGrupo");


            //comandos de carga de datos
            dcSel.CommandText = "Select CodFactorGrupo,FactorGrupo from ActividadGrupoG_TBS "
                + " where CodFactorGrupo=" + Motor.CrearParam(dcSel, "CodFactorGrupo");

        }
        /// <summary> Libera los recursos asignados </summary>
        /// <param name="disposing"> <code>true</code> indica que desea liberar también los recursos manejados </param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only when disposing is true. The fields are set to null
            // in both cases, and then the base class releases its own resources.
            if (disposing)
            {
                cnBD.Dispose();
                dsActividadGrupo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsActividadGrupo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        /// <summary> permite insertar un nuevo registro por medio de una transaccion sql</summary>
        public void Insertar(decimal CodFactorGrupo, string FactorGrupo)
        {
            // Text recorded in the audit trail. For example, CodFactorGrupo 3 and FactorGrupo "X"
            // give " CodFactorGrupo=3 FactorGrupo=X".
            string s = " CodFactorGrupo=" + CodFactorGrupo.ToString()
                + " FactorGrupo=" + FactorGrupo.ToString();
            // The permission check runs before the statement and the audit entry runs after it. If
            // the check or the statement throws, no trail entry is written for the call.
            Motor.Seguridad.Permiso("FactorGrupo", "I");
            Motor.ValorParam(dcIns, "CodFactorGrupo", CodFactorGrupo);
            Motor.ValorParam(dcIns, "FactorGrupo", FactorGrupo);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("BS", "FactorGrupo", "I", s);
        }
        /// <summary> permite actualizar un registro</summary>
        public void Actualizar(decimal CodFactorGrupo, string FactorGrupo)
        {
            string s = " CodFactorGrupo=" + CodFactorGrupo.ToString()
                + " FactorGrupo=" + FactorGrupo.ToString();
            Motor.Seguridad.Permiso("FactorGrupo", "U");
            Motor.ValorParam(dcUpd, "CodFactorGrupo", CodFactorGrupo);
            Motor.ValorParam(dcUpd, "FactorGrupo", FactorGrupo);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("BS", "FactorGrupo", "U", s);
        }
        /// <summary> carga un registro</summary>
        public void Seleccionar(decimal CodFactorGrupo)
        {
            // Only the key goes into the audit text, because selecting and deleting take no other
            // value.
            string s = " CodFactorGrupo=" + CodFactorGrupo.ToString();
            Motor.Seguridad.Permiso("FactorGrupo", "S");
            Motor.ValorParam(dcSel, "CodFactorGrupo", CodFactorGrupo);
            // Loads into the table named ActividadGrupoG_TBS, the same name DataSource reads back.
            Motor.CargarDatos(dsActividadGrupo, daDatos, "ActividadGrupoG_TBS");
            Motor.Auditoria.Pista("BS", "FactorGrupo", "S", s);
        }
        /// <summary> permite borrar un registro</summary>
        public void Borrar(decimal CodFactorGrupo)
        {
            string s = " CodFactorGrupo=" + CodFactorGrupo.ToString();
            Motor.Seguridad.Permiso("FactorGrupo", "D");
            Motor.ValorParam(dcDel, "CodFactorGrupo", CodFactorGrupo);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("BS", "FactorGrupo", "D", s);
        }
        /// <summary> permite cargar un comando de loa datos</summary>
        public IDbCommand CargarGrid(string CodFactorGrupo, string Nombre)
        {
            IDbCommand dcConsultar = Motor.CrearCommand(cnBD);
            {
                // Each non-blank filter appends one AND clause with its own parameter, and blank
                // or whitespace-only values add nothing. CodFactorGrupo is passed through
                // Motor.Sql.Numero. Nombre is wrapped in % so it matches anywhere in FactorGrupo;
                // for example, "abc" becomes "%abc%".
                if (!string.IsNullOrWhiteSpace(CodFactorGrupo) )
                    dcConsultar.CommandText += " AND CodFactorGrupo = "
                                              + Motor.CrearParam(dcConsultar, "CodFactorGrupo",
                                                                 Motor.Sql.Numero(CodFactorGrupo.ToString()));
                if (!string.IsNullOrWhiteSpace(Nombre))
                    dcConsultar.CommandText += " AND FactorGrupo like "
                                              + Motor.CrearParam(dcConsultar, "FactorGrupo", "%" + Nombre + "%");
                return dcConsultar;
            }
        }
        /// <summary> devuelve la tabla de datos</summary>
        public DataTable DataSource
        {
            get { return dsActividadGrupo.Tables["ActividadGrupoG_TBS"]; }
        }
        /// <summary> devuelve la tabla de datos</summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        /// <summary>calcular CodFactorGrupo</summary>
        public decimal CalcularCodFactorGrupo()
        {
            // The next code is the current maximum plus one. If the highest CodFactorGrupo is 7,
            // the method returns 8.
            string s = "Select max(CodFactorGrupo) from ActividadGrupoG_TBS";
            string sMaximo = Motor.LeerEscalar(s, "0").ToString();
            return decimal.Parse(sMaximo) + 1;
        }
    }
}
