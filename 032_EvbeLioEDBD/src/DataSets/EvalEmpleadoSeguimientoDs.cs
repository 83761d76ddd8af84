/*
 * Defines a DataSet that holds one typed table, EvalEmpleadoSeguimiento_TED, with three columns: a
 * date and two strings. The DataSet constructor builds the table, whose own constructor creates
 * the columns in a fixed order, and then adds it to Tables, so the property and a lookup by table
 * name return the same object. New rows come from NewEvalEmpleadoSeguimiento_TEDRow, which yields
 * the typed row because the table overrides NewRowFromBuilder. Each row then reads and writes its
 * cells through the DataColumn objects its table keeps.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoSeguimientoDs de EvalEmpleadoSeguimientoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoSeguimientoDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so it stays the instance held in
        /// Tables under the name "EvalEmpleadoSeguimiento_TED".
        /// </summary>
        private EvalEmpleadoSeguimiento_TEDDataTable tablaEvalEmpleadoSeguimiento_TED;

        public EvalEmpleadoSeguimientoDs()
        {
            this.DataSetName = "EvalEmpleadoSeguimientoDs";
            this.tablaEvalEmpleadoSeguimiento_TED = new EvalEmpleadoSeguimiento_TEDDataTable();
            // Adding the table is what attaches it to this DataSet; without this step a lookup
            // through Tables by this name would not find it.
            this.Tables.Add(this.tablaEvalEmpleadoSeguimiento_TED);
        }

        public EvalEmpleadoSeguimiento_TEDDataTable EvalEmpleadoSeguimiento_TED
        {
            get { return this.tablaEvalEmpleadoSeguimiento_TED; }
        }

        [Serializable]
        public partial class EvalEmpleadoSeguimiento_TEDDataTable : TypedTableBase<EvalEmpleadoSeguimiento_TEDRow>
        {
            private DataColumn columnaFecha;
            private DataColumn columnaObservaciones;
            private DataColumn columnaTipo;

            public EvalEmpleadoSeguimiento_TEDDataTable()
            {
                this.TableName = "EvalEmpleadoSeguimiento_TED";
                // Columns are added in this order, so their ordinals are Fecha 0, Observaciones 1
                // and Tipo 2. None is marked non-null and no key is set, so empty cells and
                // duplicate rows are both accepted.
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaObservaciones = new DataColumn("Observaciones", typeof(string));
                this.Columns.Add(this.columnaObservaciones);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
            }

            protected EvalEmpleadoSeguimiento_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn ObservacionesColumn
            {
                get { return this.columnaObservaciones; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EvalEmpleadoSeguimiento_TEDRow this[int index]
            {
                get { return (EvalEmpleadoSeguimiento_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached and every cell starts as DBNull. It joins the table only
            /// after AddEvalEmpleadoSeguimiento_TEDRow, and reading a typed property before setting
            /// it throws.
            /// </summary>
            public EvalEmpleadoSeguimiento_TEDRow NewEvalEmpleadoSeguimiento_TEDRow()
            {
                return (EvalEmpleadoSeguimiento_TEDRow)this.NewRow();
            }

            public void AddEvalEmpleadoSeguimiento_TEDRow(EvalEmpleadoSeguimiento_TEDRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new EvalEmpleadoSeguimiento_TEDDataTable();
            }

            /// <summary>
            /// The base NewRow goes through this override, which is why the casts in
            /// NewEvalEmpleadoSeguimiento_TEDRow and in the indexer succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvalEmpleadoSeguimiento_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvalEmpleadoSeguimiento_TEDRow);
            }
        }

        public partial class EvalEmpleadoSeguimiento_TEDRow : DataRow
        {
            private EvalEmpleadoSeguimiento_TEDDataTable tabla;

            internal EvalEmpleadoSeguimiento_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so that each property reaches its DataColumn object
                // directly instead of looking it up by name.
                this.tabla = (EvalEmpleadoSeguimiento_TEDDataTable)this.Table;
            }

            public DateTime Fecha
            {
                // Casting a DBNull cell to DateTime throws InvalidCastException. This table has no
                // IsFechaNull helper, so when the value can be empty, test
                // row.IsNull(table.FechaColumn) before reading it.
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string Observaciones
            {
                get { return (string)this[this.tabla.ObservacionesColumn]; }
                set { this[this.tabla.ObservacionesColumn] = value; }
            }

            public string Tipo
            {
                get { return (string)this[this.tabla.TipoColumn]; }
                set { this[this.tabla.TipoColumn] = value; }
            }

        }
    }
}
