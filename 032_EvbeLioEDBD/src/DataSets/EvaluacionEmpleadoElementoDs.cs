/*
 * Keeps graded elements of one employee evaluation in a single typed table of eight columns held
 * by a DataSet. The DataSet constructor builds the table. The table's own constructor creates and
 * registers every column and keeps a field for each, and the typed rows read and write through
 * those column objects instead of by name. A row from NewEvaluacionEmpleadoElemento_TEDRow starts
 * detached and becomes part of the table only after AddEvaluacionEmpleadoElemento_TEDRow.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoElementoDs de EvaluacionEmpleadoElementoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoElementoDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and added to Tables, so the typed property and a lookup
        /// in Tables by name return the same object.
        /// </summary>
        private EvaluacionEmpleadoElemento_TEDDataTable tablaEvaluacionEmpleadoElemento_TED;

        public EvaluacionEmpleadoElementoDs()
        {
            this.DataSetName = "EvaluacionEmpleadoElementoDs";
            this.tablaEvaluacionEmpleadoElemento_TED = new EvaluacionEmpleadoElemento_TEDDataTable();
            // Registering the table here lets it be found as
            // Tables["EvaluacionEmpleadoElemento_TED"] and filled or serialized with the set.
            this.Tables.Add(this.tablaEvaluacionEmpleadoElemento_TED);
        }

        public EvaluacionEmpleadoElemento_TEDDataTable EvaluacionEmpleadoElemento_TED
        {
            get { return this.tablaEvaluacionEmpleadoElemento_TED; }
        }

        [Serializable]
        public partial class EvaluacionEmpleadoElemento_TEDDataTable : TypedTableBase<EvaluacionEmpleadoElemento_TEDRow>
        {
            /// <summary>
            /// These fields are kept so the ...Column accessors and the row properties reuse these
            /// exact DataColumn objects.
            /// </summary>
            private DataColumn columnaCalificacion;
            private DataColumn columnaCodElemento;
            private DataColumn columnaCriterios;
            private DataColumn columnaElemento;
            private DataColumn columnaEvidencias;
            private DataColumn columnaFechaLimite;
            private DataColumn columnaObservaciones;
            private DataColumn columnaPuntaje;

            public EvaluacionEmpleadoElemento_TEDDataTable()
            {
                this.TableName = "EvaluacionEmpleadoElemento_TED";
                // Calificacion, CodElemento and Puntaje are decimal columns, so a value such as 4
                // set through the row by name is stored and read back as 4m.
                this.columnaCalificacion = new DataColumn("Calificacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacion);
                this.columnaCodElemento = new DataColumn("CodElemento", typeof(decimal));
                this.Columns.Add(this.columnaCodElemento);
                this.columnaCriterios = new DataColumn("Criterios", typeof(string));
                this.Columns.Add(this.columnaCriterios);
                this.columnaElemento = new DataColumn("Elemento", typeof(string));
                this.Columns.Add(this.columnaElemento);
                this.columnaEvidencias = new DataColumn("Evidencias", typeof(string));
                this.Columns.Add(this.columnaEvidencias);
                // No default value is given, so FechaLimite, like every column here, is DBNull on
                // a new row until it is set.
                this.columnaFechaLimite = new DataColumn("FechaLimite", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLimite);
                this.columnaObservaciones = new DataColumn("Observaciones", typeof(string));
                this.Columns.Add(this.columnaObservaciones);
                this.columnaPuntaje = new DataColumn("Puntaje", typeof(decimal));
                this.Columns.Add(this.columnaPuntaje);
            }

            /// <summary>
            /// Used when the table is deserialized: the DataTable base rebuilds its state from
            /// info, and nothing else runs here.
            /// </summary>
            protected EvaluacionEmpleadoElemento_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CalificacionColumn
            {
                get { return this.columnaCalificacion; }
            }

            public DataColumn CodElementoColumn
            {
                get { return this.columnaCodElemento; }
            }

            public DataColumn CriteriosColumn
            {
                get { return this.columnaCriterios; }
            }

            public DataColumn ElementoColumn
            {
                get { return this.columnaElemento; }
            }

            public DataColumn EvidenciasColumn
            {
                get { return this.columnaEvidencias; }
            }

            public DataColumn FechaLimiteColumn
            {
                get { return this.columnaFechaLimite; }
            }

            public DataColumn ObservacionesColumn
            {
                get { return this.columnaObservaciones; }
            }

            public DataColumn PuntajeColumn
            {
                get { return this.columnaPuntaje; }
            }

            /// <summary>
            /// Counts every entry of Rows, which still includes rows marked deleted until changes
            /// are accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position. An index outside 0 to Count - 1 throws
            /// IndexOutOfRangeException from Rows.
            /// </summary>
            public EvaluacionEmpleadoElemento_TEDRow this[int index]
            {
                get { return (EvaluacionEmpleadoElemento_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the cast holds. The row has this table's
            /// columns but stays detached.
            /// </summary>
            public EvaluacionEmpleadoElemento_TEDRow NewEvaluacionEmpleadoElemento_TEDRow()
            {
                return (EvaluacionEmpleadoElemento_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentException if the row already belongs to a table.
            /// </summary>
            public void AddEvaluacionEmpleadoElemento_TEDRow(EvaluacionEmpleadoElemento_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvaluacionEmpleadoElemento_TEDDataTable();
            }

            /// <summary>
            /// DataTable calls this for each row it creates, including rows loaded into it, so its
            /// rows are all of the typed row class.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionEmpleadoElemento_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvaluacionEmpleadoElemento_TEDRow);
            }
        }

        public partial class EvaluacionEmpleadoElemento_TEDRow : DataRow
        {
            private EvaluacionEmpleadoElemento_TEDDataTable tabla;

            internal EvaluacionEmpleadoElemento_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The DataRow base takes Table from the builder, so this cast holds for rows made
                // by this table's NewRowFromBuilder.
                this.tabla = (EvaluacionEmpleadoElemento_TEDDataTable)this.Table;
            }

            /// <summary>
            /// Each getter casts the stored value directly, so a DBNull field throws
            /// InvalidCastException. Check first with IsNull and the matching ...Column accessor,
            /// or with IsObservacionesNull for Observaciones.
            /// </summary>
            public decimal Calificacion
            {
                get { return (decimal)this[this.tabla.CalificacionColumn]; }
                set { this[this.tabla.CalificacionColumn] = value; }
            }

            public decimal CodElemento
            {
                get { return (decimal)this[this.tabla.CodElementoColumn]; }
                set { this[this.tabla.CodElementoColumn] = value; }
            }

            public string Criterios
            {
                get { return (string)this[this.tabla.CriteriosColumn]; }
                set { this[this.tabla.CriteriosColumn] = value; }
            }

            public string Elemento
            {
                get { return (string)this[this.tabla.ElementoColumn]; }
                set { this[this.tabla.ElementoColumn] = value; }
            }

            public string Evidencias
            {
                get { return (string)this[this.tabla.EvidenciasColumn]; }
                set { this[this.tabla.EvidenciasColumn] = value; }
            }

            public DateTime FechaLimite
            {
                get { return (DateTime)this[this.tabla.FechaLimiteColumn]; }
                set { this[this.tabla.FechaLimiteColumn] = value; }
            }

            public string Observaciones
            {
                get { return (string)this[this.tabla.ObservacionesColumn]; }
                set { this[this.tabla.ObservacionesColumn] = value; }
            }

            public decimal Puntaje
            {
                get { return (decimal)this[this.tabla.PuntajeColumn]; }
                set { this[this.tabla.PuntajeColumn] = value; }
            }

            /// <summary>
            /// True when Observaciones holds DBNull; the getter above would throw in that case.
            /// </summary>
            public bool IsObservacionesNull()
            {
                return this.IsNull(this.tabla.ObservacionesColumn);
            }

            /// <summary>
            /// After this, IsObservacionesNull returns true, and reading Observaciones throws until
            /// a new text is set.
            /// </summary>
            public void SetObservacionesNull()
            {
                this[this.tabla.ObservacionesColumn] = Convert.DBNull;
            }

        }
    }
}
