/*
 * Holds a strongly typed in-memory table of seven columns (two decimals, two DateTimes, three
 * strings) inside a DataSet. The DataSet constructor builds the table, and the table's constructor
 * creates and registers the columns in a fixed order. The table's overrides make every row it
 * creates an instance of the typed row class. Each row caches its table so that its properties can
 * read and write cells through the table's column objects. Callers create a row with the table's
 * New method, fill it through the properties, then add it with the Add method.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado SolicitudRecuperarClaveDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class SolicitudRecuperarClaveDs : DataSet
    {
        /// <summary>
        /// Assigned in the constructor; the property below returns this same instance, which is
        /// also the one registered in Tables.
        /// </summary>
        private SOLICITUDRECUPERARCLAVE_THDataTable tablaSOLICITUDRECUPERARCLAVE_TH;

        public SolicitudRecuperarClaveDs()
        {
            this.DataSetName = "SolicitudRecuperarClaveDs";
            this.tablaSOLICITUDRECUPERARCLAVE_TH = new SOLICITUDRECUPERARCLAVE_THDataTable();
            // Adding the table to Tables makes it reachable by name, e.g.
            // Tables["SOLICITUDRECUPERARCLAVE_TH"] returns this same object.
            this.Tables.Add(this.tablaSOLICITUDRECUPERARCLAVE_TH);
        }

        public SOLICITUDRECUPERARCLAVE_THDataTable SOLICITUDRECUPERARCLAVE_TH
        {
            get { return this.tablaSOLICITUDRECUPERARCLAVE_TH; }
        }

        [Serializable]
        public partial class SOLICITUDRECUPERARCLAVE_THDataTable : TypedTableBase<SOLICITUDRECUPERARCLAVE_THRow>
        {
            /// <summary>
            /// The column objects are kept as fields so that the row properties index cells by
            /// DataColumn instead of looking each column up by name.
            /// </summary>
            private DataColumn columnaSECUENCIA;
            private DataColumn columnaCODTOKEN;
            private DataColumn columnaCODEMPLEADO;
            private DataColumn columnaFECHAINI;
            private DataColumn columnaFECHAFIN;
            private DataColumn columnaACTIVO;
            private DataColumn columnaTIPOPROCESO;

            public SOLICITUDRECUPERARCLAVE_THDataTable()
            {
                this.TableName = "SOLICITUDRECUPERARCLAVE_TH";
                // Columns are added in this order, so their ordinals run from 0 for SECUENCIA to 6
                // for TIPOPROCESO, which is also the order of a row's ItemArray. No default values
                // are set, so every cell of a new row holds DBNull until it is assigned.
                this.columnaSECUENCIA = new DataColumn("SECUENCIA", typeof(decimal));
                this.Columns.Add(this.columnaSECUENCIA);
                this.columnaCODTOKEN = new DataColumn("CODTOKEN", typeof(string));
                this.Columns.Add(this.columnaCODTOKEN);
                this.columnaCODEMPLEADO = new DataColumn("CODEMPLEADO", typeof(decimal));
                this.Columns.Add(this.columnaCODEMPLEADO);
                this.columnaFECHAINI = new DataColumn("FECHAINI", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINI);
                this.columnaFECHAFIN = new DataColumn("FECHAFIN", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFIN);
                this.columnaACTIVO = new DataColumn("ACTIVO", typeof(string));
                this.Columns.Add(this.columnaACTIVO);
                this.columnaTIPOPROCESO = new DataColumn("TIPOPROCESO", typeof(string));
                this.Columns.Add(this.columnaTIPOPROCESO);
            }

            protected SOLICITUDRECUPERARCLAVE_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn SECUENCIAColumn
            {
                get { return this.columnaSECUENCIA; }
            }

            public DataColumn CODTOKENColumn
            {
                get { return this.columnaCODTOKEN; }
            }

            public DataColumn CODEMPLEADOColumn
            {
                get { return this.columnaCODEMPLEADO; }
            }

            public DataColumn FECHAINIColumn
            {
                get { return this.columnaFECHAINI; }
            }

            public DataColumn FECHAFINColumn
            {
                get { return this.columnaFECHAFIN; }
            }

            public DataColumn ACTIVOColumn
            {
                get { return this.columnaACTIVO; }
            }

            public DataColumn TIPOPROCESOColumn
            {
                get { return this.columnaTIPOPROCESO; }
            }

            /// <summary>
            /// Same value as Rows.Count, so rows that are marked deleted but not yet accepted are
            /// still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public SOLICITUDRECUPERARCLAVE_THRow this[int index]
            {
                // Casts the row at the given position; an index outside 0 to Count-1 throws from
                // the DataRowCollection.
                get { return (SOLICITUDRECUPERARCLAVE_THRow)this.Rows[index]; }
            }

            public SOLICITUDRECUPERARCLAVE_THRow NewSOLICITUDRECUPERARCLAVE_THRow()
            {
                // NewRow calls NewRowFromBuilder below, so the cast succeeds. The row is detached
                // and joins the table only when it is passed to the Add method.
                return (SOLICITUDRECUPERARCLAVE_THRow)this.NewRow();
            }

            public void AddSOLICITUDRECUPERARCLAVE_THRow(SOLICITUDRECUPERARCLAVE_THRow row)
            {
                // Rows.Add throws if the row already belongs to a table or was created by a
                // different table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Used when the table is cloned or copied, so that the copy keeps the typed table
                // class.
                return new SOLICITUDRECUPERARCLAVE_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SOLICITUDRECUPERARCLAVE_THRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the typed row class to the base DataTable, matching what
                // NewRowFromBuilder creates.
                return typeof(SOLICITUDRECUPERARCLAVE_THRow);
            }
        }

        public partial class SOLICITUDRECUPERARCLAVE_THRow : DataRow
        {
            private SOLICITUDRECUPERARCLAVE_THDataTable tabla;

            internal SOLICITUDRECUPERARCLAVE_THRow(DataRowBuilder rb) : base(rb)
            {
                // The builder already sets Table on a detached row, so this cache is valid before
                // the row is added to Rows.
                this.tabla = (SOLICITUDRECUPERARCLAVE_THDataTable)this.Table;
            }

            public decimal SECUENCIA
            {
                // Each getter casts the cell directly. Reading a cell that holds DBNull, such as
                // an unset cell of a new row, throws InvalidCastException.
                get { return (decimal)this[this.tabla.SECUENCIAColumn]; }
                set { this[this.tabla.SECUENCIAColumn] = value; }
            }

            public string CODTOKEN
            {
                get { return (string)this[this.tabla.CODTOKENColumn]; }
                set { this[this.tabla.CODTOKENColumn] = value; }
            }

            public decimal CODEMPLEADO
            {
                get { return (decimal)this[this.tabla.CODEMPLEADOColumn]; }
                set { this[this.tabla.CODEMPLEADOColumn] = value; }
            }

            public DateTime FECHAINI
            {
                get { return (DateTime)this[this.tabla.FECHAINIColumn]; }
                set { this[this.tabla.FECHAINIColumn] = value; }
            }

            public DateTime FECHAFIN
            {
                get { return (DateTime)this[this.tabla.FECHAFINColumn]; }
                set { this[this.tabla.FECHAFINColumn] = value; }
            }

            public string ACTIVO
            {
                get { return (string)this[this.tabla.ACTIVOColumn]; }
                set { this[this.tabla.ACTIVOColumn] = value; }
            }

            public string TIPOPROCESO
            {
                get { return (string)this[this.tabla.TIPOPROCESOColumn]; }
                set { this[this.tabla.TIPOPROCESOColumn] = value; }
            }

            /// <summary>
            /// The only null check on this row; call it before reading TIPOPROCESO, whose getter
            /// throws when the cell holds DBNull.
            /// </summary>
            public bool IsTIPOPROCESONull()
            {
                return this.IsNull(this.tabla.TIPOPROCESOColumn);
            }
        }
    }
}
