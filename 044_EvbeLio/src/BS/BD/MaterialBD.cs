/*
 * Reads and writes rows of the Material_TSO table through the shared Motor engine. The constructor
 * opens nothing. It prepares one connection and four parameterized commands (insert, update,
 * delete, and select by code and level). These are reused on every call, and only their parameter
 * values change. Each public operation first checks a permission through Motor.Seguridad and sets
 * parameters with Motor.ValorParam. It then runs the command or loads rows into the dataset's
 * "Material_TSO" table, and finally writes an audit entry through Motor.Auditoria. Callers read
 * loaded rows through DataSource, while CargarGrid hands back a filter command for the caller to
 * finish.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using System.Data.SqlTypes;
using System.Data.SqlClient;

namespace EvbeLio.BS.BD
{
    public class MaterialBD : BaseBD
    {
        /// <summary>
        /// Both selection methods load into the same "Material_TSO" table of this dataset, and
        /// DataSource exposes that table.
        /// </summary>
        private MaterialDs dsMaterial;
        private IDbCommand dcIns = null;
        private IDbCommand dcUpd = null;
        private IDbCommand dcDel = null;
        private IDbCommand dcSel = null;
        private IDbConnection cnBD = null;
        /// <summary>
        /// Wraps dcSel, so Seleccionar reuses this adapter with whatever parameter values were last
        /// set.
        /// </summary>
        private IDbDataAdapter daDatos = null;
        private IDbCommand dcSelFiltro = null;
        private IDbDataAdapter daFiltro = null;
        /// <summary>
        /// This class never assigns this set, so it must be set before DataSourceFiltro reads its
        /// "Filtro" table.
        /// </summary>
        public DataSet dsFiltro;

        public MaterialBD(Motor Motor) : base(Motor)
        {
            this.dsMaterial = new MaterialDs();
            // Every command built here shares this single connection.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Motor.CrearParam attaches a named parameter to the command and returns the
            // placeholder text spliced into the SQL, so names here must match the later ValorParam
            // calls.
            dcIns.CommandText = "Insert into Material_TSO(CodMaterial,Material, CostoUnidad, CodNivel) " +
                                "values(" + Motor.CrearParam(dcIns, "CodMaterial") + "," +
                                            Motor.CrearParam(dcIns, "Material") + "," +
                                            Motor.CrearParam(dcIns, "CostoUnidad") + "," +
                                            Motor.CrearParam(dcIns, "CodNivel") + ")";

            // The row is found by CodMaterial alone, and CodNivel is one of the values
            // overwritten.
            dcUpd.CommandText = "Update Material_TSO " +
                                "set Material=" + Motor.CrearParam(dcUpd, "Material") + ", " +
                                "CostoUnidad=" + Motor.CrearParam(dcUpd, "CostoUnidad") + ", " +
                                "CodNivel=" + Motor.CrearParam(dcUpd, "CodNivel") + " " +
                                "where CodMaterial=" + Motor.CrearParam(dcUpd, "CodMaterial");
            dcDel.CommandText = "Delete from Material_TSO " +
                                " where CodMaterial=" + Motor.CrearParam(dcDel, "CodMaterial");
            // This select requires both code and level to match, unlike the one built in
            // SeleccionarMaterial.
            dcSel.CommandText = "SELECT CodMaterial, Material, CostoUnidad, CodNivel "
                              + "FROM Material_TSO "
                              + "WHERE CodMaterial = " + Motor.CrearParam(dcSel, "CodMaterial")
                              + " AND CodNivel =" + Motor.CrearParam(dcSel, "CodNivel");
        }

        /// <summary>
        /// Owned objects are disposed only when disposing is true, but the fields are cleared in
        /// both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsMaterial.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsMaterial = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        //=======================================================================================
        // Permite Seleccionar de la Base de Datos
        //=======================================================================================
        public void SeleccionarMaterial(decimal CodMaterial)
        {
            // Key text for the audit entry; for example, CodMaterial 15 gives " CodMaterial=15".
            String strValorLlave = " CodMaterial=" + CodMaterial.ToString();
            this.Motor.Seguridad.Permiso("Material", "S");
            // Rows match on the code alone, through a command of their own.
            using (IDbCommand dcSelMaterial = Motor.CrearCommand(cnBD))
            {
                dcSelMaterial.CommandText = "SELECT CodMaterial, Material, CostoUnidad, CodNivel "
                                          + "FROM Material_TSO "
                                          + "WHERE CodMaterial = " + Motor.CrearParam(dcSelMaterial, "CodMaterial");
                // The value must be bound before CargarDatos runs the query.
                this.Motor.ValorParam(dcSelMaterial, "CodMaterial", CodMaterial);
                this.Motor.CargarDatos(dsMaterial, Motor.CrearDataAdapter(dcSelMaterial), "Material_TSO");
            }
            // The audit entry is written only once the permission check and the load have
            // returned.
            this.Motor.Auditoria.Pista("BS", "Material", "S", strValorLlave);
        }
        //=======================================================================================
        // Permite Seleccionar de la Base de Datos
        //=======================================================================================
        public void Seleccionar(decimal CodMaterial,decimal CodNivel)
        {
            String strValorLlave = " CodMaterial=" + CodMaterial.ToString();
            this.Motor.Seguridad.Permiso("Material", "S");
            // The shared dcSel keeps these values until the next call overwrites them.
            this.Motor.ValorParam(dcSel, "CodMaterial", CodMaterial);
            this.Motor.ValorParam(dcSel, "CodNivel", CodNivel);
            // daDatos runs dcSel, so these rows must match both code and level.
            this.Motor.CargarDatos(dsMaterial, daDatos, "Material_TSO");
            this.Motor.Auditoria.Pista("BS", "Material", "S", strValorLlave);
        }

        //=======================================================================================
        // Permite Acceder a los Datos
        //=======================================================================================
        public DataTable DataSource
        {
            // Returns the table by name from the dataset that both selection methods fill.
            get { return this.dsMaterial.Tables["Material_TSO"]; }
        }

        //=======================================================================================
        // Permite Insertar a la Base de Datos 
        //=======================================================================================
        public void Insertar(decimal CodMaterial, string Material, string CostoUnidad, decimal CodNivel)
        {
            // A null Material or CostoUnidad throws here, before the permission check or any
            // database work.
            String strValorLlave = " CodMaterial=" + CodMaterial.ToString() +
                                   " Material=" + Material.ToString() +
                                   " CostoUnidad=" + CostoUnidad.ToString() +
                                   " CodNivel=" + CodNivel.ToString();
            this.Motor.Seguridad.Permiso("Material_TSO", "I");

            this.Motor.ValorParam(dcIns, "CodMaterial", CodMaterial);
            this.Motor.ValorParam(dcIns, "Material", Material);
            // CostoUnidad is received as a string and bound as given.
            this.Motor.ValorParam(dcIns, "CostoUnidad", CostoUnidad);
            this.Motor.ValorParam(dcIns, "CodNivel", CodNivel);

            // The insert runs immediately through Motor, and auditing follows only after it
            // returns.
            this.Motor.EjecutarNoQuery(dcIns);
            this.Motor.Auditoria.Pista("BS", "Material_TSO", "I", strValorLlave);
        }

        //=======================================================================================
        // Permite Actualizar a la Base de Datos 
        //=======================================================================================
        public void Actualizar(decimal CodMaterial, string Material, string CostoUnidad, decimal CodNivel)
        {
            String strValorLlave = " CodMaterial=" + CodMaterial.ToString() +
                                   " Material=" + Material.ToString() +
                                   " CostoUnidad=" + CostoUnidad.ToString() +
                                   " CodNivel=" + CodNivel.ToString();
            // Permission is checked before any parameter on the shared update command is touched.
            this.Motor.Seguridad.Permiso("Material_TSO", "U");

            this.Motor.ValorParam(dcUpd, "CodMaterial", CodMaterial);
            this.Motor.ValorParam(dcUpd, "Material", Material);
            this.Motor.ValorParam(dcUpd, "CostoUnidad", CostoUnidad);
            this.Motor.ValorParam(dcUpd, "CodNivel", CodNivel);

            // Rows match on CodMaterial alone, so every row with that code gets the new values.
            this.Motor.EjecutarNoQuery(dcUpd);
            this.Motor.Auditoria.Pista("BS", "Material_TSO", "U", strValorLlave);
        }

        //=======================================================================================
        // Permite Borrar en la Base de Datos
        //=======================================================================================
        public void Borrar(decimal CodMaterial)
        {
            String strValorLlave = " CodMaterial=" + CodMaterial.ToString();
            this.Motor.Seguridad.Permiso("Material_TSO", "D");

            // Deletion matches on the code alone, so if rows (5, level 1) and (5, level 2) exist,
            // Borrar(5) removes both.
            this.Motor.ValorParam(dcDel, "CodMaterial", CodMaterial);

            this.Motor.EjecutarNoQuery(dcDel);
            this.Motor.Auditoria.Pista("BS", "Material_TSO", "D", strValorLlave);
        }

        /// <summary>
        /// Returns a new command that holds only filter conditions, each starting with " AND ". The
        /// caller owns it and must prepend a base query before running and disposing it. For
        /// example, "7" and level 2 give " AND CODMATERIAL = p AND CODNIVEL = q", where p and q are
        /// the placeholders.
        /// </summary>
        public IDbCommand CargarGrid(string CodMaterial, decimal CodNivel)
        {
            IDbCommand dcComando = Motor.CrearCommand(cnBD);
            {
                // A null, empty or blank code leaves out the material condition, while the level
                // condition is always added.
                if (!string.IsNullOrWhiteSpace(CodMaterial))
                    dcComando.CommandText += " AND CODMATERIAL = " + Motor.CrearParam(dcComando, "CODMATERIAL", Motor.Sql.Numero(CodMaterial.ToString()));
                dcComando.CommandText += " AND CODNIVEL = " + Motor.CrearParam(dcComando, "CODNIVEL", Motor.Sql.Numero(CodNivel.ToString()));
                return dcComando;
            }
        }

        //=======================================================================================
        // Permite Acceder a los Datos
        //=======================================================================================
        public DataTable DataSourceFiltro
        {
            // This throws if dsFiltro has not been assigned, and returns null if the set has no
            // "Filtro" table.
            get { return this.dsFiltro.Tables["Filtro"]; }
        }

    }
}
