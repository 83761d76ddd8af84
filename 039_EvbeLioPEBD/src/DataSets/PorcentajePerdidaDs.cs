/*
 * Typed DataSet with a single table, PorcentajePerdida_TPE, that declares its two decimal columns
 * up front. Rows can therefore be built and set in code as well as filled. The table's overrides
 * make every new row a PorcentajePerdida_TPERow.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de PorcentajePerdidaBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class PorcentajePerdidaDs : DataSet
    {
        public PorcentajePerdidaDs()
        {
            DataSetName = "PorcentajePerdidaDs";
            Tables.Add(new PorcentajePerdida_TPEDataTable());
        }

        public class PorcentajePerdida_TPEDataTable : DataTable
        {
            public PorcentajePerdida_TPEDataTable() : base("PorcentajePerdida_TPE")
            {
                // These column names must match the keys used by the row properties below, or
                // those properties throw.
                Columns.Add("CodPrestacionEconomica", typeof(decimal));
                Columns.Add("Valor", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(PorcentajePerdida_TPERow);
            }

            /// <summary>
            /// NewRow goes through this method, so rows created from the table expose the typed
            /// properties.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PorcentajePerdida_TPERow(builder);
            }
        }

        public class PorcentajePerdida_TPERow : DataRow
        {
            internal PorcentajePerdida_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodPrestacionEconomica
            {
                // Reading a DBNull value throws InvalidCastException, because the columns allow
                // nulls by default.
                get { return (decimal)this["CodPrestacionEconomica"]; }
                set { this["CodPrestacionEconomica"] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this["Valor"]; }
                set { this["Valor"] = value; }
            }
        }
    }
}
