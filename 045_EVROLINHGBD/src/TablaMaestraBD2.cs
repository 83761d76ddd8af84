/*
 * Reads and writes rows of catalogued tables by building SQL text, using TablaMaestra_TH for
 * column lists, loading results into public DataSets and writing audit entries through
 * Motor.Auditoria for deletes, inserts and updates. Inserts and updates are built across several
 * calls that share dcIns, dcUpd and sValores, so the Inicializar, Asignar and Ejecutar methods
 * must run in that order. When configuration TABMAEPER is "S", active rows in TablaMaestraRegla_MH
 * can block writes, add a condition to filter queries or require a validation query to return a
 * value. When asked, and when the configured user and key match, an executed insert or update is
 * replayed on each other entity connection, with one result line per entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Uses the Motor supplied to BaseBD for connections, commands, SQL literal helpers and
    /// auditing; its fields keep state between calls, so each method's result depends on what ran
    /// before it.
    /// </summary>
    public class TablaMaestraBD2 : BaseBD
    {
        /// <summary>
        /// Shared by every read in the class: each lookup overwrites its CommandText, so a query
        /// must be run before the next method assigns new text to it.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Holds UPDATE text built across InicializarUpdate, AsignarColumnasUpdate and
        /// EjecutarUpdate; Actualizar replaces the whole text.
        /// </summary>
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Holds INSERT text built across InicializarInsert, AsignarColumnasInsert and
        /// EjecutarInsert; Insertar replaces the whole text.
        /// </summary>
        private IDbCommand dcIns;

        /// <summary>
        /// Single connection shared by the four commands and by the validation query in
        /// ValidarReglaEntidad.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so Motor.CargarDatos on this adapter runs whatever text dcSel holds at that
        /// moment.
        /// </summary>
        private IDbDataAdapter daDatos;

        #region Filtro

        /// <summary>
        /// Recreated by each CargarFiltro variant and disposed at the end of that call;
        /// DataSourceFiltro reads the Filtro table from the last dataset assigned here.
        /// </summary>
        private IDbCommand dcSelFiltro;
        private DataSet dsFiltro = new DataSet();
        private IDbDataAdapter daFiltro;

        #endregion Filtro

        #region Propiedades

        /// <summary>
        /// Receives one table per loaded table name; Borrar, Actualizar and EjecutarUpdate read
        /// dsMaestra.Tables[Tabla] right after loading it to serialize the rows for auditing.
        /// </summary>
        public DataSet dsMaestra;
        /// <summary>
        /// Filled by CargarParam under the table name ParametroEntrada.
        /// </summary>
        public TablaMaestraDs dsParam;
        /// <summary>
        /// Holds a single "table" table with a Campo column listing key column names, rebuilt by
        /// CargarLlaves.
        /// </summary>
        public DataSet dsLlaves;
        /// <summary>
        /// Holds the Atributos table created by the first CargarAtributos call; its rows accumulate
        /// across calls.
        /// </summary>
        public DataSet dsAtributos;
        /// <summary>
        /// Last table or view name passed to a schema or filter load.
        /// </summary>
        public String sTabla;
        /// <summary>
        /// Column list read from TablaMaestra_TH by the schema loaders and reused in SELECT text by
        /// CargarDatos and the filter loads.
        /// </summary>
        public String sColumnas;
        /// <summary>
        /// Accumulates ",marker" for each AsignarValorColumnaInsert call; EjecutarInsert drops the
        /// leading comma and puts the rest inside VALUES.
        /// </summary>
        public String sValores;

        #endregion Propiedades

        #region Constructor

        /// <summary>
        /// Creates one connection and four commands bound to it, with the data adapter built over
        /// the select command so every adapter load follows dcSel's current text.
        /// </summary>
        public TablaMaestraBD2(Motor MotorBD)
            : base(MotorBD)
        {
            this.dsMaestra = new DataSet();
            this.dsAtributos = new DataSet();
            this.cnBD = this.Motor.CrearConnection();

            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcIns = this.Motor.CrearCommand(this.cnBD);

            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);

            this.dsParam = new TablaMaestraDs();
            this.dsLlaves = new DataSet("LlavesPrimarias");
        }

        #endregion Constructor

        /// <summary>
        /// Releases the datasets, commands and connection only when disposing is true, but clears
        /// the references on both paths before delegating to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // these should always be disposed 
                this.cnBD.Dispose();
                this.dsMaestra.Dispose();
                this.dsAtributos.Dispose();
                this.dsParam.Dispose();
                this.dsLlaves.Dispose();

                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcDel.Dispose();
                this.dcSel.Dispose();
            }

            // With these set to null, any later call on this instance throws
            // NullReferenceException.
            this.cnBD = null;
            this.dsMaestra = null;
            this.dsAtributos = null;
            this.dsParam = null;
            this.dsLlaves = null;

            this.dcIns = null;
            this.dcUpd = null;
            this.dcDel = null;
            this.dcSel = null;

            base.Dispose(disposing);
        }

        #region Metodos

        /// <summary>
        /// Deletes rows matching a raw SQL condition after loading them for the audit record;
        /// refuses with ApplicationException when an active DP rule covers the table.
        /// </summary>
        public void Borrar(String Tabla, String Condicion)
        {
            // The name is upper-cased before the rule lookup; for the rule table itself the lookup
            // instead runs the base permission check, which can throw.
            if (this.AplicaTablaMaestraRegla(Tabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.DP))
                throw new ApplicationException("No puede eliminar registros de esta tabla");

            // Audit description: the table name and the condition text separated by a space.
            String sPista = Tabla + " " + Condicion.ToString();
            String sRegistroDatos = "";

            dcDel.CommandText = "Delete from " + Tabla + " where " + Condicion;
            // Loads every column of the rows about to be deleted so their values can still be
            // serialized afterwards; this also rewrites dcSel and sColumnas through
            // CargarEsquemaTablaMaestra.
            CargarDatos(Tabla, Condicion, " * ");
            sRegistroDatos = Motor.Auditoria.SerializarJson(dsMaestra.Tables[Tabla]);

            // Looks only at the first loaded row: CODEMPLEADO is tried first, and its text must
            // parse as Decimal, for example "1234" gives 1234; a null, DBNull or non-numeric value
            // leaves existeCodEmpleado false.
            Decimal codEmpleado = default(Decimal);
            bool existeCodEmpleado = false;
            if (dsMaestra.Tables[Tabla].Columns.Contains("CODEMPLEADO"))
            {
                if (dsMaestra.Tables[Tabla].Rows.Count > 0)
                    if (dsMaestra.Tables[Tabla].Rows[0]["CODEMPLEADO"] != null && dsMaestra.Tables[Tabla].Rows[0]["CODEMPLEADO"] != System.DBNull.Value)
                        if (Decimal.TryParse(dsMaestra.Tables[Tabla].Rows[0]["CODEMPLEADO"].ToString(), out codEmpleado))
                            existeCodEmpleado = true;
            }

            // Falls back to NUMVINCULACION with the same first-row, non-null and numeric checks
            // when no usable CODEMPLEADO was found.
            if (existeCodEmpleado == false)
            {
                if (dsMaestra.Tables[Tabla].Columns.Contains("NUMVINCULACION"))
                {
                    if (dsMaestra.Tables[Tabla].Rows.Count > 0)
                        if (dsMaestra.Tables[Tabla].Rows[0]["NUMVINCULACION"] != null && dsMaestra.Tables[Tabla].Rows[0]["NUMVINCULACION"] != System.DBNull.Value)
                            if (Decimal.TryParse(dsMaestra.Tables[Tabla].Rows[0]["NUMVINCULACION"].ToString(), out codEmpleado))
                                existeCodEmpleado = true;
                }
            }

            // The audit entry carrying the employee code is written before the delete runs, while
            // the entry without a code is written only after EjecutarNoQuery returns, so a failing
            // delete leaves only the first kind recorded.
            if (existeCodEmpleado)
                Motor.Auditoria.Pista(codEmpleado, "AH", "TablaMaestra", "D", sPista, sRegistroDatos);

            Motor.EjecutarNoQuery(dcDel);

            if (existeCodEmpleado == false)
                Motor.Auditoria.Pista("AH", "TablaMaestra", "D", sPista, sRegistroDatos);
        }

        /// <summary>
        /// Sets sTabla, reads the table's column list from TablaMaestra_TH through
        /// Motor.LeerEscalar and loads the schema for those columns into dsMaestra.
        /// </summary>
        public void CargarEsquema(String Tabla)
        {
            this.sTabla = Tabla;

            this.sColumnas = (String)Motor.LeerEscalar("Columnas", "TablaMaestra_TH", "Tabla=" + Motor.Sql.Cadena(Tabla), "*");
            Motor.CargarEsquemaTabla(this.dsMaestra, Tabla, this.sColumnas);
        }

        /// <summary>
        /// Runs two lookups by CODTABLA on dcSel, first the table name and then its column list;
        /// each query runs before the next text is assigned, so the shared command is not
        /// overwritten too early.
        /// </summary>
        public void CargarEsquemaTablaMaestraPorCodigo(String sCodigo)
        {
            this.sTabla = NombreTablaPorCodigo(sCodigo);

            dcSel.CommandText = "SELECT Columnas FROM TABLAMAESTRA_TH WHERE CODTABLA = " + Motor.Sql.Cadena(sCodigo);
            this.sColumnas = (String)Motor.LeerEscalar(dcSel);
            Motor.CargarEsquemaTabla(dsMaestra, this.sTabla, this.sColumnas);
        }

        /// <summary>
        /// Matches the table name case-insensitively by upper-casing both the column and the quoted
        /// literal; unlike CargarEsquema it leaves sTabla unchanged.
        /// </summary>
        public void CargarEsquemaTablaMaestra(String sTabla)
        {
            dcSel.CommandText = "SELECT Columnas FROM TablaMaestra_TH WHERE UPPER(Tabla)=" + Motor.Sql.Cadena(sTabla).ToUpper();
            this.sColumnas = (String)Motor.LeerEscalar(dcSel);
            Motor.CargarEsquemaTabla(dsMaestra, sTabla, this.sColumnas);
        }

        /// <summary>
        /// Returns the table name registered for a catalog code, cast to String from the scalar
        /// result.
        /// </summary>
        public String NombreTablaPorCodigo(String sCodigo)
        {
            dcSel.CommandText = "SELECT Tabla FROM TablaMaestra_TH WHERE CODTABLA = " + Motor.Sql.Cadena(sCodigo);
            return (String)Motor.LeerEscalar(dcSel);
        }

        /// <summary>
        /// Returns the column list registered for a catalog code; the same query also runs inside
        /// CargarEsquemaTablaMaestraPorCodigo.
        /// </summary>
        public String ColumnasPorCodigo(String sCodigo)
        {
            dcSel.CommandText = "SELECT Columnas FROM TablaMaestra_TH WHERE CODTABLA = " + Motor.Sql.Cadena(sCodigo);
            return (String)Motor.LeerEscalar(dcSel);
        }

        /// <summary>
        /// Rebuilds dsLlaves with an empty "table" holding a Campo column, then adds one row for
        /// each column of the table's schema whose IsKey prints as "True".
        /// </summary>
        public void CargarLlaves(String Tabla)
        {
            DataTable Esquema = new DataTable("table");
            DataColumn clave = new DataColumn("Campo", typeof(System.String));
            Esquema.Columns.Add(clave);
            if (dsLlaves.Tables.Contains("table"))
                dsLlaves.Tables.Remove("table");
            dsLlaves.Tables.Add(Esquema);

            // From here Esquema refers to the schema table returned by Motor, while the empty
            // table created above stays inside dsLlaves and receives the key rows.
            Esquema = Motor.CargarEsquemaTabla(Tabla);
            if (Esquema.Columns.Count >= 1)
            {
                foreach (DataRow fila in Esquema.Rows)
                {
                    // Comparing the text form keeps only boolean true; false or DBNull print as
                    // "False" or "" and are skipped.
                    if (fila["IsKey"].ToString() == "True")
                    {
                        DataRow lleva;
                        lleva = dsLlaves.Tables["table"].NewRow();
                        lleva["Campo"] = fila["ColumnName"].ToString();
                        dsLlaves.Tables["table"].Rows.Add(lleva);
                    }
                }
            }
        }

        /// <summary>
        /// Nos dice si la Tabla Maestra existe
        /// </summary>
        /// <param name="Tabla">Tabla Mestra</param>
        /// <returns>true existe else  false</returns>
        public Boolean ExisteTabla(String Tabla)
        {
            // A table counts as existing when its schema read returns at least one column.
            return Motor.CargarEsquemaTabla(Tabla).Columns.Count >= 1;
        }

        /// <summary>
        /// Joins TablaMaestra_TH, TablaColumna_TDC and ParametroTipo_TH, matching table and column
        /// names case-insensitively, to load one column's default value, data type, visual control
        /// and lookup settings into dsParam.ParametroEntrada.
        /// </summary>
        public void CargarParam(String Tabla, String Columna)
        {
            this.sTabla = Tabla;
            dcSel.CommandText = "select TC.Columna,TC.ValorXDefecto,PT.TipoDato,PT.ControlVisual,PT.Tabla,"
               + "PT.CodigoCampo,PT.DescripcionCampo,PT.Condicion "
               + "from TablaMaestra_TH TM, TablaColumna_TDC TC, ParametroTipo_TH PT "
               + "where upper(TM.Tabla)=upper(TC.Tabla) and TC.CodParametroTipo=PT.CodParametroTipo "
               + "and upper(TM.Tabla)=upper(" + Motor.Sql.Cadena(Tabla) + ") and upper(TC.Columna)=upper(" + Motor.Sql.Cadena(Columna) + ")";
            Motor.CargarDatos(this.dsParam, this.daDatos, "ParametroEntrada", false);
        }

        /// <summary>
        /// Loads rows using the catalog column list; Condicion is raw SQL placed after " where ",
        /// and an empty string loads every row. The table inside dsMaestra is named with Tabla as
        /// given, while the SQL uses the upper-cased name.
        /// </summary>
        public void CargarDatos(String Tabla, String Condicion)
        {
            // Must run first: it overwrites dcSel and sets sColumnas, which the SELECT text below
            // depends on.
            CargarEsquemaTablaMaestra(Tabla);

            dcSel.CommandText = "SELECT " + this.sColumnas + " FROM " + Tabla.ToUpper();
            if (Condicion != "")
            {
                dcSel.CommandText += " where " + Condicion;
            }
            Motor.CargarDatos(dsMaestra, daDatos, Tabla, 30);
        }

        /// <summary>
        /// Same as the previous overload but selects the caller's column list; the catalog lookup
        /// still runs and still updates sColumnas and the schema in dsMaestra.
        /// </summary>
        public void CargarDatos(String Tabla, String Condicion, String sColumnasTM)
        {
            CargarEsquemaTablaMaestra(Tabla);

            dcSel.CommandText = "SELECT " + sColumnasTM + " FROM " + Tabla.ToUpper();
            if (Condicion != "")
            {
                dcSel.CommandText += " where " + Condicion;
            }
            Motor.CargarDatos(dsMaestra, daDatos, Tabla, 30);
        }

        /// <summary>
        /// Skips the catalog lookup and appends Condicion with no keyword, so the caller must
        /// include it, for example " where ID=5" gives "SELECT * FROM T where ID=5".
        /// </summary>
        public void CargarDatos2(String Tabla, String Condicion, String sColumnasTM)
        {
            dcSel.CommandText = "SELECT " + sColumnasTM + " FROM " + Tabla.ToUpper();
            if (Condicion != "")
                dcSel.CommandText += Condicion;
            Motor.CargarDatos(dsMaestra, daDatos, Tabla, 30);
        }

        /// <summary>
        /// Returns the AllowDBNull flag as text ("True" or "False") for a column name matched
        /// exactly and case-sensitively; returns "" when the column is absent or the schema has no
        /// columns.
        /// </summary>
        public String GetNullCampoColumnaTabla(String Tabla, String Columna)
        {
            String sRetorna = "";

            DataTable Esquema = Motor.CargarEsquemaTabla(Tabla);
            if (Esquema.Columns.Count >= 1)
            {
                foreach (DataRow fila in Esquema.Rows)
                {
                    if (fila["ColumnName"].ToString() == Columna)
                    {
                        sRetorna = fila["AllowDBNull"].ToString();
                    }
                }
            }
            return sRetorna;
        }

        /// <summary>
        /// Returns the column's .NET type name as text, for example "System.String", or "" when the
        /// name is not matched exactly.
        /// </summary>
        public String GetTipoDatoColumnaTabla(String Tabla, String Columna)
        {
            String sRetorna = "";

            DataTable Esquema = Motor.CargarEsquemaTabla(Tabla);
            if (Esquema.Columns.Count >= 1)
            {
                foreach (DataRow fila in Esquema.Rows)
                {
                    if (fila["ColumnName"].ToString() == Columna)
                    {
                        sRetorna = fila["DataType"].ToString();
                    }
                }
            }
            return sRetorna;
        }

        /// <summary>
        /// Builds a new command, adapter and dataset for each call, composes the SELECT from the
        /// catalog column list, lets a filter rule replace that text, loads the result into a table
        /// named Filtro and then disposes the command and the dataset.
        /// </summary>
        public void CargarFiltro(String Tabla, String Condicion)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new TablaMaestraDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            sTabla = Tabla;
            // Sets sColumnas, which the SELECT text on the next line needs, so this call must stay
            // before it.
            CargarEsquemaTablaMaestra(Tabla);

            dcSelFiltro.CommandText = "SELECT " + sColumnas.ToUpper() + " FROM " + sTabla.ToUpper();
            if (Condicion != "")
            {
                dcSelFiltro.CommandText += " WHERE " + Condicion;
            }

            // Aplica Filtro Personalizado (Tbl. 1)
            AplicaFiltroPersonalizado(Tabla, sColumnas, Condicion, dcSelFiltro);

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            // Disposal happens right after loading; callers then read the loaded rows through
            // DataSourceFiltro.
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Same as CargarFiltro but gets the schema by catalog code; sTabla is then overwritten
        /// with the catalog's table name, while the SELECT still uses sNombreTabla.
        /// </summary>
        public void CargarFiltroPorCodigo(String sCodigo, String sNombreTabla, String sCondicion)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new TablaMaestraDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            sTabla = sNombreTabla;
            CargarEsquemaTablaMaestraPorCodigo(sCodigo);

            dcSelFiltro.CommandText = "SELECT " + sColumnas.ToUpper() + " FROM " + sNombreTabla.ToUpper();
            if (sCondicion != "")
            {
                dcSelFiltro.CommandText += " WHERE " + sCondicion;
            }

            // Aplica Filtro Personalizado (Tbl. 1)
            AplicaFiltroPersonalizado(sNombreTabla, sColumnas, sCondicion, dcSelFiltro);

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Same sequence as CargarFiltro, applied to a view name registered in the catalog.
        /// </summary>
        public void CargarFiltroVistaTablaMaestra(String Vista, String Condicion)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new TablaMaestraDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            sTabla = Vista;
            CargarEsquemaTablaMaestra(Vista);

            dcSelFiltro.CommandText = "SELECT " + sColumnas.ToUpper() + " FROM " + Vista.ToUpper();
            if (Condicion != "")
            {
                dcSelFiltro.CommandText += " WHERE " + Condicion;
            }

            // Aplica Filtro Personalizado (Tbl. 1)
            AplicaFiltroPersonalizado(Vista, sColumnas, Condicion, dcSelFiltro);

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Adds the Atributos table to dsAtributos only when it holds no tables yet, then appends
        /// the schema attributes of each column whose name matches exactly; earlier rows are kept,
        /// so repeated calls accumulate.
        /// </summary>
        public void CargarAtributos(String Tabla, String Columna)
        {
            DataTable Esquema = new DataTable("Atributos");
            DataColumn Columnas = new DataColumn("ColumnName", typeof(System.String));
            DataColumn Tamano = new DataColumn("ColumnSize", typeof(System.Int32));
            DataColumn Tipo = new DataColumn("DataType", typeof(System.String));
            DataColumn Nulos = new DataColumn("AllowDBNull", typeof(System.String));
            DataColumn Clave = new DataColumn("IsKey", typeof(System.String));

            Esquema.Columns.Add(Columnas);
            Esquema.Columns.Add(Tamano);
            Esquema.Columns.Add(Tipo);
            Esquema.Columns.Add(Nulos);
            Esquema.Columns.Add(Clave);
            if (dsAtributos.Tables.Count == 0)
            {
                dsAtributos.Tables.Add(Esquema);
            }
            // Esquema is reassigned to the schema returned by Motor; the table built above is only
            // the one registered in dsAtributos.
            Esquema = Motor.CargarEsquemaTabla(Tabla);

            if (Esquema.Columns.Count >= 1)
            {
                foreach (DataRow columna in Esquema.Rows)
                {
                    if (columna["ColumnName"].ToString() == Columna)
                    {
                        DataRow Atributos;
                        Atributos = dsAtributos.Tables["Atributos"].NewRow();
                        Atributos["ColumnName"] = columna["ColumnName"].ToString();
                        Atributos["ColumnSize"] = columna["ColumnSize"].ToString();
                        Atributos["DataType"] = columna["DataType"].ToString();
                        Atributos["AllowDBNull"] = columna["AllowDBNull"].ToString();
                        Atributos["IsKey"] = columna["IsKey"];
                        dsAtributos.Tables["Atributos"].Rows.Add(Atributos);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a complete INSERT from raw column and value lists and audits it afterwards with the
        /// description "Tabla(values)".
        /// </summary>
        public void Insertar(String Tabla, String LasColumnas, String LosValores)
        {
            String sPista = Tabla + "(" + LosValores + ")";

            dcIns.CommandText = "Insert Into " + Tabla + "(" + LasColumnas + ") Values(" + LosValores + ")";
            Motor.EjecutarNoQuery(dcIns);
            this.Motor.Auditoria.Pista("AH", "TablaMaestra", "I", sPista);
        }

        /// <summary>
        /// Updates rows with raw SET and WHERE text, reading the matching rows before and after the
        /// change and auditing both JSON snapshots under the table name.
        /// </summary>
        public void Actualizar(String Tabla, String Valores, String Condicion)
        {
            String sPista;
            String sRegistroDatos = "";

            // The CargarDatos calls below use dcSel, so this UPDATE text in dcUpd stays intact
            // until it is executed.
            dcUpd.CommandText = "Update " + Tabla + " Set " + Valores;
            if (Condicion != "") { dcUpd.CommandText += " where " + Condicion; }

            CargarDatos(Tabla, Condicion);  // Lee Antes
            sRegistroDatos = Motor.Auditoria.SerializarJson(dsMaestra.Tables[Tabla]);

            Motor.EjecutarNoQuery(dcUpd);

            // Reads again with the same condition; if the update changed a column used in the
            // condition, the matching rows are no longer found.
            CargarDatos(Tabla, Condicion);  // Lee Despues
            sPista = Motor.Auditoria.SerializarJson(dsMaestra.Tables[Tabla]);

            Motor.Auditoria.Pista("AH", Tabla, "U", sPista, sRegistroDatos);
        }

        /// <summary>
        /// Starts the parameterized UPDATE text that AsignarColumnasUpdate extends and
        /// EjecutarUpdate completes.
        /// </summary>
        public void InicializarUpdate(String Tabla)
        {
            dcUpd.CommandText = "";
            dcUpd.CommandText = "UPDATE " + Tabla + " Set ";
        }

        /// <summary>
        /// Appends "Columna = marker" and sets the parameter value; the caller passes a leading
        /// comma on every column after the first, for example "NOMBRE" then ",ETIQUETA", and the
        /// comma is stripped from the parameter name.
        /// </summary>
        public void AsignarColumnasUpdate(String Columna, Object Valor)
        {
            // Only ",ETIQUETA" with its comma, in any case, takes this branch; the listed style
            // and attribute fragments are removed from its HTML text and the MsoNormal class
            // attribute is replaced by a space.
            if (String.Compare(Columna, ",ETIQUETA", true) == 0)
            {
                if (Valor != null && !string.IsNullOrWhiteSpace(Valor.ToString()))
                {
                    Valor = Valor.ToString().Replace("mso-margin-top-alt: auto;", string.Empty);
                    Valor = Valor.ToString().Replace("margin-bottom: .0001pt;", string.Empty);
                    Valor = Valor.ToString().Replace("line-height: normal;", string.Empty);
                    Valor = Valor.ToString().Replace("lang=\"ES-VE\"", string.Empty);
                    Valor = Valor.ToString().Replace("mso-fareast-font-family: 'Times New Roman';", string.Empty);
                    Valor = Valor.ToString().Replace("mso-bidi-font-family: 'Times New Roman';", string.Empty);
                    Valor = Valor.ToString().Replace("mso-ansi-language: ES-VE;", string.Empty);
                    Valor = Valor.ToString().Replace("mso-fareast-language: ES-MX;", string.Empty);
                    Valor = Valor.ToString().Replace("class=\"MsoNormal\"", " ");
                }
            }
            dcUpd.CommandText += Columna + " = " + Motor.CrearParam(dcUpd, Columna.Replace(",", ""));
            Motor.ValorParam(dcUpd, Columna.Replace(",", ""), Valor);
        }

        /// <summary>
        /// Linear exact-match search that returns the first index or -1 when the value is absent.
        /// </summary>
        private Int32 BuscarPos(String[] Arreglo, String Valor)
        {
            for (Int32 i = 0; i < Arreglo.Length; i++)
            {
                if (Arreglo[i] == Valor) return i;
            }

            return -1;
        }

        /// <summary>
        /// Rebuilds a WHERE clause with the new values so the rows just updated can be read again.
        /// Condicion must contain " where " followed by "col=value" parts joined with " and ";
        /// Columnas and Valores are parallel '¬'-separated lists. Example: Columnas
        /// "CODIGO¬NOMBRE", Valores "B2¬Ana" and Condicion " where CODIGO='A1'" give "  where
        /// CODIGO='B2'". Each condition column must appear in Columnas, or index -1 throws.
        /// </summary>
        private String ActualizarCondicion(String Condicion, String Columnas, String Valores)
        {
            String sCon = " ";
            Int32 Inicio = 0;
            Int32 Pos1 = 0;
            Int32 Pos2 = 0;
            Boolean Fin = false;
            String sLetrero = " where ";

            String[] Camp;
            String[] Colu;
            String[] Valo;

            String Condi;

            Colu = Columnas.Split('¬');
            Valo = Valores.Split('¬');
            // Parsing starts just after the first " where ", matched case-insensitively; when it
            // is missing, IndexOf returns -1 and parsing starts at index 6.
            Inicio = Condicion.IndexOf(sLetrero, StringComparison.OrdinalIgnoreCase) + sLetrero.Length;
            while (!Fin)
            {
                // With no further " and ", the part runs to the end of the text and the loop stops
                // after it.
                Pos1 = Condicion.IndexOf(" and ", Inicio, StringComparison.OrdinalIgnoreCase);

                if (Pos1 == -1)
                {
                    Pos1 = Condicion.Length;
                    Fin = true;
                }
                Condi = Condicion.Substring(Inicio, Pos1 - Inicio);
                Camp = Condi.Split('=');
                Pos2 = BuscarPos(Colu, Camp[0].Trim());
                // The kind of the old value picks the format of the new one: a leading quote gives
                // a quoted literal with quotes doubled, a leading "t" or "c" goes through
                // Motor.Sql.Fecha, and anything else is inserted as is.
                if (Camp[1].Trim().Substring(0, 1) == "'")
                    sCon = sCon + String.Format("{0}{1}='{2}'", sLetrero, Colu[Pos2], Valo[Pos2].Replace("'", "''"));
                else if (Camp[1].Trim().Substring(0, 1) == "t" || Camp[1].Trim().Substring(0, 1) == "c")
                    sCon = sCon + String.Format("{0}{1}={2}", sLetrero, Colu[Pos2], Motor.Sql.Fecha(Valo[Pos2]));
                else
                    sCon = sCon + String.Format("{0}{1}={2}", sLetrero, Colu[Pos2], Valo[Pos2]);

                // Later parts are joined with " and "; since that text is five characters long,
                // the next part starts just past the separator found at Pos1.
                sLetrero = " and ";
                Inicio = Pos1 + sLetrero.Length;
            }

            return sCon;
        }
        /// <summary>
        /// Finishes the UPDATE begun by InicializarUpdate by appending Condicion, which must
        /// already start with its " where " keyword. It reads the rows before and after the change,
        /// audits both snapshots and replays the update on other entities when asked. Returns null
        /// when not replaying, and otherwise the replay messages.
        /// </summary>
        public List<string> EjecutarUpdate(String Condicion, String Tabla, String Columnas, String Valores, bool ejecutarEnTodas, string clave)
        {
            if (this.AplicaTablaMaestraRegla(Tabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.DP))
                throw new ApplicationException("No puede editar registros de esta tabla");

            String sPista;
            String sPista2;
            String sRegistroDatos = "";
            // The original condition is kept for the replay, which reads each other database
            // before the change with it.
            String condicionAntes = Condicion;

            CargarDatos2(Tabla, Condicion, " * ");
            sRegistroDatos = Motor.Auditoria.SerializarJson(dsMaestra.Tables[Tabla]);

            dcUpd.CommandText += Condicion;
            Motor.EjecutarNoQuery(dcUpd);

            // The old condition may no longer match after key columns change, so it is rebuilt
            // with the new values before the second read.
            Condicion = ActualizarCondicion(Condicion, Columnas, Valores);
            string condicionDespues = Condicion;

            CargarDatos2(Tabla, Condicion, " * ");
            sPista2 = Tabla + Motor.Auditoria.SerializarJson(dsMaestra.Tables[Tabla]);


            // The employee code comes from the first row after the update, using the same
            // CODEMPLEADO then NUMVINCULACION order as Borrar.
            Decimal codEmpleado = default(Decimal);
            bool existeCodEmpleado = false;
            if (dsMaestra.Tables[Tabla].Columns.Contains("CODEMPLEADO"))
            {
                if (dsMaestra.Tables[Tabla].Rows.Count > 0)
                    if (dsMaestra.Tables[Tabla].Rows[0]["CODEMPLEADO"] != null && dsMaestra.Tables[Tabla].Rows[0]["CODEMPLEADO"] != System.DBNull.Value)
                        if (Decimal.TryParse(dsMaestra.Tables[Tabla].Rows[0]["CODEMPLEADO"].ToString(), out codEmpleado))
                            existeCodEmpleado = true;
            }

            if (existeCodEmpleado == false)
            {
                if (dsMaestra.Tables[Tabla].Columns.Contains("NUMVINCULACION"))
                {
                    if (dsMaestra.Tables[Tabla].Rows.Count > 0)
                        if (dsMaestra.Tables[Tabla].Rows[0]["NUMVINCULACION"] != null && dsMaestra.Tables[Tabla].Rows[0]["NUMVINCULACION"] != System.DBNull.Value)
                            if (Decimal.TryParse(dsMaestra.Tables[Tabla].Rows[0]["NUMVINCULACION"].ToString(), out codEmpleado))
                                existeCodEmpleado = true;
                }
            }

            sPista = sPista2;
            if (existeCodEmpleado)
                Motor.Auditoria.Pista(codEmpleado, "AH", Tabla, "U", sPista, sRegistroDatos);
            else if (existeCodEmpleado == false)
                Motor.Auditoria.Pista("AH", Tabla, "U", sPista, sRegistroDatos);

            // dcUpd is passed so its final text and parameters can be copied onto each other
            // database.
            if (ejecutarEnTodas)
                return EjecutarUpdate2(condicionAntes, condicionDespues, Tabla, Columnas, Valores, codEmpleado, existeCodEmpleado, dcUpd, clave);
            else
                return null;
        }

        /// <summary>
        /// Starts "Insert Into T "; AsignarColumnasInsert text is appended verbatim, so the caller
        /// supplies the opening parenthesis and commas, for example "(A" then ",B".
        /// </summary>
        public void InicializarInsert(String Tabla)
        {
            dcIns.CommandText = "";
            dcIns.CommandText = "Insert Into " + Tabla + " ";
        }

        public void AsignarColumnasInsert(String Columna)
        {
            dcIns.CommandText += Columna;
        }

        /// <summary>
        /// Adds ",marker" to sValores and sets the parameter's value; the DateTime overload is
        /// chosen at compile time for DateTime arguments.
        /// </summary>
        public void AsignarValorColumnaInsert(String Columna, Object Valor)
        {
            sValores += "," + Motor.CrearParam(dcIns, Columna);
            Motor.ValorParam(dcIns, Columna, Valor);
        }

        public void AsignarValorColumnaInsert(String Columna, System.DateTime Fecha)
        {
            sValores += "," + Motor.CrearParam(dcIns, Columna);
            Motor.ValorParam(dcIns, Columna, Fecha);
        }

        /// <summary>
        /// Closes the column list and appends VALUES from sValores without its first comma, for
        /// example ",p1,p2" becomes "p1,p2". At least one AsignarValorColumnaInsert call is
        /// required, since Substring throws on a null or empty sValores. Columnas and Valores are
        /// used only in audit text.
        /// </summary>
        public List<string> EjecutarInsert(String Columnas, String Valores, String Tabla, bool ejecutarEnTodas, string clave)
        {
            if (this.AplicaTablaMaestraRegla(Tabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.DP))
                throw new ApplicationException("No puede insertar registros de esta tabla");

            dcIns.CommandText += ") Values (" + sValores.Substring(1, sValores.Length - 1) + ")";
            Motor.EjecutarNoQuery(dcIns);

            // Audited only after the insert succeeds; the entry joins table, columns and values
            // with spaces.
            this.Motor.Auditoria.Pista("AH", "TablaMaestra", "I", Tabla + " " + Columnas + " " + Valores);

            if (ejecutarEnTodas)
                return EjecutarInsert2(Columnas, Valores, Tabla, dcIns, clave);
            else
                return null;
        }

        #endregion Metodos

        #region DataSource

        /// <summary>
        /// Each property returns null when the named table has not been loaded into its dataset.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return this.dsFiltro.Tables["Filtro"];
            }
        }

        public DataTable DataTableDatos
        {
            get
            {
                return this.dsMaestra.Tables["Datos"];
            }
        }

        public DataTable DataSourceParam
        {
            get
            {
                return this.dsParam.Tables["ParametroEntrada"];
            }
        }

        public DataTable DataTableAtributos
        {
            get
            {
                return this.dsAtributos.Tables["Atributos"];
            }
        }

        /// <summary>
        /// True only when TABMAEME_USU is configured, decrypts to the current certificate user, and
        /// the current entity's connection is marked active; any exception yields false.
        /// </summary>
        public bool PuedeEjecutarEnTodas()
        {
            try
            {
                String usu = Motor.LeerConfiguracion2EF("TABMAEME_USU", "");
                if (String.IsNullOrEmpty(usu))
                {
                    return false;
                }
                usu = SeguridadBD.Desencriptar(usu, "ENCRYPTION_KEY_PLACEHOLDER");
                if (Motor.Certificado.Usuario != usu)
                {
                    return false;
                }
                // Joins the entity whose CODCONEXION equals the certificate's Entidad to its
                // connection row and requires ACTIVA = "S".
                using (HGContexto contexto = new HGContexto(this.Motor))
                {
                    var q = from e in contexto.Entidad_MH
                            join c in contexto.Conexion_MH on e.CODCONEXION equals c.CODCONEXION
                            where e.CODCONEXION == Motor.Certificado.Entidad
                                 && c.ACTIVA == "S"
                            select c;

                    return q.FirstOrDefault() != null;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Adds a key check to the user check: the supplied clave must equal the decrypted
        /// TABMAEME_CLA exactly. resultadoValidacion stays null when the user check fails, holds a
        /// message when the key is missing or wrong, and holds the exception chain text when an
        /// error occurs.
        /// </summary>
        public bool PuedeEjecutarEnTodas(string clave, out List<string> resultadoValidacion)
        {
            try
            {
                resultadoValidacion = null;
                if (!PuedeEjecutarEnTodas())
                {
                    return false;
                }
                String cla = Motor.LeerConfiguracion2EF("TABMAEME_CLA", "");
                if (String.IsNullOrEmpty(cla))
                {
                    resultadoValidacion = new List<string> { "La clave no ha sido definida" };
                    return false;
                }
                cla = SeguridadBD.Desencriptar(cla, "ENCRYPTION_KEY_PLACEHOLDER");

                var resultado = clave == cla;
                if (!resultado)
                resultadoValidacion = new List<string> { "La clave no es válida" };

                return resultado;
            }
            catch (Exception ex)
            {
                string mensajeError = ObtenerCadenaMensajeException(ex);
                resultadoValidacion = new List<string> { mensajeError };
            }

            return false;
        }
        /// <summary>
        /// Replays an executed insert on every other entity not flagged IGNORARALCONSOLIDAR = "S".
        /// When validation fails it returns resultadoValidacion, which is null after a failed user
        /// check. Each entity gets "CODE: Ok. " or "CODE: Error - message. ", and a failure on one
        /// entity does not stop the loop.
        /// </summary>
        public List<String> EjecutarInsert2(string columnas, string valores, string tabla, IDbCommand commandRef, string clave)
        {
            List<string> resultadoValidacion;
            var resultadoPuedeEjecutar = PuedeEjecutarEnTodas(clave, out resultadoValidacion);
            if (!resultadoPuedeEjecutar)
            {
                return resultadoValidacion;
            }

            List<Entidad_MH> listaSubConexionEntidad;
            List<Conexion_MH> lconexionBase;
            // Both lists are materialized before the context is disposed, so the loop below works
            // on in-memory rows.
            using (HGContexto contextomain = new HGContexto(this.Motor))
            {
                listaSubConexionEntidad = (from e in contextomain.Entidad_MH
                                           where e.IGNORARALCONSOLIDAR != "S"
                                           select e).ToList();
                lconexionBase = (from e in contextomain.Conexion_MH
                                 select e).ToList();

            }
            var encriptKey = "ENCRYPTION_KEY_PLACEHOLDER";

            List<string> resultado = new List<string>();

            // The current entity is skipped because the insert has already run there.
            foreach (var subConexionEntidad in listaSubConexionEntidad.Where(x => x.CODCONEXION != Motor.Certificado.Entidad))
            {
                try
                {
                    Conexion_MH conexionSub = lconexionBase
                        .FirstOrDefault(x => x.CODCONEXION == subConexionEntidad.CODCONEXION && x.ACTIVA == "S");

                    // An entity without an active connection row is reported as an error line
                    // through the catch below.
                    if (conexionSub == null)
                        throw new ApplicationException("Conexión inexistente o inactiva");

                    var usr = conexionSub.USUARIOBD;
                    var pass = SeguridadBD.Desencriptar(conexionSub.CLAVEBD, encriptKey);
                    var conec = conexionSub.CADENACONEXION;
                    Int32 tpbd = Convert.ToInt32(conexionSub.TIPOBD);
                    Int32 pvdd = Convert.ToInt32(conexionSub.PROVEEDORBD);
                    // Builds a Motor for the target database from its stored user, decrypted
                    // password, connection string and numeric type and provider codes cast to
                    // their enums.
                    Certificado oCertificado = new Certificado(usr, pass, conec, (EnumProveedorBD)pvdd, (EnumTipoBD)tpbd, conexionSub.CODCONEXION, String.Empty, String.Empty, String.Empty, 1);
                    Motor oMotor = new Motor(oCertificado);
                    // Copying the user means audit entries on the other database record the
                    // current user.
                    oMotor.Certificado.Usuario = Motor.Certificado.Usuario;

                    using (var connection = oMotor.CrearConnection())
                    using (var comandEjecucion = oMotor.CrearCommand(connection))
                    {

                        comandEjecucion.CommandText = commandRef.CommandText;
                        // Parameters are rebuilt on the new command by SourceColumn name and
                        // value, because the command text already refers to them.
                        foreach (IDbDataParameter param in commandRef.Parameters)
                        {
                            oMotor.CrearParam(comandEjecucion, param.SourceColumn, param.Value);
                        }
                        oMotor.EjecutarNoQuery(comandEjecucion);

                        oMotor.Auditoria.Pista("AH", "TablaMaestra", "I", tabla + " " + columnas + " " + valores);

                        resultado.Add(subConexionEntidad.CODCONEXION + ": Ok. ");
                    }
                }
                catch (Exception ex)
                {
                    var mensajeError = ObtenerCadenaMensajeException(ex);
                    resultado.Add(subConexionEntidad.CODCONEXION + ": Error - " + mensajeError + ". ");
                }
            }

            return resultado;
        }

        /// <summary>
        /// Same replay loop as EjecutarInsert2 for an update, but each database is read before and
        /// after with the two conditions through CargarDatos3 and audited there. The employee code
        /// is the one found on the main database and is not read again per database.
        /// </summary>
        public List<String> EjecutarUpdate2(string condicionAntes, string condicionDespues, string tabla, String Columnas, String Valores, Decimal codEmpleado, bool existeCodEmpleado, System.Data.IDbCommand commandRef, string clave)
        {
            List<string> resultadoValidacion;
            var resultadoPuedeEjecutar = PuedeEjecutarEnTodas(clave, out resultadoValidacion);
            if (!resultadoPuedeEjecutar)
            {
                return resultadoValidacion;
            }

            List<Entidad_MH> listaSubConexionEntidad;
            List<Conexion_MH> lconexionBase;
            using (HGContexto contextomain = new HGContexto(this.Motor))
            {
                listaSubConexionEntidad = (from e in contextomain.Entidad_MH
                                           where e.IGNORARALCONSOLIDAR != "S"
                                           select e).ToList();
                lconexionBase = (from e in contextomain.Conexion_MH
                                 select e).ToList();

            }
            var encriptKey = "ENCRYPTION_KEY_PLACEHOLDER";

            List<string> resultado = new List<string>();

            foreach (var subConexionEntidad in listaSubConexionEntidad.Where(x => x.CODCONEXION != Motor.Certificado.Entidad))
            {
                try
                {
                    Conexion_MH conexionSub = lconexionBase
                        .FirstOrDefault(x => x.CODCONEXION == subConexionEntidad.CODCONEXION && x.ACTIVA == "S");

                    if (conexionSub == null)
                        throw new ApplicationException("Conexión inexistente o inactiva");

                    var usr = conexionSub.USUARIOBD;
                    var pass = SeguridadBD.Desencriptar(conexionSub.CLAVEBD, encriptKey);
                    var conec = conexionSub.CADENACONEXION;
                    Int32 tpbd = Convert.ToInt32(conexionSub.TIPOBD);
                    Int32 pvdd = Convert.ToInt32(conexionSub.PROVEEDORBD);
                    Certificado oCertificado = new Certificado(usr, pass, conec, (EnumProveedorBD)pvdd, (EnumTipoBD)tpbd, conexionSub.CODCONEXION, String.Empty, String.Empty, String.Empty, 1);
                    Motor oMotor = new Motor(oCertificado);
                    oMotor.Certificado.Usuario = Motor.Certificado.Usuario;

                    using (var connection = oMotor.CrearConnection())
                    using (var comandEjecucion = oMotor.CrearCommand(connection))
                    {

                        String sRegistroDatos = "";
                        String sPista="";
                        // condicionAntes still contains its " where " keyword, which CargarDatos3
                        // needs because it appends the condition as is.
                        var dataTable2 = CargarDatos3(tabla, condicionAntes, " * ", oMotor, connection);
                        sRegistroDatos = oMotor.Auditoria.SerializarJson(dataTable2); 

                        comandEjecucion.CommandText = commandRef.CommandText;

                        foreach (IDbDataParameter param in commandRef.Parameters)
                        {
                            oMotor.CrearParam(comandEjecucion, param.SourceColumn, param.Value);
                        }
                        oMotor.EjecutarNoQuery(comandEjecucion);

                        dataTable2 = CargarDatos3(tabla, condicionDespues, " * ", oMotor, connection);
                        sPista = tabla + oMotor.Auditoria.SerializarJson(dataTable2);
                        if (existeCodEmpleado)
                            oMotor.Auditoria.Pista(codEmpleado, "AH", tabla, "U", sPista, sRegistroDatos);
                        else if (existeCodEmpleado == false)
                            oMotor.Auditoria.Pista("AH", tabla, "U", sPista, sRegistroDatos);

                        resultado.Add(subConexionEntidad.CODCONEXION + ": Ok. ");
                    }
                }
                catch (Exception ex)
                {
                    var mensajeError = ObtenerCadenaMensajeException(ex);
                    resultado.Add(subConexionEntidad.CODCONEXION + ": Error - " + mensajeError + ". ");
                }
            }

            return resultado;
        }

        /// <summary>
        /// Reads into a new DataTable on the given Motor and connection instead of dsMaestra; like
        /// CargarDatos2, the condition is appended with no keyword, and the command is disposed
        /// after loading.
        /// </summary>
        public DataTable CargarDatos3(string tabla, String condicion, String columnasTM, Motor motor, IDbConnection connection)
        {
            DataTable dt = new DataTable();
            using (var cmd = motor.CrearCommand(connection))
            {
                cmd.CommandText = "SELECT " + columnasTM + " FROM " + tabla.ToUpper();
                if (condicion != "")
                    cmd.CommandText += condicion;
                motor.CargarDatos(dt, cmd, 30);
            }

            return dt;
        }

        /// <summary>
        /// Collects messages from the outermost exception inward by following InnerException until
        /// it is null.
        /// </summary>
        public static List<string> ObtenerListaMensajeException(Exception exception)
        {
            var lista = new List<string>();
            for (Exception exception_interna = exception; exception_interna != null; exception_interna = exception_interna.InnerException)
            {
                lista.Add(exception_interna.Message);
            }
            return lista;
        }

        /// <summary>
        /// Joins the chain with ". " after trimming trailing periods, for example "Fallo." with
        /// inner "Timeout." gives "Fallo. Timeout".
        /// </summary>
        public static string ObtenerCadenaMensajeException(Exception exception)
        {
            var lista = ObtenerListaMensajeException(exception);
            return string.Join(". ", lista.Select(x => x.TrimEnd('.')));
        }

        /// <summary>
        /// For the rule table itself, runs the base permission check, which throws when not
        /// allowed, and reports no rule. When TABMAEPER is not "S", no rule applies. Otherwise it
        /// returns the active rule matching the table name, which callers pass upper-cased, and the
        /// rule type code.
        /// </summary>
        public Boolean AplicaTablaMaestraRegla(string tabla
            , EnumTablaMaestraTipoRegla regla
            , out TablaMaestraRegla_MH tablaMaestraRegla)
        {
            tablaMaestraRegla = null;

            if (tabla.ToUpperInvariant() == "TABLAMAESTRAREGLA_TH")
            {
                AplicaTablaMaestraReglaBase();
                return false;
            }
            else if (Motor.LeerConfiguracion2EF("TABMAEPER", "N") != "S")
            {
                return false;
            }

            using (HGContexto contexto = new HGContexto(this.Motor))
            {
                tablaMaestraRegla = contexto.TablaMaestraRegla_MH.FirstOrDefault(
                x => x.TABLA == tabla && x.CODTABLAMAESTRATIPOREGLA == (decimal)regla && x.ACTIVA == "S"
                );

                return tablaMaestraRegla != null;
            }
        }

        /// <summary>
        /// Same decision as the overload above without returning the rule row.
        /// </summary>
        public Boolean AplicaTablaMaestraRegla(string tabla, EnumTablaMaestraTipoRegla regla)
        {
            if (tabla.ToUpperInvariant() == "TABLAMAESTRAREGLA_TH")
            {
                AplicaTablaMaestraReglaBase();
                return false;
            }
            else if (Motor.LeerConfiguracion2EF("TABMAEPER", "N") != "S")
            {
                return false;
            }

            using (HGContexto Contexto = new HGContexto(this.Motor))
            {
                TablaMaestraRegla_MH tablaMaestraRegla =
                Contexto.TablaMaestraRegla_MH.FirstOrDefault(x => x.TABLA == tabla && x.CODTABLAMAESTRATIPOREGLA == (decimal)regla && x.ACTIVA == "S");

                return tablaMaestraRegla != null;
            }
        }

        /// <summary>
        /// Allows edits to the rule table only when TABMAEPER is "S" and TABMAERE_USU decrypts to
        /// the current certificate user; otherwise it throws.
        /// </summary>
        private void AplicaTablaMaestraReglaBase()
        {
            if (Motor.LeerConfiguracion2EF("TABMAEPER", "N") != "S")
            {
                throw new ApplicationException("No puede editar esta tabla");
            }

            String usu = Motor.LeerConfiguracion2EF("TABMAERE_USU", "");
            if (String.IsNullOrEmpty(usu))
            {
                throw new ApplicationException("No puede editar esta tabla");
            }
            usu = SeguridadBD.Desencriptar(usu, "ENCRYPTION_KEY_PLACEHOLDER");
            if (Motor.Certificado.Usuario != usu)
            {
                throw new ApplicationException("No puede editar esta tabla");
            }
        }


        /// <summary>
        /// With an active FP rule, replaces the filter SELECT: the table gets alias A, the caller's
        /// condition and the rule condition are joined with AND, and any ORDER BY moves to the end.
        /// Example: condition "ESTADO='A' ORDER BY NOMBRE", rule "A.CODENTIDAD={CODENTIDADACTUAL}"
        /// and entity 7 give "SELECT COLS FROM T A WHERE ESTADO='A' AND A.CODENTIDAD=7 ORDER BY
        /// NOMBRE".
        /// </summary>
        private void AplicaFiltroPersonalizado(string tabla, string columnas, string condicion, IDbCommand dcSelFiltro)
        {
            TablaMaestraRegla_MH Tbl1TablaMaestraRegla;
            if (!AplicaTablaMaestraRegla(tabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.FP, out Tbl1TablaMaestraRegla))
            {
                return;
            }

            // A blank rule, or one containing any listed keyword as a substring in any case, such
            // as "CREATED", is rejected with the same error.
            if (String.IsNullOrWhiteSpace(Tbl1TablaMaestraRegla.REGLA))
                throw new ApplicationException("Error de sintaxis al ejecutar la consulta");

            //Cuidado si se utilizan ''
            if (Tbl1TablaMaestraRegla.REGLA.IndexOf("INSERT", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("UPDATE", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("DELETE", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("CREATE", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("ALTER", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("DROP", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                throw new ApplicationException("Error de sintaxis al ejecutar la consulta");
            }

            Decimal codEntidadActual;
            using (HGContexto Contexto = new HGContexto(this.Motor))
            {
                // Current entity code, or 0 when no entity row matches the certificate's
                // connection; "#0" below prints it without decimals.
                codEntidadActual = Contexto.Entidad_MH.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad)?.CODENTIDAD ?? decimal.Zero;
            }

            String sCondicion = Tbl1TablaMaestraRegla.REGLA.Replace("{CODENTIDADACTUAL}", codEntidadActual.ToString("#0"));

            // Aplica Filtro Personalizado (Tbl. 1)
            dcSelFiltro.CommandText = "SELECT " + columnas.ToUpper() + " FROM " + tabla.ToUpper() + " A";

            // Colocamos el clausula WHERE y evitamos que coloquen ORDER BY dentro de la condicion
            String sOrden = "";
            if (condicion != "")
            {
                String sCondicionN = condicion;
                int iPosOrderBy = condicion.IndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase);
                if (iPosOrderBy >= 0)
                {
                    sCondicionN = condicion.Substring(0, iPosOrderBy).TrimEnd();
                    sOrden = condicion.Substring(iPosOrderBy);
                }

                dcSelFiltro.CommandText += " WHERE " + sCondicionN;
            }
            else
                dcSelFiltro.CommandText += " WHERE 1 = 1";    // evita dar error al tratar de concatenar con AND posteriormente

            // TrimEnd removes the trailing space left when there is no ORDER BY part.
            dcSelFiltro.CommandText += " AND " + sCondicion + " " + sOrden;
            dcSelFiltro.CommandText = dcSelFiltro.CommandText.TrimEnd();
        }

        /// <summary>
        /// With an active VE rule, replaces each {COLUMN} placeholder in the rule with the matching
        /// value and runs the result as a scalar query; a null or DBNull result rejects the record.
        /// columnas, valores and tipos are parallel arrays read by the same index.
        /// </summary>
        public void ValidarReglaEntidad(string tabla, string[] columnas, string[] valores, string[] tipos)
        {
            if (Motor.LeerConfiguracion2EF("TABMAEPER", "N") != "S")
            {
                return;
            }

            TablaMaestraRegla_MH Tbl1TablaMaestraRegla;
            if (!AplicaTablaMaestraRegla(tabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.VE, out Tbl1TablaMaestraRegla))
            {
                return;
            }

            if (String.IsNullOrWhiteSpace(Tbl1TablaMaestraRegla.REGLA))
                throw new ApplicationException("Error de sintaxis al ejecutar la consulta");

            //Cuidado si se utilizan ''
            if (Tbl1TablaMaestraRegla.REGLA.IndexOf("INSERT", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("UPDATE", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("DELETE", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("CREATE", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("ALTER", StringComparison.OrdinalIgnoreCase) >= 0
                || Tbl1TablaMaestraRegla.REGLA.IndexOf("DROP", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                throw new ApplicationException("Error de sintaxis al ejecutar la consulta");
            }

            Decimal codEntidadActual;
            using (HGContexto Contexto = new HGContexto(this.Motor))
            {
                codEntidadActual = Contexto.Entidad_MH.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad)?.CODENTIDAD ?? decimal.Zero;
            }

            String cadenaEjec = Tbl1TablaMaestraRegla.REGLA.Replace("{CODENTIDADACTUAL}", codEntidadActual.ToString("#0"));

            // Index 0 is skipped, so the first column's placeholder is never replaced.
            for (int i = 1; i < columnas.Length; i++)
            {
                if (cadenaEjec.Contains("{" + columnas[i].ToUpperInvariant() + "}") == false)
                {
                    continue;
                }

                // A value spelled NULL in any case is rejected before formatting.
                if (valores[i].ToUpperInvariant() == "NULL")
                    throw new ApplicationException("Error en la condición. No se pueden utilizar valores nulos");

                String sValor;
                // "F" goes through Motor.Sql.Fecha, "N" is printed as a whole number (12.6 gives
                // "13"), and anything else becomes a quoted literal prefixed with "$" and with
                // quotes doubled, for example O'Neil gives '$O''Neil'.
                if (tipos[i].ToString() == "F")
                    sValor = Motor.Sql.Fecha(valores[i]);
                else if (tipos[i] == "N")
                    sValor = Convert.ToDecimal(valores[i]).ToString("#0");
                else
                    sValor = "'$" + valores[i].Replace("'", "''") + "'";

                cadenaEjec = cadenaEjec.Replace("{" + columnas[i].ToUpperInvariant() + "}", sValor);
            }

            // Runs on the shared connection with a separate command that is disposed after the
            // scalar read.
            using (var cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = cadenaEjec;
                var r = Motor.LeerEscalar(cmd);

                if (r == null || r == DBNull.Value)
                    throw new ApplicationException("No se puede modificar el registro. No cumple con la condición requerida");
            }
        }
        #endregion DataSource

    }
}
