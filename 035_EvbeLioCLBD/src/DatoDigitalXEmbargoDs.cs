/*
 * Holds one typed table in memory, DATODIGITALXEMBARGO_TCL. Its rows carry a file as a byte array,
 * together with numeric identifiers, a name, a size, a format text and a creation date. The
 * DataSet builds and registers the table once. The table fixes the column order, builds rows of
 * its own row class and offers a one-call add that fills a row from eight values. Every cell of a
 * new row is DBNull, so the Is...Null checks guard the typed reads.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado DatoDigitalXEmbargoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class DatoDigitalXEmbargoDs : DataSet
    {
        /// <summary>
        /// Created and added to Tables in the constructor; the property hands back this same
        /// instance.
        /// </summary>
        private DATODIGITALXEMBARGO_TCLDataTable tablaDATODIGITALXEMBARGO_TCL;

        public DatoDigitalXEmbargoDs()
        {
            this.DataSetName = "DatoDigitalXEmbargoDs";
            this.tablaDATODIGITALXEMBARGO_TCL = new DATODIGITALXEMBARGO_TCLDataTable();
            this.Tables.Add(this.tablaDATODIGITALXEMBARGO_TCL);
        }

        public DATODIGITALXEMBARGO_TCLDataTable DATODIGITALXEMBARGO_TCL
        {
            get { return this.tablaDATODIGITALXEMBARGO_TCL; }
        }

        [Serializable]
        public partial class DATODIGITALXEMBARGO_TCLDataTable : TypedTableBase<DATODIGITALXEMBARGO_TCLRow>
        {
            private DataColumn columnaCODDATODIGITALXEMBARGO;
            private DataColumn columnaNUMVINCULACION;
            private DataColumn columnaNUMEMBARGO;
            private DataColumn columnaNOMBRE;
            private DataColumn columnaARCHIVO;
            private DataColumn columnaKBYTES;
            private DataColumn columnaFORMATO;
            private DataColumn columnaFECHACREACION;

            /// <summary>
            /// The order of the columns here fixes their ordinals at 0 to 7, and the positional add
            /// below fills the cells by that order. No column has a default value or a NOT NULL
            /// rule.
            /// </summary>
            public DATODIGITALXEMBARGO_TCLDataTable()
            {
                this.TableName = "DATODIGITALXEMBARGO_TCL";
                this.columnaCODDATODIGITALXEMBARGO = new DataColumn("CODDATODIGITALXEMBARGO", typeof(decimal));
                this.Columns.Add(this.columnaCODDATODIGITALXEMBARGO);
                this.columnaNUMVINCULACION = new DataColumn("NUMVINCULACION", typeof(decimal));
                this.Columns.Add(this.columnaNUMVINCULACION);
                this.columnaNUMEMBARGO = new DataColumn("NUMEMBARGO", typeof(decimal));
                this.Columns.Add(this.columnaNUMEMBARGO);
                this.columnaNOMBRE = new DataColumn("NOMBRE", typeof(string));
                this.Columns.Add(this.columnaNOMBRE);
                // ARCHIVO holds the file as raw bytes inside the row, so a loaded DataSet keeps
                // every file in memory and a serialized DataSet carries them along.
                this.columnaARCHIVO = new DataColumn("ARCHIVO", typeof(byte[]));
                this.Columns.Add(this.columnaARCHIVO);
                // KBYTES is a separate decimal cell. Nothing here computes it from ARCHIVO, so it
                // holds whatever value the caller stores.
                this.columnaKBYTES = new DataColumn("KBYTES", typeof(decimal));
                this.Columns.Add(this.columnaKBYTES);
                this.columnaFORMATO = new DataColumn("FORMATO", typeof(string));
                this.Columns.Add(this.columnaFORMATO);
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
            }

            /// <summary>
            /// Deserialization entry point; the base restores the contents of the table.
            /// </summary>
            protected DATODIGITALXEMBARGO_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODDATODIGITALXEMBARGOColumn
            {
                get { return this.columnaCODDATODIGITALXEMBARGO; }
            }

            public DataColumn NUMVINCULACIONColumn
            {
                get { return this.columnaNUMVINCULACION; }
            }

            public DataColumn NUMEMBARGOColumn
            {
                get { return this.columnaNUMEMBARGO; }
            }

            public DataColumn NOMBREColumn
            {
                get { return this.columnaNOMBRE; }
            }

            public DataColumn ARCHIVOColumn
            {
                get { return this.columnaARCHIVO; }
            }

            public DataColumn KBYTESColumn
            {
                get { return this.columnaKBYTES; }
            }

            public DataColumn FORMATOColumn
            {
                get { return this.columnaFORMATO; }
            }

            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            /// <summary>
            /// Same as Rows.Count, which is zero for an empty table.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because rows are built by NewRowFromBuilder. An index outside 0 to
            /// Count - 1 throws.
            /// </summary>
            public DATODIGITALXEMBARGO_TCLRow this[int index]
            {
                get { return (DATODIGITALXEMBARGO_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with every cell DBNull. The row joins the table only through
            /// an Add call.
            /// </summary>
            public DATODIGITALXEMBARGO_TCLRow NewDATODIGITALXEMBARGO_TCLRow()
            {
                return (DATODIGITALXEMBARGO_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row is already in this table or in another one.
            /// </summary>
            public void AddDATODIGITALXEMBARGO_TCLRow(DATODIGITALXEMBARGO_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds, fills and adds a row in one call. Values are matched to columns by position,
            /// so the parameters must follow the column order. For example, if NOMBRE and FORMATO
            /// are swapped, each is stored in the other's column without error, because both are
            /// strings.
            /// </summary>
            public DATODIGITALXEMBARGO_TCLRow AddDATODIGITALXEMBARGO_TCLRow(decimal CODDATODIGITALXEMBARGO, decimal NUMVINCULACION, decimal NUMEMBARGO, string NOMBRE, byte[] ARCHIVO, decimal KBYTES, string FORMATO, DateTime FECHACREACION)
            {
                DATODIGITALXEMBARGO_TCLRow row = (DATODIGITALXEMBARGO_TCLRow)this.NewRow();
                // The array length and order must match the eight columns. A value that cannot be
                // converted to its column type throws here, before the row is added, and the table
                // is left unchanged.
                row.ItemArray = new object[] { CODDATODIGITALXEMBARGO, NUMVINCULACION, NUMEMBARGO, NOMBRE, ARCHIVO, KBYTES, FORMATO, FECHACREACION };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Clone and Copy call this, so the copy is again this typed table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DATODIGITALXEMBARGO_TCLDataTable();
            }

            /// <summary>
            /// Base-class hook that makes every row of this table a DATODIGITALXEMBARGO_TCLRow,
            /// which the casts above depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DATODIGITALXEMBARGO_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DATODIGITALXEMBARGO_TCLRow);
            }
        }

        public partial class DATODIGITALXEMBARGO_TCLRow : DataRow
        {
            /// <summary>
            /// Owning table, cached from Table in the constructor so that each property reaches its
            /// column directly.
            /// </summary>
            private DATODIGITALXEMBARGO_TCLDataTable tabla;

            internal DATODIGITALXEMBARGO_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DATODIGITALXEMBARGO_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Unboxes the cell. A DBNull cell throws InvalidCastException, so call
            /// IsCODDATODIGITALXEMBARGONull first; the other properties of this row follow the same
            /// rule.
            /// </summary>
            public decimal CODDATODIGITALXEMBARGO
            {
                get { return (decimal)this[this.tabla.CODDATODIGITALXEMBARGOColumn]; }
                set { this[this.tabla.CODDATODIGITALXEMBARGOColumn] = value; }
            }

            public decimal NUMVINCULACION
            {
                get { return (decimal)this[this.tabla.NUMVINCULACIONColumn]; }
                set { this[this.tabla.NUMVINCULACIONColumn] = value; }
            }

            public decimal NUMEMBARGO
            {
                get { return (decimal)this[this.tabla.NUMEMBARGOColumn]; }
                set { this[this.tabla.NUMEMBARGOColumn] = value; }
            }

            public string NOMBRE
            {
                get { return (string)this[this.tabla.NOMBREColumn]; }
                set { this[this.tabla.NOMBREColumn] = value; }
            }

            public byte[] ARCHIVO
            {
                get { return (byte[])this[this.tabla.ARCHIVOColumn]; }
                set { this[this.tabla.ARCHIVOColumn] = value; }
            }

            public decimal KBYTES
            {
                get { return (decimal)this[this.tabla.KBYTESColumn]; }
                set { this[this.tabla.KBYTESColumn] = value; }
            }

            public string FORMATO
            {
                get { return (string)this[this.tabla.FORMATOColumn]; }
                set { this[this.tabla.FORMATOColumn] = value; }
            }

            /// <summary>
            /// Returns true for any new row until a code is assigned, because the column has no
            /// default value.
            /// </summary>
            public bool IsCODDATODIGITALXEMBARGONull()
            {
                return this.IsNull(this.tabla.CODDATODIGITALXEMBARGOColumn);
            }

            public void SetCODDATODIGITALXEMBARGONull()
            {
                this[this.tabla.CODDATODIGITALXEMBARGOColumn] = DBNull.Value;
            }

            public bool IsNUMVINCULACIONNull()
            {
                return this.IsNull(this.tabla.NUMVINCULACIONColumn);
            }

            public void SetNUMVINCULACIONNull()
            {
                this[this.tabla.NUMVINCULACIONColumn] = DBNull.Value;
            }

            public bool IsNUMEMBARGONull()
            {
                return this.IsNull(this.tabla.NUMEMBARGOColumn);
            }

            public void SetNUMEMBARGONull()
            {
                this[this.tabla.NUMEMBARGOColumn] = DBNull.Value;
            }

            public bool IsNOMBRENull()
            {
                return this.IsNull(this.tabla.NOMBREColumn);
            }

            public void SetNOMBRENull()
            {
                this[this.tabla.NOMBREColumn] = DBNull.Value;
            }

            public bool IsARCHIVONull()
            {
                return this.IsNull(this.tabla.ARCHIVOColumn);
            }

            /// <summary>
            /// Clears the file by storing DBNull. KBYTES is left as it was, so the two cells can
            /// disagree unless both are cleared.
            /// </summary>
            public void SetARCHIVONull()
            {
                this[this.tabla.ARCHIVOColumn] = DBNull.Value;
            }

            public bool IsKBYTESNull()
            {
                return this.IsNull(this.tabla.KBYTESColumn);
            }

            public void SetKBYTESNull()
            {
                this[this.tabla.KBYTESColumn] = DBNull.Value;
            }

            public bool IsFORMATONull()
            {
                return this.IsNull(this.tabla.FORMATOColumn);
            }

            public void SetFORMATONull()
            {
                this[this.tabla.FORMATOColumn] = DBNull.Value;
            }
        }
    }
}
