/*
 * Typed DataSet holding two tables: Dotacion_TPP, where each row has a decimal code, a string size
 * and a decimal quantity, and Filtro, which starts with no columns of its own. Row properties look
 * their column up by name on every access.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de DotacionBD, en su forma más simple: Dotacion_TPP con las columnas que leen sus llamadores y Filtro, que se llena desde su consulta.
    /// </summary>
    public class DotacionDs : DataSet
    {
        public DotacionDs()
        {
            DataSetName = "DotacionDs";
            // Added first, so Tables[0] is Dotacion_TPP and Tables[1] is Filtro.
            Tables.Add(new Dotacion_TPPDataTable());
            Tables.Add(new FiltroDataTable());
        }

        public class Dotacion_TPPDataTable : TypedTableBase<Dotacion_TPPRow>
        {
            public Dotacion_TPPDataTable() : base()
            {
                TableName = "Dotacion_TPP";
                // Columns added by name and type allow DBNull by default, so loaded rows can hold
                // nulls that the typed getters cannot cast.
                Columns.Add("CodElementoDotacion", typeof(decimal));
                Columns.Add("Talla", typeof(string));
                Columns.Add("Cantidad", typeof(decimal));
            }

            public Dotacion_TPPRow this[int index]
            {
                get { return (Dotacion_TPPRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(Dotacion_TPPRow);
            }

            /// <summary>
            /// Makes NewRow and loads build a Dotacion_TPPRow, which the indexer's cast depends on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Dotacion_TPPRow(builder);
            }
        }

        public class Dotacion_TPPRow : DataRow
        {
            internal Dotacion_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodElementoDotacion
            {
                // A DBNull cell makes this unbox throw InvalidCastException, so check IsNull
                // first.
                get { return (decimal)this["CodElementoDotacion"]; }
                set { this["CodElementoDotacion"] = value; }
            }

            public string Talla
            {
                get { return (string)this["Talla"]; }
                set { this["Talla"] = value; }
            }

            public decimal Cantidad
            {
                get { return (decimal)this["Cantidad"]; }
                set { this["Cantidad"] = value; }
            }

            /// <summary>
            /// Reads the null flag without casting, so it can be called before the Cantidad getter.
            /// </summary>
            public bool IsCantidadNull()
            {
                return IsNull("Cantidad");
            }
        }

        public class FiltroDataTable : DataTable
        {
            public FiltroDataTable() : base("Filtro")
            {
            }
        }
    }
}
