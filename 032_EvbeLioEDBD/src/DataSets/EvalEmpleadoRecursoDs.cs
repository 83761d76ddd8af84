/*
 * Defines one typed table, EvalEmpleadoRecurso_TED, with thirteen fixed columns: five decimal,
 * five DateTime and three string. The DataSet constructor creates the table and exposes that same
 * instance through its property. The table keeps each DataColumn in a field and returns it through
 * a property. Each row caches its typed table and reads and writes values by those objects. Six
 * columns have IsNull and SetNull helpers; the other seven can only be tested through the row's
 * own IsNull. The table's overrides make NewRow, Clone and Copy produce the typed row and table
 * types.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoRecursoDs de EvalEmpleadoRecursoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoRecursoDs : DataSet
    {
        private EvalEmpleadoRecurso_TEDDataTable tablaEvalEmpleadoRecurso_TED;

        public EvalEmpleadoRecursoDs()
        {
            this.DataSetName = "EvalEmpleadoRecursoDs";
            this.tablaEvalEmpleadoRecurso_TED = new EvalEmpleadoRecurso_TEDDataTable();
            this.Tables.Add(this.tablaEvalEmpleadoRecurso_TED);
        }

        public EvalEmpleadoRecurso_TEDDataTable EvalEmpleadoRecurso_TED
        {
            get { return this.tablaEvalEmpleadoRecurso_TED; }
        }

        [Serializable]
        public partial class EvalEmpleadoRecurso_TEDDataTable : TypedTableBase<EvalEmpleadoRecurso_TEDRow>
        {
            /// <summary>
            /// These thirteen DataColumn references are kept so every typed property on the row
            /// indexes by column object, not by name.
            /// </summary>
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaCodCiudadRadicacion;
            private DataColumn columnaCodCiudadResultado;
            private DataColumn columnaDecision;
            private DataColumn columnaFECHADECISION;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaRadicacion;
            private DataColumn columnaMOTIVACION;
            private DataColumn columnaNumeroActoAdministrativo;
            private DataColumn columnaNumeroRadicacion;
            private DataColumn columnaResultado;

            public EvalEmpleadoRecurso_TEDDataTable()
            {
                this.TableName = "EvalEmpleadoRecurso_TED";
                // Ordinals follow the order of the Columns.Add calls: CodActoAdministrativo is 0,
                // CodCiudadRadicacion 1, and so on up to Resultado at 12. No column sets
                // AllowDBNull to false, so every column accepts DBNull.
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaCodCiudadRadicacion = new DataColumn("CodCiudadRadicacion", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadRadicacion);
                this.columnaCodCiudadResultado = new DataColumn("CodCiudadResultado", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadResultado);
                // Decision is a string column that sits between the decimal codes and the dates.
                this.columnaDecision = new DataColumn("Decision", typeof(string));
                this.Columns.Add(this.columnaDecision);
                // FECHADECISION and the four date columns after it are all DateTime.
                this.columnaFECHADECISION = new DataColumn("FECHADECISION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHADECISION);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaRadicacion = new DataColumn("FechaRadicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRadicacion);
                this.columnaMOTIVACION = new DataColumn("MOTIVACION", typeof(string));
                this.Columns.Add(this.columnaMOTIVACION);
                // NumeroActoAdministrativo and NumeroRadicacion are decimal columns, like the
                // codes.
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
                this.columnaNumeroRadicacion = new DataColumn("NumeroRadicacion", typeof(decimal));
                this.Columns.Add(this.columnaNumeroRadicacion);
                this.columnaResultado = new DataColumn("Resultado", typeof(string));
                this.Columns.Add(this.columnaResultado);
            }

            /// <summary>
            /// This constructor runs when the table is rebuilt from serialized state. The base
            /// constructor restores the schema and rows, and this body assigns nothing further.
            /// </summary>
            protected EvalEmpleadoRecurso_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn CodCiudadRadicacionColumn
            {
                get { return this.columnaCodCiudadRadicacion; }
            }

            public DataColumn CodCiudadResultadoColumn
            {
                get { return this.columnaCodCiudadResultado; }
            }

            public DataColumn DecisionColumn
            {
                get { return this.columnaDecision; }
            }

            public DataColumn FECHADECISIONColumn
            {
                get { return this.columnaFECHADECISION; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaRadicacionColumn
            {
                get { return this.columnaFechaRadicacion; }
            }

            public DataColumn MOTIVACIONColumn
            {
                get { return this.columnaMOTIVACION; }
            }

            public DataColumn NumeroActoAdministrativoColumn
            {
                get { return this.columnaNumeroActoAdministrativo; }
            }

            public DataColumn NumeroRadicacionColumn
            {
                get { return this.columnaNumeroRadicacion; }
            }

            public DataColumn ResultadoColumn
            {
                get { return this.columnaResultado; }
            }

            /// <summary>
            /// This counts only added rows. For example, it stays at 0 after
            /// NewEvalEmpleadoRecurso_TEDRow and becomes 1 after AddEvalEmpleadoRecurso_TEDRow.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid indexes run from 0 to Count - 1. Any other index makes the underlying row
            /// collection throw.
            /// </summary>
            public EvalEmpleadoRecurso_TEDRow this[int index]
            {
                get { return (EvalEmpleadoRecurso_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row has all thirteen values set to DBNull and stays outside the table
            /// until it is added.
            /// </summary>
            public EvalEmpleadoRecurso_TEDRow NewEvalEmpleadoRecurso_TEDRow()
            {
                return (EvalEmpleadoRecurso_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentException when the row already belongs to this table or to
            /// another one.
            /// </summary>
            public void AddEvalEmpleadoRecurso_TEDRow(EvalEmpleadoRecurso_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this method, so the copies keep the typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvalEmpleadoRecurso_TEDDataTable();
            }

            /// <summary>
            /// This override is what makes NewRow produce EvalEmpleadoRecurso_TEDRow. The casts in
            /// the indexer and in NewEvalEmpleadoRecurso_TEDRow depend on it.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvalEmpleadoRecurso_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvalEmpleadoRecurso_TEDRow);
            }
        }

        public partial class EvalEmpleadoRecurso_TEDRow : DataRow
        {
            private EvalEmpleadoRecurso_TEDDataTable tabla;

            /// <summary>
            /// When this runs through this table's NewRowFromBuilder, the cast succeeds. The cached
            /// reference then serves every property below.
            /// </summary>
            internal EvalEmpleadoRecurso_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EvalEmpleadoRecurso_TEDDataTable)this.Table;
            }

            /// <summary>
            /// Every getter in this row unboxes the stored value directly, so reading a column
            /// still holding DBNull throws InvalidCastException. This includes every column on a
            /// freshly created row.
            /// </summary>
            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// CodCiudadRadicacion has no IsNull helper, unlike CodCiudadResultado. Use
            /// IsNull(CodCiudadRadicacionColumn) on the row before reading it.
            /// </summary>
            public decimal CodCiudadRadicacion
            {
                get { return (decimal)this[this.tabla.CodCiudadRadicacionColumn]; }
                set { this[this.tabla.CodCiudadRadicacionColumn] = value; }
            }

            public decimal CodCiudadResultado
            {
                get { return (decimal)this[this.tabla.CodCiudadResultadoColumn]; }
                set { this[this.tabla.CodCiudadResultadoColumn] = value; }
            }

            /// <summary>
            /// Decision has no null helper, and its getter throws on DBNull even though the column
            /// holds strings.
            /// </summary>
            public string Decision
            {
                get { return (string)this[this.tabla.DecisionColumn]; }
                set { this[this.tabla.DecisionColumn] = value; }
            }

            /// <summary>
            /// Check IsFECHADECISIONNull before reading this property, because the getter throws
            /// while the value is DBNull.
            /// </summary>
            public DateTime FECHADECISION
            {
                get { return (DateTime)this[this.tabla.FECHADECISIONColumn]; }
                set { this[this.tabla.FECHADECISIONColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// FechaFin, FechaIni and FechaRadicacion have no null helpers. Nothing in this row
            /// compares FechaIni with FechaFin, so they accept any pair of dates.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaRadicacion
            {
                get { return (DateTime)this[this.tabla.FechaRadicacionColumn]; }
                set { this[this.tabla.FechaRadicacionColumn] = value; }
            }

            public string MOTIVACION
            {
                get { return (string)this[this.tabla.MOTIVACIONColumn]; }
                set { this[this.tabla.MOTIVACIONColumn] = value; }
            }

            public decimal NumeroActoAdministrativo
            {
                get { return (decimal)this[this.tabla.NumeroActoAdministrativoColumn]; }
                set { this[this.tabla.NumeroActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// NumeroRadicacion has no null helper, while NumeroActoAdministrativo does.
            /// </summary>
            public decimal NumeroRadicacion
            {
                get { return (decimal)this[this.tabla.NumeroRadicacionColumn]; }
                set { this[this.tabla.NumeroRadicacionColumn] = value; }
            }

            /// <summary>
            /// Resultado has no null helper, so read it only after checking IsNull(ResultadoColumn)
            /// or after it has been assigned.
            /// </summary>
            public string Resultado
            {
                get { return (string)this[this.tabla.ResultadoColumn]; }
                set { this[this.tabla.ResultadoColumn] = value; }
            }

            /// <summary>
            /// This returns true on a new row until CodActoAdministrativo is set, and again after
            /// SetCodActoAdministrativoNull.
            /// </summary>
            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                // Convert.DBNull is DBNull.Value. After this runs, the CodActoAdministrativo
                // getter throws until a decimal is assigned again.
                this[this.tabla.CodActoAdministrativoColumn] = Convert.DBNull;
            }

            public bool IsCodCiudadResultadoNull()
            {
                return this.IsNull(this.tabla.CodCiudadResultadoColumn);
            }

            public void SetCodCiudadResultadoNull()
            {
                this[this.tabla.CodCiudadResultadoColumn] = Convert.DBNull;
            }

            /// <summary>
            /// This lets callers test the decision date first, because FECHADECISION throws on
            /// DBNull.
            /// </summary>
            public bool IsFECHADECISIONNull()
            {
                return this.IsNull(this.tabla.FECHADECISIONColumn);
            }

            public void SetFECHADECISIONNull()
            {
                this[this.tabla.FECHADECISIONColumn] = Convert.DBNull;
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public void SetFechaActoAdministrativoNull()
            {
                this[this.tabla.FechaActoAdministrativoColumn] = Convert.DBNull;
            }

            /// <summary>
            /// MOTIVACION is the only string column here with a null helper. Decision and Resultado
            /// have none.
            /// </summary>
            public bool IsMOTIVACIONNull()
            {
                return this.IsNull(this.tabla.MOTIVACIONColumn);
            }

            public void SetMOTIVACIONNull()
            {
                this[this.tabla.MOTIVACIONColumn] = Convert.DBNull;
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumeroActoAdministrativoColumn);
            }

            /// <summary>
            /// After this runs, IsNumeroActoAdministrativoNull returns true and the typed getter
            /// throws until a new value is set.
            /// </summary>
            public void SetNumeroActoAdministrativoNull()
            {
                this[this.tabla.NumeroActoAdministrativoColumn] = Convert.DBNull;
            }

        }
    }
}
