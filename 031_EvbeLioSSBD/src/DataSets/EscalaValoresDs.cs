/*
 * Defines a DataSet holding one typed table, EscalaValores_TSS, with a decimal CodMaestroEscala
 * column and a string EscalaValores column, and a matching row class. The table's constructor
 * registers both columns, and its overrides make the table create EscalaValores_TSSRow instances.
 * Each row keeps a reference to its table and uses it to look up the column objects its properties
 * read and write.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EscalaValoresDs de EscalaValoresBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EscalaValoresDs : DataSet
    {
        public EscalaValoresDs()
        {
            this.DataSetName = "EscalaValoresDs";
            // The table is reachable only through Tables, under the name EscalaValores_TSS.
            this.Tables.Add(new EscalaValores_TSSDataTable());
        }

        [Serializable]
        public partial class EscalaValores_TSSDataTable : TypedTableBase<EscalaValores_TSSRow>
        {
            private DataColumn columnaCodMaestroEscala;
            private DataColumn columnaEscalaValores;

            public EscalaValores_TSSDataTable()
            {
                this.TableName = "EscalaValores_TSS";
                // CodMaestroEscala is a decimal column, so values set through the row property are
                // stored as decimal and read back by unboxing.
                this.columnaCodMaestroEscala = new DataColumn("CodMaestroEscala", typeof(decimal));
                this.Columns.Add(this.columnaCodMaestroEscala);
                this.columnaEscalaValores = new DataColumn("EscalaValores", typeof(string));
                this.Columns.Add(this.columnaEscalaValores);
            }

            protected EscalaValores_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodMaestroEscalaColumn
            {
                get { return this.columnaCodMaestroEscala; }
            }

            public DataColumn EscalaValoresColumn
            {
                get { return this.columnaEscalaValores; }
            }

            /// <summary>
            /// DataTable uses this to make an empty table of the same class, for example when the
            /// table is cloned, so copies keep building typed rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EscalaValores_TSSDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EscalaValores_TSSRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EscalaValores_TSSRow);
            }
        }

        public partial class EscalaValores_TSSRow : DataRow
        {
            private EscalaValores_TSSDataTable tabla;

            internal EscalaValores_TSSRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EscalaValores_TSSDataTable)this.Table;
            }

            public decimal CodMaestroEscala
            {
                // The unboxing cast throws on a DBNull cell, and this row class offers no null
                // check for either column, so callers must know the value is present before
                // reading it.
                get { return (decimal)this[this.tabla.CodMaestroEscalaColumn]; }
                set { this[this.tabla.CodMaestroEscalaColumn] = value; }
            }

            public string EscalaValores
            {
                get { return (string)this[this.tabla.EscalaValoresColumn]; }
                set { this[this.tabla.EscalaValoresColumn] = value; }
            }
        }
    }
}
