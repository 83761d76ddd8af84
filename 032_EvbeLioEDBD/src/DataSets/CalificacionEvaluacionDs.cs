/*
 * Defines one typed table, CalificacionEvaluacion_TED, with seven fixed columns: five decimal, one
 * DateTime (Fecha) and one string (Obs). The DataSet constructor creates the table and exposes
 * that same instance through its property. The table keeps each DataColumn in a field, which its
 * column properties return. Each row caches its typed table and reads and writes values by those
 * DataColumn objects, not by name. The table's overrides make NewRow, Clone and Copy yield the
 * typed row and table types, and the casts in the helpers rely on that.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacionDs de CalificacionEvaluacionBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacionDs : DataSet
    {
        private CalificacionEvaluacion_TEDDataTable tablaCalificacionEvaluacion_TED;

        public CalificacionEvaluacionDs()
        {
            this.DataSetName = "CalificacionEvaluacionDs";
            this.tablaCalificacionEvaluacion_TED = new CalificacionEvaluacion_TEDDataTable();
            this.Tables.Add(this.tablaCalificacionEvaluacion_TED);
        }

        public CalificacionEvaluacion_TEDDataTable CalificacionEvaluacion_TED
        {
            get { return this.tablaCalificacionEvaluacion_TED; }
        }

        [Serializable]
        public partial class CalificacionEvaluacion_TEDDataTable : TypedTableBase<CalificacionEvaluacion_TEDRow>
        {
            /// <summary>
            /// These columns are kept as fields so the row accessors can index by DataColumn
            /// directly, with no name lookup on each read or write.
            /// </summary>
            private DataColumn columnaCalificacionIndicadores;
            private DataColumn columnaCalificacionObjetivos;
            private DataColumn columnaCodCalificacionEvalTipo;
            private DataColumn columnaCodEvaluador;
            private DataColumn columnaDiasCalificados;
            private DataColumn columnaFecha;
            private DataColumn columnaObs;

            public CalificacionEvaluacion_TEDDataTable()
            {
                this.TableName = "CalificacionEvaluacion_TED";
                // The columns get ordinals in the order they are added: CalificacionIndicadores is
                // 0, CalificacionObjetivos 1, and so on up to Obs at 6. A name lookup such as
                // row["Fecha"] finds the same object that FechaColumn returns.
                this.columnaCalificacionIndicadores = new DataColumn("CalificacionIndicadores", typeof(decimal));
                this.Columns.Add(this.columnaCalificacionIndicadores);
                this.columnaCalificacionObjetivos = new DataColumn("CalificacionObjetivos", typeof(decimal));
                this.Columns.Add(this.columnaCalificacionObjetivos);
                this.columnaCodCalificacionEvalTipo = new DataColumn("CodCalificacionEvalTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodCalificacionEvalTipo);
                this.columnaCodEvaluador = new DataColumn("CodEvaluador", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluador);
                this.columnaDiasCalificados = new DataColumn("DiasCalificados", typeof(decimal));
                this.Columns.Add(this.columnaDiasCalificados);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// This constructor runs when the table is rebuilt from serialized state. The base
            /// constructor restores the schema and rows, and this body sets nothing more.
            /// </summary>
            protected CalificacionEvaluacion_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CalificacionIndicadoresColumn
            {
                get { return this.columnaCalificacionIndicadores; }
            }

            public DataColumn CalificacionObjetivosColumn
            {
                get { return this.columnaCalificacionObjetivos; }
            }

            public DataColumn CodCalificacionEvalTipoColumn
            {
                get { return this.columnaCodCalificacionEvalTipo; }
            }

            public DataColumn CodEvaluadorColumn
            {
                get { return this.columnaCodEvaluador; }
            }

            public DataColumn DiasCalificadosColumn
            {
                get { return this.columnaDiasCalificados; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// This is the number of rows actually added. For example, after two
            /// AddCalificacionEvaluacion_TEDRow calls it returns 2, and rows created but not yet
            /// added are not counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid indexes run from 0 to Count - 1. With two rows, this[2] throws from the
            /// underlying DataRowCollection.
            /// </summary>
            public CalificacionEvaluacion_TEDRow this[int index]
            {
                get { return (CalificacionEvaluacion_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row starts with every column set to DBNull, and it stays outside the
            /// table until AddCalificacionEvaluacion_TEDRow is called.
            /// </summary>
            public CalificacionEvaluacion_TEDRow NewCalificacionEvaluacion_TEDRow()
            {
                return (CalificacionEvaluacion_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Adding the same row twice, or a row that belongs to another table, makes Rows.Add
            /// throw ArgumentException.
            /// </summary>
            public void AddCalificacionEvaluacion_TEDRow(CalificacionEvaluacion_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this method, so the copies keep the typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CalificacionEvaluacion_TEDDataTable();
            }

            /// <summary>
            /// This override makes NewRow return CalificacionEvaluacion_TEDRow, which the casts in
            /// the indexer and in NewCalificacionEvaluacion_TEDRow depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CalificacionEvaluacion_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CalificacionEvaluacion_TEDRow);
            }
        }

        public partial class CalificacionEvaluacion_TEDRow : DataRow
        {
            private CalificacionEvaluacion_TEDDataTable tabla;

            internal CalificacionEvaluacion_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CalificacionEvaluacion_TEDDataTable)this.Table;
            }

            /// <summary>
            /// The getter unboxes the stored value straight to decimal. On a fresh row that is
            /// still DBNull, so reading before setting throws InvalidCastException. This holds for
            /// every typed getter in this row.
            /// </summary>
            public decimal CalificacionIndicadores
            {
                get { return (decimal)this[this.tabla.CalificacionIndicadoresColumn]; }
                set { this[this.tabla.CalificacionIndicadoresColumn] = value; }
            }

            public decimal CalificacionObjetivos
            {
                get { return (decimal)this[this.tabla.CalificacionObjetivosColumn]; }
                set { this[this.tabla.CalificacionObjetivosColumn] = value; }
            }

            public decimal CodCalificacionEvalTipo
            {
                get { return (decimal)this[this.tabla.CodCalificacionEvalTipoColumn]; }
                set { this[this.tabla.CodCalificacionEvalTipoColumn] = value; }
            }

            public decimal CodEvaluador
            {
                get { return (decimal)this[this.tabla.CodEvaluadorColumn]; }
                set { this[this.tabla.CodEvaluadorColumn] = value; }
            }

            public decimal DiasCalificados
            {
                get { return (decimal)this[this.tabla.DiasCalificadosColumn]; }
                set { this[this.tabla.DiasCalificadosColumn] = value; }
            }

            /// <summary>
            /// Fecha is DateTime, and it has no IsNull helper. To test for a missing value, call
            /// IsNull(FechaColumn) on the row before reading it.
            /// </summary>
            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// This returns true on a freshly created row until Obs is assigned. Check it first,
            /// because the Obs getter throws on DBNull.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                // Convert.DBNull is the DBNull.Value singleton, which is how a database null is
                // stored in the row.
                this[this.tabla.ObsColumn] = Convert.DBNull;
            }

        }
    }
}
