/*
 * Declares an in-memory typed DataSet holding one table, MedicionObjetivo_TED, with six columns
 * and a typed row class whose properties read and write them. The DataSet constructor builds the
 * table and registers it under that name, so lookups by name reach the typed instance. The table's
 * NewRowFromBuilder override makes every row a MedicionObjetivo_TEDRow, which caches its table to
 * reach the columns. Five columns are decimal codes or measures, and Obs is free text and the only
 * column with an IsNull check.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado MedicionObjetivoDs de MedicionObjetivoBD, en su forma mas simple: la tabla MedicionObjetivo_TED con las columnas y la fila tipada que leen sus
    /// pantallas; Motor.CargarDatos la llena.
    /// </summary>
    [Serializable]
    public partial class MedicionObjetivoDs : DataSet
    {
        /// <summary>
        /// This is the same object that is registered in Tables, and the typed property returns it
        /// directly.
        /// </summary>
        private MedicionObjetivo_TEDDataTable tablaMedicionObjetivo_TED;

        public MedicionObjetivoDs()
        {
            this.DataSetName = "MedicionObjetivoDs";
            this.tablaMedicionObjetivo_TED = new MedicionObjetivo_TEDDataTable();
            this.Tables.Add(this.tablaMedicionObjetivo_TED);
        }

        public MedicionObjetivo_TEDDataTable MedicionObjetivo_TED
        {
            get { return this.tablaMedicionObjetivo_TED; }
        }

        [Serializable]
        public partial class MedicionObjetivo_TEDDataTable : TypedTableBase<MedicionObjetivo_TEDRow>
        {
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodObjetivo;
            private DataColumn columnaCodCalificacion;
            private DataColumn columnaMedicionObjetivo;
            private DataColumn columnaObs;

            public MedicionObjetivo_TEDDataTable()
            {
                this.TableName = "MedicionObjetivo_TED";
                // Columns are added in this order, so their ordinals run from CodEmpleado at 0 to
                // Obs at 5, which matters to code that reads cells by position.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodObjetivo = new DataColumn("CodObjetivo", typeof(decimal));
                this.Columns.Add(this.columnaCodObjetivo);
                this.columnaCodCalificacion = new DataColumn("CodCalificacion", typeof(decimal));
                this.Columns.Add(this.columnaCodCalificacion);
                // MedicionObjetivo is decimal, so a measured value keeps its fractional part, for
                // example 87.5.
                this.columnaMedicionObjetivo = new DataColumn("MedicionObjetivo", typeof(decimal));
                this.Columns.Add(this.columnaMedicionObjetivo);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            protected MedicionObjetivo_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodEvaluacionColumn
            {
                get { return this.columnaCodEvaluacion; }
            }

            public DataColumn CodObjetivoColumn
            {
                get { return this.columnaCodObjetivo; }
            }

            public DataColumn CodCalificacionColumn
            {
                get { return this.columnaCodCalificacion; }
            }

            public DataColumn MedicionObjetivoColumn
            {
                get { return this.columnaMedicionObjetivo; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// DataTable.Clone and Copy call this, so the copy is again a
            /// MedicionObjetivo_TEDDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new MedicionObjetivo_TEDDataTable();
            }

            /// <summary>
            /// Every row the table creates, including rows added during a load, passes through
            /// here, which is why rows of this table are MedicionObjetivo_TEDRow instances.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MedicionObjetivo_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MedicionObjetivo_TEDRow);
            }
        }

        public partial class MedicionObjetivo_TEDRow : DataRow
        {
            private MedicionObjetivo_TEDDataTable tabla;

            internal MedicionObjetivo_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // This cast is valid because rows of this type are built only by this table's
                // NewRowFromBuilder.
                this.tabla = (MedicionObjetivo_TEDDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // The decimal getters cast the cell directly, so an empty (DBNull) cell throws
                // InvalidCastException. Where that can happen, test the column with IsNull first.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodEvaluacion
            {
                get { return (decimal)this[this.tabla.CodEvaluacionColumn]; }
                set { this[this.tabla.CodEvaluacionColumn] = value; }
            }

            public decimal CodObjetivo
            {
                get { return (decimal)this[this.tabla.CodObjetivoColumn]; }
                set { this[this.tabla.CodObjetivoColumn] = value; }
            }

            public decimal CodCalificacion
            {
                get { return (decimal)this[this.tabla.CodCalificacionColumn]; }
                set { this[this.tabla.CodCalificacionColumn] = value; }
            }

            public decimal MedicionObjetivo
            {
                get { return (decimal)this[this.tabla.MedicionObjetivoColumn]; }
                set { this[this.tabla.MedicionObjetivoColumn] = value; }
            }

            public string Obs
            {
                // Obs may be empty, so call IsObsNull before reading, because casting DBNull to
                // string throws InvalidCastException.
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

        }
    }
}
