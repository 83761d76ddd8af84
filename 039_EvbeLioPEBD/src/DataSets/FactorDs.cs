/*
 * Holds the factor catalogue as one table, Factor_TPE, with four typed columns. The table is wired
 * to produce Factor_TPERow objects, so callers read CodFactor, CodFactorTipo, Factor and Orden as
 * properties. The constructor registers the table under that name, which is how it is found in
 * Tables.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de FactorBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class FactorDs : DataSet
    {
        public FactorDs()
        {
            DataSetName = "FactorDs";
            Tables.Add(new Factor_TPEDataTable());
        }

        public class Factor_TPEDataTable : DataTable
        {
            public Factor_TPEDataTable() : base("Factor_TPE")
            {
                // CodFactor is text, not decimal; Novedad_TPE and FormulaPrestacion_TPE also
                // declare their CodFactor columns as string.
                Columns.Add("CodFactor", typeof(string));
                Columns.Add("CodFactorTipo", typeof(decimal));
                Columns.Add("Factor", typeof(string));
                Columns.Add("Orden", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(Factor_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Factor_TPERow(builder);
            }
        }

        public class Factor_TPERow : DataRow
        {
            internal Factor_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CodFactor
            {
                // None of this row's properties has a null check; each cast throws
                // InvalidCastException on a DBNull cell, so test IsNull with the column name when
                // a value may be absent.
                get { return (string)this["CodFactor"]; }
                set { this["CodFactor"] = value; }
            }

            public decimal CodFactorTipo
            {
                get { return (decimal)this["CodFactorTipo"]; }
                set { this["CodFactorTipo"] = value; }
            }

            public string Factor
            {
                get { return (string)this["Factor"]; }
                set { this["Factor"] = value; }
            }

            public decimal Orden
            {
                // Orden is stored as decimal, so a DataView sorted on it orders numerically: 2
                // comes before 10, not after as text would.
                get { return (decimal)this["Orden"]; }
                set { this["Orden"] = value; }
            }
        }
    }
}
