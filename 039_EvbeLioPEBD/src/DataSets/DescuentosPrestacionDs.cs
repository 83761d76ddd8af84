/*
 * Builds an in-memory container with two named tables for discount data. DescuentosPrestacion_TPE
 * has seven typed columns; DetalleDescuentos starts with none. Each table overrides GetRowType and
 * NewRowFromBuilder, so the rows it creates are instances of its nested row class, and callers can
 * cast them and read columns through properties instead of string indexers. The constructor is
 * what registers both tables, so looking either one up by name only works on an instance that has
 * been constructed.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de DescuentosPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class DescuentosPrestacionDs : DataSet
    {
        public DescuentosPrestacionDs()
        {
            // DataSetName is the root element name when the set is written or read as XML, so
            // changing it changes that format.
            DataSetName = "DescuentosPrestacionDs";
            // Tables.Add throws DuplicateNameException if a table with the same name is already
            // present. The order of the calls fixes each table's index in Tables: this one is 0
            // and the next is 1.
            Tables.Add(new DescuentosPrestacion_TPEDataTable());
            Tables.Add(new DetalleDescuentosDataTable());
        }

        public class DescuentosPrestacion_TPEDataTable : DataTable
        {
            public DescuentosPrestacion_TPEDataTable() : base("DescuentosPrestacion_TPE")
            {
                // These column names must match the strings the row properties below use; a
                // mismatch makes the indexer throw ArgumentException on first access. Columns
                // added this way allow DBNull by default, so any of them can hold an empty cell.
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("CodPrestacionEconomica", typeof(decimal));
                Columns.Add("CodTipoDescuento", typeof(decimal));
                Columns.Add("Fecha", typeof(DateTime));
                Columns.Add("NumeroActoAdministrativo", typeof(string));
                Columns.Add("TipoValor", typeof(string));
                Columns.Add("Valor", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(DescuentosPrestacion_TPERow);
            }

            /// <summary>
            /// DataTable calls this whenever it makes a row, which is why a plain NewRow() already
            /// returns a DescuentosPrestacion_TPERow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DescuentosPrestacion_TPERow(builder);
            }
        }

        public class DescuentosPrestacion_TPERow : DataRow
        {
            /// <summary>
            /// Internal, so rows of this type come from the table's row factory rather than from
            /// outside code.
            /// </summary>
            internal DescuentosPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodActoAdministrativo
            {
                // The direct cast unboxes the stored decimal; on a DBNull cell it throws
                // InvalidCastException, so check IsCodActoAdministrativoNull first.
                get { return (decimal)this["CodActoAdministrativo"]; }
                set { this["CodActoAdministrativo"] = value; }
            }

            public bool IsCodActoAdministrativoNull()
            {
                return IsNull("CodActoAdministrativo");
            }

            public decimal CodPrestacionEconomica
            {
                get { return (decimal)this["CodPrestacionEconomica"]; }
                set { this["CodPrestacionEconomica"] = value; }
            }

            /// <summary>
            /// CodPrestacionEconomica, CodTipoDescuento, Fecha, TipoValor and Valor have no
            /// null-check method; if a cell can be empty, test it with IsNull and the column name
            /// before reading.
            /// </summary>
            public decimal CodTipoDescuento
            {
                get { return (decimal)this["CodTipoDescuento"]; }
                set { this["CodTipoDescuento"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public string NumeroActoAdministrativo
            {
                // On a DBNull cell this throws instead of returning null, hence
                // IsNumeroActoAdministrativoNull below.
                get { return (string)this["NumeroActoAdministrativo"]; }
                set { this["NumeroActoAdministrativo"] = value; }
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return IsNull("NumeroActoAdministrativo");
            }

            public string TipoValor
            {
                get { return (string)this["TipoValor"]; }
                set { this["TipoValor"] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this["Valor"]; }
                set { this["Valor"] = value; }
            }
        }

        public class DetalleDescuentosDataTable : DataTable
        {
            /// <summary>
            /// Declares no columns, so its rows can hold only columns added to the table after
            /// construction, and its row class offers no typed properties for them.
            /// </summary>
            public DetalleDescuentosDataTable() : base("DetalleDescuentos")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(DetalleDescuentosRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DetalleDescuentosRow(builder);
            }
        }

        public class DetalleDescuentosRow : DataRow
        {
            internal DetalleDescuentosRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
