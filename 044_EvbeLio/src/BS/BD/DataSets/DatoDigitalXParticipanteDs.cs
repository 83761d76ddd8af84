/*
 * Defines a DataSet with one typed table, DATODIGITALXPARTICIPANTE_TBS, of nine columns, one of
 * them the byte[] ARCHIVO, beside decimal codes, string fields, a size and a DateTime. Besides the
 * typed row and the row-type overrides, the table offers AddDATODIGITALXPARTICIPANTE_TBSRow, which
 * builds a typed row from nine values and attaches it in one call. The row properties read and
 * write the columns by name.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de DatoDigitalXParticipanteBD, en su forma más simple: la tabla tipada
    /// DATODIGITALXPARTICIPANTE_TBS con las columnas de DATODIGITALXPARTICIPANTEG_TBS que leen sus llamadores.
    /// </summary>
    public class DatoDigitalXParticipanteDs : DataSet
    {
        public DatoDigitalXParticipanteDs()
        {
            DataSetName = "DatoDigitalXParticipanteDs";
            Tables.Add(new DATODIGITALXPARTICIPANTE_TBSDataTable());
        }

        public class DATODIGITALXPARTICIPANTE_TBSDataTable : TypedTableBase<DATODIGITALXPARTICIPANTE_TBSRow>
        {
            public DATODIGITALXPARTICIPANTE_TBSDataTable() : base()
            {
                TableName = "DATODIGITALXPARTICIPANTE_TBS";
                // AddDATODIGITALXPARTICIPANTE_TBSRow fills columns by position, so the order of
                // these nine Columns.Add calls must match its parameter order.
                Columns.Add("CODDATODIGITALXPARTICIPANTE", typeof(decimal));
                Columns.Add("NUMDOCPARTICIPANTE", typeof(string));
                Columns.Add("CODEQUIPO", typeof(decimal));
                Columns.Add("NOMBRE", typeof(string));
                // ARCHIVO is a byte[] column, so the full byte content lives in the row. KBYTES is
                // a separate decimal column and is not computed here from the array length.
                Columns.Add("ARCHIVO", typeof(byte[]));
                Columns.Add("KBYTES", typeof(decimal));
                Columns.Add("FORMATO", typeof(string));
                Columns.Add("FECHACREACION", typeof(DateTime));
                Columns.Add("CODTIPODATODIGITAL", typeof(decimal));
            }

            /// <summary>
            /// Creates a detached typed row with NewRow, sets all nine values by position through
            /// ItemArray, and then adds the row to Rows, where its state becomes Added. ItemArray
            /// maps by ordinal, so the arguments must follow the Columns.Add order; for example,
            /// the fifth argument lands in ARCHIVO and the sixth in KBYTES. A value that cannot be
            /// converted to its column type makes the ItemArray assignment throw before the row is
            /// added.
            /// </summary>
            public DATODIGITALXPARTICIPANTE_TBSRow AddDATODIGITALXPARTICIPANTE_TBSRow(decimal CODDATODIGITALXPARTICIPANTE, string NUMDOCPARTICIPANTE, decimal CODEQUIPO, string NOMBRE, byte[] ARCHIVO, decimal KBYTES, string FORMATO, DateTime FECHACREACION, decimal CODTIPODATODIGITAL)
            {
                // The cast succeeds because NewRowFromBuilder returns
                // DATODIGITALXPARTICIPANTE_TBSRow.
                DATODIGITALXPARTICIPANTE_TBSRow row = (DATODIGITALXPARTICIPANTE_TBSRow)NewRow();
                row.ItemArray = new object[] { CODDATODIGITALXPARTICIPANTE, NUMDOCPARTICIPANTE, CODEQUIPO, NOMBRE, ARCHIVO, KBYTES, FORMATO, FECHACREACION, CODTIPODATODIGITAL };
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(DATODIGITALXPARTICIPANTE_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DATODIGITALXPARTICIPANTE_TBSRow(builder);
            }
        }

        public class DATODIGITALXPARTICIPANTE_TBSRow : DataRow
        {
            internal DATODIGITALXPARTICIPANTE_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CODDATODIGITALXPARTICIPANTE
            {
                get { return (decimal)this["CODDATODIGITALXPARTICIPANTE"]; }
                set { this["CODDATODIGITALXPARTICIPANTE"] = value; }
            }

            public string NUMDOCPARTICIPANTE
            {
                get { return (string)this["NUMDOCPARTICIPANTE"]; }
                set { this["NUMDOCPARTICIPANTE"] = value; }
            }

            public decimal CODEQUIPO
            {
                get { return (decimal)this["CODEQUIPO"]; }
                set { this["CODEQUIPO"] = value; }
            }

            public string NOMBRE
            {
                get { return (string)this["NOMBRE"]; }
                set { this["NOMBRE"] = value; }
            }

            /// <summary>
            /// Like every getter here, this one throws on DBNull, and this row has no Is...Null
            /// check for any column.
            /// </summary>
            public byte[] ARCHIVO
            {
                get { return (byte[])this["ARCHIVO"]; }
                set { this["ARCHIVO"] = value; }
            }

            public decimal KBYTES
            {
                get { return (decimal)this["KBYTES"]; }
                set { this["KBYTES"] = value; }
            }

            public string FORMATO
            {
                get { return (string)this["FORMATO"]; }
                set { this["FORMATO"] = value; }
            }

            public DateTime FECHACREACION
            {
                get { return (DateTime)this["FECHACREACION"]; }
                set { this["FECHACREACION"] = value; }
            }

            public decimal CODTIPODATODIGITAL
            {
                get { return (decimal)this["CODTIPODATODIGITAL"]; }
                set { this["CODTIPODATODIGITAL"] = value; }
            }
        }
    }
}
