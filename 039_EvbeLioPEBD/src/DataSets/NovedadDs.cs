/*
 * Holds Novedad_TPE as one table whose five typed columns pair an employee code and a string
 * factor code with a sequence number, a date and a decimal value. The table builds Novedad_TPERow
 * objects, whose read-write properties cast each cell directly. Every getter therefore throws
 * InvalidCastException on DBNull, and the row offers no null-check method to call first.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de NovedadBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class NovedadDs : DataSet
    {
        public NovedadDs()
        {
            DataSetName = "NovedadDs";
            Tables.Add(new Novedad_TPEDataTable());
        }

        public class Novedad_TPEDataTable : DataTable
        {
            public Novedad_TPEDataTable() : base("Novedad_TPE")
            {
                Columns.Add("CodEmpleado", typeof(decimal));
                // CodFactor is string here, matching its type in FactorDs and FormulaPrestacionDs,
                // so values can be compared across those tables without conversion.
                Columns.Add("CodFactor", typeof(string));
                Columns.Add("Consecutivo", typeof(decimal));
                Columns.Add("Fecha", typeof(DateTime));
                Columns.Add("Valor", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(Novedad_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Novedad_TPERow(builder);
            }
        }

        public class Novedad_TPERow : DataRow
        {
            internal Novedad_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public string CodFactor
            {
                get { return (string)this["CodFactor"]; }
                set { this["CodFactor"] = value; }
            }

            public decimal Consecutivo
            {
                get { return (decimal)this["Consecutivo"]; }
                // The setter takes a decimal, and an int converts to it implicitly, so assigning 3
                // stores 3m.
                set { this["Consecutivo"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this["Valor"]; }
                // Decimal storage round-trips exactly: assigning 0.1m reads back as 0.1m, with no
                // binary rounding.
                set { this["Valor"] = value; }
            }
        }
    }
}
