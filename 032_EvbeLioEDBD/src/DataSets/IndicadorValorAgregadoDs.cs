/*
 * Holds one typed table inside a DataSet, with four decimal codes per row: evaluation, employee,
 * indicator and compliance factor. The DataSet constructor builds the table, which creates all
 * four columns and keeps a field for each. Only the indicator and factor columns get typed
 * accessors and row properties. CodEvaluacion and CodEmpleado stay part of the schema and are read
 * by name, as in row["CodEmpleado"].
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado IndicadorValorAgregadoDs de IndicadorValorAgregadoBD, en su forma mas simple: la tabla
    /// IndicadorValorxEmpleado_TED (factor de cumplimiento que el evaluado obtuvo en cada indicador de valor agregado) con
    /// la fila tipada que lee IndicadorValorAgregadoUC; Motor.CargarDatos la llena.
    /// </summary>
    [Serializable]
    public partial class IndicadorValorAgregadoDs : DataSet
    {
        /// <summary>
        /// The one table instance, reachable both through the typed property and as
        /// Tables["IndicadorValorxEmpleado_TED"].
        /// </summary>
        private IndicadorValorxEmpleado_TEDDataTable tablaIndicadorValorxEmpleado_TED;

        public IndicadorValorAgregadoDs()
        {
            this.DataSetName = "IndicadorValorAgregadoDs";
            this.tablaIndicadorValorxEmpleado_TED = new IndicadorValorxEmpleado_TEDDataTable();
            this.Tables.Add(this.tablaIndicadorValorxEmpleado_TED);
        }

        public IndicadorValorxEmpleado_TEDDataTable IndicadorValorxEmpleado_TED
        {
            get { return this.tablaIndicadorValorxEmpleado_TED; }
        }

        [Serializable]
        public partial class IndicadorValorxEmpleado_TEDDataTable : TypedTableBase<IndicadorValorxEmpleado_TEDRow>
        {
            /// <summary>
            /// columnaCodEvaluacion and columnaCodEmpleado are set in the constructor and used only
            /// to register those columns.
            /// </summary>
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodIndicadorVlrA;
            private DataColumn columnaCodFactorCumplimiento;

            public IndicadorValorxEmpleado_TEDDataTable()
            {
                this.TableName = "IndicadorValorxEmpleado_TED";
                // All four columns are decimal, so a code set by name as 3 is stored and read back
                // as 3m.
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodIndicadorVlrA = new DataColumn("CodIndicadorVlrA", typeof(decimal));
                this.Columns.Add(this.columnaCodIndicadorVlrA);
                this.columnaCodFactorCumplimiento = new DataColumn("CodFactorCumplimiento", typeof(decimal));
                this.Columns.Add(this.columnaCodFactorCumplimiento);
            }

            /// <summary>
            /// Deserialization constructor: the DataTable base restores the state from info.
            /// </summary>
            protected IndicadorValorxEmpleado_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodIndicadorVlrAColumn
            {
                get { return this.columnaCodIndicadorVlrA; }
            }

            public DataColumn CodFactorCumplimientoColumn
            {
                get { return this.columnaCodFactorCumplimiento; }
            }

            protected override DataTable CreateInstance()
            {
                return new IndicadorValorxEmpleado_TEDDataTable();
            }

            /// <summary>
            /// Each row the table creates comes from here, so the cast in the row constructor
            /// holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IndicadorValorxEmpleado_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(IndicadorValorxEmpleado_TEDRow);
            }
        }

        public partial class IndicadorValorxEmpleado_TEDRow : DataRow
        {
            private IndicadorValorxEmpleado_TEDDataTable tabla;

            internal IndicadorValorxEmpleado_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (IndicadorValorxEmpleado_TEDDataTable)this.Table;
            }

            /// <summary>
            /// Casts directly to decimal, so a DBNull field throws InvalidCastException. Check
            /// IsNull(CodIndicadorVlrAColumn) first when it may be empty.
            /// </summary>
            public decimal CodIndicadorVlrA
            {
                get { return (decimal)this[this.tabla.CodIndicadorVlrAColumn]; }
                set { this[this.tabla.CodIndicadorVlrAColumn] = value; }
            }

            /// <summary>
            /// The same rule as CodIndicadorVlrA applies: DBNull throws, so test
            /// IsNull(CodFactorCumplimientoColumn) before reading a row that may lack a factor.
            /// </summary>
            public decimal CodFactorCumplimiento
            {
                get { return (decimal)this[this.tabla.CodFactorCumplimientoColumn]; }
                set { this[this.tabla.CodFactorCumplimientoColumn] = value; }
            }
        }
    }
}
