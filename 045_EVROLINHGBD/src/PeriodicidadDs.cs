/*
 * Holds scheduling rows in memory as a typed DataSet with one table, Periodicidad_TH, whose rows
 * carry a string key, a decimal frequency, a string time unit and an execution date. The dataset
 * constructor builds the table and registers it, and the table constructor defines its four
 * columns. The row class reads and writes those columns through the column references cached on
 * its table. Rows are created with NewPeriodicidad_THRow, so the table's NewRowFromBuilder
 * override yields the typed row class, and are then attached with AddPeriodicidad_THRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado PeriodicidadDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PeriodicidadDs : DataSet
    {
        /// <summary>
        /// Assigned in the constructor; the Periodicidad_TH property returns this same instance
        /// that was added to Tables.
        /// </summary>
        private Periodicidad_THDataTable tablaPeriodicidad_TH;

        public PeriodicidadDs()
        {
            this.DataSetName = "PeriodicidadDs";
            this.tablaPeriodicidad_TH = new Periodicidad_THDataTable();
            this.Tables.Add(this.tablaPeriodicidad_TH);
        }

        public Periodicidad_THDataTable Periodicidad_TH
        {
            get { return this.tablaPeriodicidad_TH; }
        }

        [Serializable]
        public partial class Periodicidad_THDataTable : TypedTableBase<Periodicidad_THRow>
        {
            private DataColumn columnaLlave;
            private DataColumn columnaFrecuencia;
            private DataColumn columnaUnidadTiempo;
            private DataColumn columnaFechaEjecucion;

            /// <summary>
            /// Columns are added with default settings, so each accepts DBNull and no primary key
            /// is set; two rows with the same Llave are both accepted.
            /// </summary>
            public Periodicidad_THDataTable()
            {
                this.TableName = "Periodicidad_TH";
                this.columnaLlave = new DataColumn("Llave", typeof(string));
                this.Columns.Add(this.columnaLlave);
                this.columnaFrecuencia = new DataColumn("Frecuencia", typeof(decimal));
                this.Columns.Add(this.columnaFrecuencia);
                this.columnaUnidadTiempo = new DataColumn("UnidadTiempo", typeof(string));
                this.Columns.Add(this.columnaUnidadTiempo);
                this.columnaFechaEjecucion = new DataColumn("FechaEjecucion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEjecucion);
            }

            protected Periodicidad_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn LlaveColumn
            {
                get { return this.columnaLlave; }
            }

            public DataColumn FrecuenciaColumn
            {
                get { return this.columnaFrecuencia; }
            }

            public DataColumn UnidadTiempoColumn
            {
                get { return this.columnaUnidadTiempo; }
            }

            public DataColumn FechaEjecucionColumn
            {
                get { return this.columnaFechaEjecucion; }
            }

            /// <summary>
            /// Same as Rows.Count, so rows marked Deleted are still counted until AcceptChanges
            /// runs.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index outside 0..Count-1 throws from the row collection; the cast holds because
            /// NewRowFromBuilder builds every row of this table as a Periodicidad_THRow.
            /// </summary>
            public Periodicidad_THRow this[int index]
            {
                get { return (Periodicidad_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, which is why this cast succeeds; the row
            /// stays detached, with every column DBNull, until AddPeriodicidad_THRow is called.
            /// </summary>
            public Periodicidad_THRow NewPeriodicidad_THRow()
            {
                return (Periodicidad_THRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row is already in this table or was created by another table.
            /// </summary>
            public void AddPeriodicidad_THRow(Periodicidad_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce this typed table instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Periodicidad_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Periodicidad_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Periodicidad_THRow);
            }
        }

        public partial class Periodicidad_THRow : DataRow
        {
            private Periodicidad_THDataTable tabla;

            /// <summary>
            /// The builder has already linked the row to its table, so Table can be cast and cached
            /// while the row is still detached.
            /// </summary>
            internal Periodicidad_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Periodicidad_THDataTable)this.Table;
            }

            public string Llave
            {
                // Casting a DBNull cell fails, so reading Llave right after NewPeriodicidad_THRow,
                // before it is set, throws InvalidCastException; the other getters behave the same
                // way.
                get { return (string)this[this.tabla.LlaveColumn]; }
                set { this[this.tabla.LlaveColumn] = value; }
            }

            public decimal Frecuencia
            {
                get { return (decimal)this[this.tabla.FrecuenciaColumn]; }
                set { this[this.tabla.FrecuenciaColumn] = value; }
            }

            public string UnidadTiempo
            {
                get { return (string)this[this.tabla.UnidadTiempoColumn]; }
                set { this[this.tabla.UnidadTiempoColumn] = value; }
            }

            public DateTime FechaEjecucion
            {
                get { return (DateTime)this[this.tabla.FechaEjecucionColumn]; }
                set { this[this.tabla.FechaEjecucionColumn] = value; }
            }
        }
    }
}
