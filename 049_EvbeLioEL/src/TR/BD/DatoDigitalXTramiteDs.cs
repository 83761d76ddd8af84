/*
 * Holds the rows of DATODIGITALXTRAMITE_TTR in a typed DataSet. The constructor adds the one table
 * with its six columns, and the table's overrides make every row it builds a
 * DATODIGITALXTRAMITE_TTRRow, so code such as DatoDigitalXTramitePrc can cast rows and read each
 * column through a typed property.
 */
using System;
using System.Data;

namespace EvbeLio.TR.BD
{
    /// <summary>Files attached to a request (DATODIGITALXTRAMITE_TTR).</summary>
    public class DatoDigitalXTramiteDs : DataSet
    {
        public DatoDigitalXTramiteDs()
        {
            Tables.Add(new DATODIGITALXTRAMITE_TTRDataTable());
        }

        /// <summary>
        /// Looks the table up by the name given in its constructor's base call; if the two strings
        /// differ, Tables returns null and so does this property.
        /// </summary>
        public DATODIGITALXTRAMITE_TTRDataTable DATODIGITALXTRAMITE_TTR { get { return (DATODIGITALXTRAMITE_TTRDataTable)Tables["DATODIGITALXTRAMITE_TTR"]; } }

        public class DATODIGITALXTRAMITE_TTRDataTable : DataTable
        {
            public DATODIGITALXTRAMITE_TTRDataTable() : base("DATODIGITALXTRAMITE_TTR")
            {
                Columns.Add("CODDATODIGITALXTRAMITE", typeof(decimal));
                Columns.Add("CODTRAMITE", typeof(decimal));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("FORMATO", typeof(string));
                Columns.Add("ARCHIVO", typeof(byte[]));
                Columns.Add("ELIMINADO", typeof(string));
            }

            public DATODIGITALXTRAMITE_TTRRow NewDATODIGITALXTRAMITE_TTRRow() { return (DATODIGITALXTRAMITE_TTRRow)NewRow(); }

            protected override Type GetRowType() { return typeof(DATODIGITALXTRAMITE_TTRRow); }

            /// <summary>
            /// DataTable calls this for every new or imported row; without it,
            /// NewDATODIGITALXTRAMITE_TTRRow and the casts of Rows[i] would throw
            /// InvalidCastException.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DATODIGITALXTRAMITE_TTRRow(builder); }
        }

        public class DATODIGITALXTRAMITE_TTRRow : DataRow
        {
            internal DATODIGITALXTRAMITE_TTRRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Every getter casts the stored value directly, so a column still DBNull throws
            /// InvalidCastException; this happens on a new row, or with ELIMINADO after
            /// Seleccionar. Set or load the column first.
            /// </summary>
            public decimal CODDATODIGITALXTRAMITE
            {
                get { return (decimal)this["CODDATODIGITALXTRAMITE"]; }
                set { this["CODDATODIGITALXTRAMITE"] = value; }
            }

            public decimal CODTRAMITE
            {
                get { return (decimal)this["CODTRAMITE"]; }
                set { this["CODTRAMITE"] = value; }
            }

            public string NOMBRE
            {
                get { return (string)this["NOMBRE"]; }
                set { this["NOMBRE"] = value; }
            }

            public string FORMATO
            {
                get { return (string)this["FORMATO"]; }
                set { this["FORMATO"] = value; }
            }

            public byte[] ARCHIVO
            {
                get { return (byte[])this["ARCHIVO"]; }
                set { this["ARCHIVO"] = value; }
            }

            public string ELIMINADO
            {
                get { return (string)this["ELIMINADO"]; }
                set { this["ELIMINADO"] = value; }
            }
        }
    }
}
