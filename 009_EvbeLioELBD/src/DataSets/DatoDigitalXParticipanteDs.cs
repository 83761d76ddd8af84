/*
 * Holds the digital files linked to a participant in one typed table, with ids, name, file bytes,
 * size, format, creation date and type code. The constructor defines the schema in code. The
 * nested table overrides the row factory, so every row made by NewRow or by a fill is a
 * DATODIGITALXPARTICIPANTEG_TBSRow. That row's properties cast the stored column values to their
 * declared types.
 */
using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de DatoDigitalXParticipanteBD (EL), en su forma más simple: la tabla tipada
    /// DATODIGITALXPARTICIPANTEG_TBS con las columnas de DATODIGITALXPARTICIPANTEG_TBS que leen sus llamadores.
    /// </summary>
    public class DatoDigitalXParticipanteDs : DataSet
    {
        public DatoDigitalXParticipanteDs()
        {
            DataSetName = "DatoDigitalXParticipanteDs";
            // This is the only table, so callers can reach it by name or as Tables[0].
            Tables.Add(new DATODIGITALXPARTICIPANTEG_TBSDataTable());
        }

        public class DATODIGITALXPARTICIPANTEG_TBSDataTable : TypedTableBase<DATODIGITALXPARTICIPANTEG_TBSRow>
        {
            public DATODIGITALXPARTICIPANTEG_TBSDataTable() : base()
            {
                TableName = "DATODIGITALXPARTICIPANTEG_TBS";
                // Column order matters because AddDATODIGITALXPARTICIPANTEG_TBSRow assigns
                // ItemArray by position. The order here must match that method's parameter order.
                Columns.Add("CODDATODIGITALXPARTICIPANTE", typeof(decimal));
                Columns.Add("NUMDOCPARTICIPANTE", typeof(string));
                Columns.Add("CODEQUIPO", typeof(decimal));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("ARCHIVO", typeof(byte[]));
                Columns.Add("KBYTES", typeof(decimal));
                Columns.Add("FORMATO", typeof(string));
                Columns.Add("FECHACREACION", typeof(DateTime));
                Columns.Add("CODTIPODATODIGITAL", typeof(decimal));
            }

            /// <summary>
            /// Creates the row through NewRow, so it is the typed row, then sets all nine values in
            /// column order and appends it. For example, CODEQUIPO lands in column 2 and ARCHIVO in
            /// column 4. Each value must be convertible to its column's type.
            /// </summary>
            public DATODIGITALXPARTICIPANTEG_TBSRow AddDATODIGITALXPARTICIPANTEG_TBSRow(decimal CODDATODIGITALXPARTICIPANTE, string NUMDOCPARTICIPANTE, decimal CODEQUIPO, string NOMBRE, byte[] ARCHIVO, decimal KBYTES, string FORMATO, DateTime FECHACREACION, decimal CODTIPODATODIGITAL)
            {
                DATODIGITALXPARTICIPANTEG_TBSRow row = (DATODIGITALXPARTICIPANTEG_TBSRow)NewRow();
                row.ItemArray = new object[] { CODDATODIGITALXPARTICIPANTE, NUMDOCPARTICIPANTE, CODEQUIPO, NOMBRE, ARCHIVO, KBYTES, FORMATO, FECHACREACION, CODTIPODATODIGITAL };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// GetRowType and NewRowFromBuilder together make the table produce typed rows. Without
            /// them NewRow would return a plain DataRow, and the cast in the add method would throw
            /// InvalidCastException.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(DATODIGITALXPARTICIPANTEG_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DATODIGITALXPARTICIPANTEG_TBSRow(builder);
            }
        }

        public class DATODIGITALXPARTICIPANTEG_TBSRow : DataRow
        {
            internal DATODIGITALXPARTICIPANTEG_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts directly, so a DBNull value, such as a NULL read from the
            /// database, throws InvalidCastException. There are no IsNull helpers here, so callers
            /// must check IsNull with the column name before reading.
            /// </summary>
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

            /// <summary>
            /// A missing creation date is stored as DBNull, and reading it here throws rather than
            /// returning a default DateTime.
            /// </summary>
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
