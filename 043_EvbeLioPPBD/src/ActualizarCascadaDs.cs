/*
 * Gives ActualizarCascada_TH rows typed access: the DataSet builds one table with four fixed
 * columns, the table makes every new or filled row an ActualizarCascada_THRow, and each row
 * property reads or writes a cell by column name with a cast. A cell holding DBNull makes that
 * cast throw InvalidCastException.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de ActualizarCascadaBD, en su forma más simple: ActualizarCascada_TH con las columnas que leen sus llamadores.
    /// </summary>
    public class ActualizarCascadaDs : DataSet
    {
        public ActualizarCascadaDs()
        {
            DataSetName = "ActualizarCascadaDs";
            // No field or property keeps this table, so callers reach it through Tables by name or
            // index.
            Tables.Add(new ActualizarCascada_THDataTable());
        }

        public class ActualizarCascada_THDataTable : TypedTableBase<ActualizarCascada_THRow>
        {
            public ActualizarCascada_THDataTable() : base()
            {
                TableName = "ActualizarCascada_TH";
                Columns.Add("TablaBase", typeof(string));
                Columns.Add("TablaReferida", typeof(string));
                Columns.Add("ColumnaTablaReferida", typeof(string));
                Columns.Add("Nivel", typeof(decimal));
            }

            public ActualizarCascada_THRow this[int index]
            {
                get { return (ActualizarCascada_THRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(ActualizarCascada_THRow);
            }

            /// <summary>
            /// Every row this table creates, including rows that DataAdapter.Fill adds, is built
            /// here, which keeps the indexer's cast valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ActualizarCascada_THRow(builder);
            }
        }

        public class ActualizarCascada_THRow : DataRow
        {
            internal ActualizarCascada_THRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TablaBase
            {
                get { return (string)this["TablaBase"]; }
                set { this["TablaBase"] = value; }
            }

            public string TablaReferida
            {
                get { return (string)this["TablaReferida"]; }
                set { this["TablaReferida"] = value; }
            }

            public string ColumnaTablaReferida
            {
                get { return (string)this["ColumnaTablaReferida"]; }
                set { this["ColumnaTablaReferida"] = value; }
            }

            public decimal Nivel
            {
                // Unboxing works because the Nivel column is typed decimal, so its cells hold
                // boxed decimals or DBNull.
                get { return (decimal)this["Nivel"]; }
                set { this["Nivel"] = value; }
            }
        }
    }
}
