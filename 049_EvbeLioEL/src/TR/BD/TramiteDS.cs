/*
 * Holds rows of TRAMITE_TTR in a typed DataSet. The constructor adds the table with its six
 * columns, and the table's overrides make each row a TRAMITE_TTRRow, so callers read and write the
 * request's codes and creation date through typed properties.
 */
using System;
using System.Data;

namespace EvbeLio.TR.BD
{
    /// <summary>A request (trámite) of module TR: table TRAMITE_TTR.</summary>
    public class TramiteDS : DataSet
    {
        public TramiteDS()
        {
            Tables.Add(new TRAMITE_TTRDataTable());
        }

        /// <summary>
        /// Found by the name passed to the table's base constructor; if the two differ, Tables
        /// returns null and so does this property.
        /// </summary>
        public TRAMITE_TTRDataTable TRAMITE_TTR { get { return (TRAMITE_TTRDataTable)Tables["TRAMITE_TTR"]; } }

        public class TRAMITE_TTRDataTable : DataTable
        {
            public TRAMITE_TTRDataTable() : base("TRAMITE_TTR")
            {
                Columns.Add("CODTRAMITE", typeof(decimal));
                Columns.Add("CODTRAMITETIPO", typeof(decimal));
                Columns.Add("CODEMPLEADO", typeof(decimal));
                Columns.Add("CODTRAMITEESTADO", typeof(decimal));
                Columns.Add("CODTRAMITEPASO", typeof(decimal));
                Columns.Add("FECHACREACION", typeof(DateTime));
            }

            /// <summary>
            /// The new row is detached and every column is DBNull until set; it joins the table
            /// only through Rows.Add.
            /// </summary>
            public TRAMITE_TTRRow NewTRAMITE_TTRRow() { return (TRAMITE_TTRRow)NewRow(); }

            protected override Type GetRowType() { return typeof(TRAMITE_TTRRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TRAMITE_TTRRow(builder); }
        }

        public class TRAMITE_TTRRow : DataRow
        {
            internal TRAMITE_TTRRow(DataRowBuilder builder) : base(builder) { }

            public decimal CODTRAMITE
            {
                get { return (decimal)this["CODTRAMITE"]; }
                set { this["CODTRAMITE"] = value; }
            }

            /// <summary>
            /// Holds an EnumTramiteTipo value as a decimal, for example 1 for an incapacity and 2
            /// for a transfer.
            /// </summary>
            public decimal CODTRAMITETIPO
            {
                get { return (decimal)this["CODTRAMITETIPO"]; }
                set { this["CODTRAMITETIPO"] = value; }
            }

            public decimal CODEMPLEADO
            {
                get { return (decimal)this["CODEMPLEADO"]; }
                set { this["CODEMPLEADO"] = value; }
            }

            /// <summary>
            /// Holds an EnumTramiteEstado value as a decimal, for example 1 for a filed request and
            /// 7 for a final rejection.
            /// </summary>
            public decimal CODTRAMITEESTADO
            {
                get { return (decimal)this["CODTRAMITEESTADO"]; }
                set { this["CODTRAMITEESTADO"] = value; }
            }

            public decimal CODTRAMITEPASO
            {
                get { return (decimal)this["CODTRAMITEPASO"]; }
                set { this["CODTRAMITEPASO"] = value; }
            }

            /// <summary>
            /// Like the other getters, this cast throws InvalidCastException when the column is
            /// DBNull, so read it only on loaded or filled rows.
            /// </summary>
            public DateTime FECHACREACION
            {
                get { return (DateTime)this["FECHACREACION"]; }
                set { this["FECHACREACION"] = value; }
            }
        }
    }
}
