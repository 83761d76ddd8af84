/*
 * Holds evaluation-per-attribute records in one typed table whose three decimal columns,
 * Calificacion, CodAtributoTipo and Puntaje, are defined when the table is built. The DataSet
 * constructor creates that table and exposes it through a read-only property. Through the
 * NewRowFromBuilder override the table makes every row it creates an
 * EvaluacionEmpleadoAtributo_TEDRow. Each row then reads and writes its cells through the column
 * objects of the table it caches. A row is made by the table, filled, and only then added to the
 * same table.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoAtributoDs de EvaluacionEmpleadoAtributoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoAtributoDs : DataSet
    {
        /// <summary>
        /// The only table of this DataSet; it is created and registered in Tables by the
        /// constructor, so the property below never returns null.
        /// </summary>
        private EvaluacionEmpleadoAtributo_TEDDataTable tablaEvaluacionEmpleadoAtributo_TED;

        public EvaluacionEmpleadoAtributoDs()
        {
            this.DataSetName = "EvaluacionEmpleadoAtributoDs";
            this.tablaEvaluacionEmpleadoAtributo_TED = new EvaluacionEmpleadoAtributo_TEDDataTable();
            this.Tables.Add(this.tablaEvaluacionEmpleadoAtributo_TED);
        }

        public EvaluacionEmpleadoAtributo_TEDDataTable EvaluacionEmpleadoAtributo_TED
        {
            get { return this.tablaEvaluacionEmpleadoAtributo_TED; }
        }

        [Serializable]
        public partial class EvaluacionEmpleadoAtributo_TEDDataTable : TypedTableBase<EvaluacionEmpleadoAtributo_TEDRow>
        {
            private DataColumn columnaCalificacion;
            private DataColumn columnaCodAtributoTipo;
            private DataColumn columnaPuntaje;

            public EvaluacionEmpleadoAtributo_TEDDataTable()
            {
                // All three columns are decimal and get no default value, so a fresh row holds
                // DBNull in each until it is assigned.
                this.TableName = "EvaluacionEmpleadoAtributo_TED";
                this.columnaCalificacion = new DataColumn("Calificacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacion);
                this.columnaCodAtributoTipo = new DataColumn("CodAtributoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodAtributoTipo);
                this.columnaPuntaje = new DataColumn("Puntaje", typeof(decimal));
                this.Columns.Add(this.columnaPuntaje);
            }

            protected EvaluacionEmpleadoAtributo_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CalificacionColumn
            {
                get { return this.columnaCalificacion; }
            }

            public DataColumn CodAtributoTipoColumn
            {
                get { return this.columnaCodAtributoTipo; }
            }

            public DataColumn PuntajeColumn
            {
                get { return this.columnaPuntaje; }
            }

            /// <summary>
            /// Same value as Rows.Count, so rows marked deleted still count until AcceptChanges
            /// removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EvaluacionEmpleadoAtributo_TEDRow this[int index]
            {
                get { return (EvaluacionEmpleadoAtributo_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so this cast always holds; the row stays
            /// detached until AddEvaluacionEmpleadoAtributo_TEDRow is called.
            /// </summary>
            public EvaluacionEmpleadoAtributo_TEDRow NewEvaluacionEmpleadoAtributo_TEDRow()
            {
                return (EvaluacionEmpleadoAtributo_TEDRow)this.NewRow();
            }

            public void AddEvaluacionEmpleadoAtributo_TEDRow(EvaluacionEmpleadoAtributo_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so their result is this typed table rather than a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvaluacionEmpleadoAtributo_TEDDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionEmpleadoAtributo_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvaluacionEmpleadoAtributo_TEDRow);
            }
        }

        public partial class EvaluacionEmpleadoAtributo_TEDRow : DataRow
        {
            private EvaluacionEmpleadoAtributo_TEDDataTable tabla;

            internal EvaluacionEmpleadoAtributo_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The owning table is cached here so each property reaches its column object
                // directly rather than looking it up by name.
                this.tabla = (EvaluacionEmpleadoAtributo_TEDDataTable)this.Table;
            }

            /// <summary>
            /// Unboxing a DBNull cell to decimal throws InvalidCastException, and this row class
            /// has no null check for any of its columns, so a value has to be stored before it is
            /// read.
            /// </summary>
            public decimal Calificacion
            {
                get { return (decimal)this[this.tabla.CalificacionColumn]; }
                set { this[this.tabla.CalificacionColumn] = value; }
            }

            public decimal CodAtributoTipo
            {
                get { return (decimal)this[this.tabla.CodAtributoTipoColumn]; }
                set { this[this.tabla.CodAtributoTipoColumn] = value; }
            }

            public decimal Puntaje
            {
                get { return (decimal)this[this.tabla.PuntajeColumn]; }
                set { this[this.tabla.PuntajeColumn] = value; }
            }

        }
    }
}
