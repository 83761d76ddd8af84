/*
 * Holds an employee's evaluation record in one typed table with two decimal code columns and six
 * text columns: PuntosDebiles, PuntosFuertes, Recomendaciones, RecursoApelacion, RecursoReposicion
 * and ResultadoFinal. The DataSet constructor builds the table and exposes it read-only. The table
 * defines its columns and, through NewRowFromBuilder, makes every row an
 * EvaluacionEmpleado_TEDRow. Rows read and write cells through their cached table's column
 * objects, casting each value to the column type. For four of the text columns the row also offers
 * an Is…Null and Set…Null pair, the way to test or clear those cells without the cast throwing.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoDs de EvaluacionEmpleadoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and added to Tables there, so EvaluacionEmpleado_TED
        /// returns the same non-null table for the life of the DataSet.
        /// </summary>
        private EvaluacionEmpleado_TEDDataTable tablaEvaluacionEmpleado_TED;

        public EvaluacionEmpleadoDs()
        {
            this.DataSetName = "EvaluacionEmpleadoDs";
            this.tablaEvaluacionEmpleado_TED = new EvaluacionEmpleado_TEDDataTable();
            this.Tables.Add(this.tablaEvaluacionEmpleado_TED);
        }

        public EvaluacionEmpleado_TEDDataTable EvaluacionEmpleado_TED
        {
            get { return this.tablaEvaluacionEmpleado_TED; }
        }

        [Serializable]
        public partial class EvaluacionEmpleado_TEDDataTable : TypedTableBase<EvaluacionEmpleado_TEDRow>
        {
            private DataColumn columnaCodEvaluador;
            private DataColumn columnaCodIndicador;
            private DataColumn columnaPuntosDebiles;
            private DataColumn columnaPuntosFuertes;
            private DataColumn columnaRecomendaciones;
            private DataColumn columnaRecursoApelacion;
            private DataColumn columnaRecursoReposicion;
            private DataColumn columnaResultadoFinal;

            public EvaluacionEmpleado_TEDDataTable()
            {
                // No column gets an AllowDBNull or DefaultValue setting, so every cell of a new
                // row starts as DBNull, CodEvaluador and CodIndicador included.
                this.TableName = "EvaluacionEmpleado_TED";
                this.columnaCodEvaluador = new DataColumn("CodEvaluador", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluador);
                this.columnaCodIndicador = new DataColumn("CodIndicador", typeof(decimal));
                this.Columns.Add(this.columnaCodIndicador);
                this.columnaPuntosDebiles = new DataColumn("PuntosDebiles", typeof(string));
                this.Columns.Add(this.columnaPuntosDebiles);
                this.columnaPuntosFuertes = new DataColumn("PuntosFuertes", typeof(string));
                this.Columns.Add(this.columnaPuntosFuertes);
                this.columnaRecomendaciones = new DataColumn("Recomendaciones", typeof(string));
                this.Columns.Add(this.columnaRecomendaciones);
                this.columnaRecursoApelacion = new DataColumn("RecursoApelacion", typeof(string));
                this.Columns.Add(this.columnaRecursoApelacion);
                this.columnaRecursoReposicion = new DataColumn("RecursoReposicion", typeof(string));
                this.Columns.Add(this.columnaRecursoReposicion);
                this.columnaResultadoFinal = new DataColumn("ResultadoFinal", typeof(string));
                this.Columns.Add(this.columnaResultadoFinal);
            }

            /// <summary>
            /// Deserialization constructor; it only forwards to the base class.
            /// </summary>
            protected EvaluacionEmpleado_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEvaluadorColumn
            {
                get { return this.columnaCodEvaluador; }
            }

            public DataColumn CodIndicadorColumn
            {
                get { return this.columnaCodIndicador; }
            }

            public DataColumn PuntosDebilesColumn
            {
                get { return this.columnaPuntosDebiles; }
            }

            public DataColumn PuntosFuertesColumn
            {
                get { return this.columnaPuntosFuertes; }
            }

            public DataColumn RecomendacionesColumn
            {
                get { return this.columnaRecomendaciones; }
            }

            public DataColumn RecursoApelacionColumn
            {
                get { return this.columnaRecursoApelacion; }
            }

            public DataColumn RecursoReposicionColumn
            {
                get { return this.columnaRecursoReposicion; }
            }

            public DataColumn ResultadoFinalColumn
            {
                get { return this.columnaResultadoFinal; }
            }

            /// <summary>
            /// Same value as Rows.Count; rows marked deleted still count until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position in Rows; an index outside 0 to Count-1 throws from
            /// the underlying collection.
            /// </summary>
            public EvaluacionEmpleado_TEDRow this[int index]
            {
                get { return (EvaluacionEmpleado_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row starts detached with all cells DBNull and joins the table only through
            /// AddEvaluacionEmpleado_TEDRow.
            /// </summary>
            public EvaluacionEmpleado_TEDRow NewEvaluacionEmpleado_TEDRow()
            {
                return (EvaluacionEmpleado_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentException for a row that already belongs to a table, so each
            /// new row is added once.
            /// </summary>
            public void AddEvaluacionEmpleado_TEDRow(EvaluacionEmpleado_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so copies of the DataSet keep the typed table class and
            /// its typed accessors.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvaluacionEmpleado_TEDDataTable();
            }

            /// <summary>
            /// This override is what makes NewRow return an EvaluacionEmpleado_TEDRow; without it
            /// the casts in NewEvaluacionEmpleado_TEDRow and in the indexer would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionEmpleado_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvaluacionEmpleado_TEDRow);
            }
        }

        public partial class EvaluacionEmpleado_TEDRow : DataRow
        {
            private EvaluacionEmpleado_TEDDataTable tabla;

            internal EvaluacionEmpleado_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // Caching the table lets every property reach its DataColumn directly instead of
                // looking it up by name.
                this.tabla = (EvaluacionEmpleado_TEDDataTable)this.Table;
            }

            /// <summary>
            /// Neither decimal code has a null helper, and reading either while it holds DBNull
            /// throws InvalidCastException, so both are set before any read.
            /// </summary>
            public decimal CodEvaluador
            {
                get { return (decimal)this[this.tabla.CodEvaluadorColumn]; }
                set { this[this.tabla.CodEvaluadorColumn] = value; }
            }

            public decimal CodIndicador
            {
                get { return (decimal)this[this.tabla.CodIndicadorColumn]; }
                set { this[this.tabla.CodIndicadorColumn] = value; }
            }

            public string PuntosDebiles
            {
                get { return (string)this[this.tabla.PuntosDebilesColumn]; }
                set { this[this.tabla.PuntosDebilesColumn] = value; }
            }

            public string PuntosFuertes
            {
                get { return (string)this[this.tabla.PuntosFuertesColumn]; }
                set { this[this.tabla.PuntosFuertesColumn] = value; }
            }

            public string Recomendaciones
            {
                get { return (string)this[this.tabla.RecomendacionesColumn]; }
                set { this[this.tabla.RecomendacionesColumn] = value; }
            }

            /// <summary>
            /// RecursoApelacion and RecursoReposicion have no Is…Null helper either, so reading
            /// them on a row where they were never set throws; the base IsNull with
            /// RecursoApelacionColumn or RecursoReposicionColumn is the check for them.
            /// </summary>
            public string RecursoApelacion
            {
                get { return (string)this[this.tabla.RecursoApelacionColumn]; }
                set { this[this.tabla.RecursoApelacionColumn] = value; }
            }

            public string RecursoReposicion
            {
                get { return (string)this[this.tabla.RecursoReposicionColumn]; }
                set { this[this.tabla.RecursoReposicionColumn] = value; }
            }

            public string ResultadoFinal
            {
                get { return (string)this[this.tabla.ResultadoFinalColumn]; }
                set { this[this.tabla.ResultadoFinalColumn] = value; }
            }

            /// <summary>
            /// The PuntosDebiles getter throws InvalidCastException on a DBNull cell, so callers
            /// test this first. For example, on a row just made by NewEvaluacionEmpleado_TEDRow
            /// this returns true.
            /// </summary>
            public bool IsPuntosDebilesNull()
            {
                return this.IsNull(this.tabla.PuntosDebilesColumn);
            }

            public void SetPuntosDebilesNull()
            {
                // Convert.DBNull is DBNull.Value, so after this IsPuntosDebilesNull returns true
                // and the getter throws until a string is stored again.
                this[this.tabla.PuntosDebilesColumn] = Convert.DBNull;
            }

            public bool IsPuntosFuertesNull()
            {
                return this.IsNull(this.tabla.PuntosFuertesColumn);
            }

            public void SetPuntosFuertesNull()
            {
                this[this.tabla.PuntosFuertesColumn] = Convert.DBNull;
            }

            public bool IsRecomendacionesNull()
            {
                return this.IsNull(this.tabla.RecomendacionesColumn);
            }

            public void SetRecomendacionesNull()
            {
                this[this.tabla.RecomendacionesColumn] = Convert.DBNull;
            }

            /// <summary>
            /// True means no final result is stored yet, so ResultadoFinal must not be read until a
            /// value is set.
            /// </summary>
            public bool IsResultadoFinalNull()
            {
                return this.IsNull(this.tabla.ResultadoFinalColumn);
            }

            public void SetResultadoFinalNull()
            {
                this[this.tabla.ResultadoFinalColumn] = Convert.DBNull;
            }

        }
    }
}
