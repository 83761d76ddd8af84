/*
 * Holds address data in memory as a DataSet with a single typed table, whose constructor defines
 * fourteen columns in a fixed order. Rows are made by NewDireccion_THRow, which runs
 * DataTable.NewRow through the overridden NewRowFromBuilder, so every row is a Direccion_THRow
 * that caches its table. They stay detached, with all cells DBNull, until AddDireccion_THRow
 * attaches them. The row properties cast each cell directly, so any unset column throws
 * InvalidCastException when read.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado DireccionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class DireccionDs : DataSet
    {
        /// <summary>
        /// Keeps the same table instance that is added to Tables and returned by the Direccion_TH
        /// property.
        /// </summary>
        private Direccion_THDataTable tablaDireccion_TH;

        public DireccionDs()
        {
            this.DataSetName = "DireccionDs";
            this.tablaDireccion_TH = new Direccion_THDataTable();
            // This is the only table, so it is Tables[0]. The constructor declares no relation,
            // key or constraint.
            this.Tables.Add(this.tablaDireccion_TH);
        }

        public Direccion_THDataTable Direccion_TH
        {
            get { return this.tablaDireccion_TH; }
        }

        [Serializable]
        public partial class Direccion_THDataTable : TypedTableBase<Direccion_THRow>
        {
            /// <summary>
            /// Fourteen column fields. CODDIRECCION, NUMVIAPRINCIPAL, NUMVIASECUNDARIA and NUMPLACA
            /// are decimal; the other ten are strings.
            /// </summary>
            private DataColumn columnaCODDIRECCION;
            private DataColumn columnaCODTIPOVIAPRINCIPAL;
            private DataColumn columnaNUMVIAPRINCIPAL;
            private DataColumn columnaCODLETRAVIAPRINCIPAL;
            private DataColumn columnaCODPREFIJO;
            private DataColumn columnaCODLETRAPREFIJO;
            private DataColumn columnaCODORIENTACIONVIAPRINCIPAL;
            private DataColumn columnaNUMVIASECUNDARIA;
            private DataColumn columnaCODLETRAVIASECUNDARIA;
            private DataColumn columnaCODSUFIJO;
            private DataColumn columnaCODLETRASUFIJO;
            private DataColumn columnaNUMPLACA;
            private DataColumn columnaCODORIENTACIONVIASECUNDARIA;
            private DataColumn columnaCOMPLEMENTO;

            public Direccion_THDataTable()
            {
                this.TableName = "Direccion_TH";
                // Ordinals follow this Add order: CODDIRECCION 0, CODTIPOVIAPRINCIPAL 1,
                // NUMVIAPRINCIPAL 2 and on to COMPLEMENTO 13. So row[2] and row.NUMVIAPRINCIPAL
                // read the same cell.
                this.columnaCODDIRECCION = new DataColumn("CODDIRECCION", typeof(decimal));
                this.Columns.Add(this.columnaCODDIRECCION);
                this.columnaCODTIPOVIAPRINCIPAL = new DataColumn("CODTIPOVIAPRINCIPAL", typeof(string));
                this.Columns.Add(this.columnaCODTIPOVIAPRINCIPAL);
                this.columnaNUMVIAPRINCIPAL = new DataColumn("NUMVIAPRINCIPAL", typeof(decimal));
                this.Columns.Add(this.columnaNUMVIAPRINCIPAL);
                this.columnaCODLETRAVIAPRINCIPAL = new DataColumn("CODLETRAVIAPRINCIPAL", typeof(string));
                this.Columns.Add(this.columnaCODLETRAVIAPRINCIPAL);
                this.columnaCODPREFIJO = new DataColumn("CODPREFIJO", typeof(string));
                this.Columns.Add(this.columnaCODPREFIJO);
                this.columnaCODLETRAPREFIJO = new DataColumn("CODLETRAPREFIJO", typeof(string));
                this.Columns.Add(this.columnaCODLETRAPREFIJO);
                this.columnaCODORIENTACIONVIAPRINCIPAL = new DataColumn("CODORIENTACIONVIAPRINCIPAL", typeof(string));
                this.Columns.Add(this.columnaCODORIENTACIONVIAPRINCIPAL);
                this.columnaNUMVIASECUNDARIA = new DataColumn("NUMVIASECUNDARIA", typeof(decimal));
                this.Columns.Add(this.columnaNUMVIASECUNDARIA);
                this.columnaCODLETRAVIASECUNDARIA = new DataColumn("CODLETRAVIASECUNDARIA", typeof(string));
                this.Columns.Add(this.columnaCODLETRAVIASECUNDARIA);
                this.columnaCODSUFIJO = new DataColumn("CODSUFIJO", typeof(string));
                this.Columns.Add(this.columnaCODSUFIJO);
                this.columnaCODLETRASUFIJO = new DataColumn("CODLETRASUFIJO", typeof(string));
                this.Columns.Add(this.columnaCODLETRASUFIJO);
                this.columnaNUMPLACA = new DataColumn("NUMPLACA", typeof(decimal));
                this.Columns.Add(this.columnaNUMPLACA);
                this.columnaCODORIENTACIONVIASECUNDARIA = new DataColumn("CODORIENTACIONVIASECUNDARIA", typeof(string));
                this.Columns.Add(this.columnaCODORIENTACIONVIASECUNDARIA);
                this.columnaCOMPLEMENTO = new DataColumn("COMPLEMENTO", typeof(string));
                this.Columns.Add(this.columnaCOMPLEMENTO);
            }

            /// <summary>
            /// Deserialization constructor that forwards to the DataTable base and runs nothing
            /// else.
            /// </summary>
            protected Direccion_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODDIRECCIONColumn
            {
                get { return this.columnaCODDIRECCION; }
            }

            public DataColumn CODTIPOVIAPRINCIPALColumn
            {
                get { return this.columnaCODTIPOVIAPRINCIPAL; }
            }

            public DataColumn NUMVIAPRINCIPALColumn
            {
                get { return this.columnaNUMVIAPRINCIPAL; }
            }

            public DataColumn CODLETRAVIAPRINCIPALColumn
            {
                get { return this.columnaCODLETRAVIAPRINCIPAL; }
            }

            public DataColumn CODPREFIJOColumn
            {
                get { return this.columnaCODPREFIJO; }
            }

            public DataColumn CODLETRAPREFIJOColumn
            {
                get { return this.columnaCODLETRAPREFIJO; }
            }

            public DataColumn CODORIENTACIONVIAPRINCIPALColumn
            {
                get { return this.columnaCODORIENTACIONVIAPRINCIPAL; }
            }

            public DataColumn NUMVIASECUNDARIAColumn
            {
                get { return this.columnaNUMVIASECUNDARIA; }
            }

            public DataColumn CODLETRAVIASECUNDARIAColumn
            {
                get { return this.columnaCODLETRAVIASECUNDARIA; }
            }

            public DataColumn CODSUFIJOColumn
            {
                get { return this.columnaCODSUFIJO; }
            }

            public DataColumn CODLETRASUFIJOColumn
            {
                get { return this.columnaCODLETRASUFIJO; }
            }

            public DataColumn NUMPLACAColumn
            {
                get { return this.columnaNUMPLACA; }
            }

            public DataColumn CODORIENTACIONVIASECUNDARIAColumn
            {
                get { return this.columnaCODORIENTACIONVIASECUNDARIA; }
            }

            public DataColumn COMPLEMENTOColumn
            {
                get { return this.columnaCOMPLEMENTO; }
            }

            /// <summary>
            /// Equals Rows.Count. Deleted rows are counted until AcceptChanges; detached rows from
            /// NewDireccion_THRow are not.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid indexes run from 0 to Count - 1; outside that range the Rows collection throws
            /// IndexOutOfRangeException.
            /// </summary>
            public Direccion_THRow this[int index]
            {
                get { return (Direccion_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with all fourteen cells DBNull. The cast holds because NewRow
            /// builds rows through NewRowFromBuilder below.
            /// </summary>
            public Direccion_THRow NewDireccion_THRow()
            {
                return (Direccion_THRow)this.NewRow();
            }

            /// <summary>
            /// Attaches the row and marks it Added. Null throws ArgumentNullException, and a row
            /// already in a table throws ArgumentException.
            /// </summary>
            public void AddDireccion_THRow(Direccion_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so copies stay Direccion_THDataTable with its columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Direccion_THDataTable();
            }

            /// <summary>
            /// The only place where rows of this table are built, which is what makes the casts in
            /// the indexer and row constructor hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Direccion_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Direccion_THRow);
            }
        }

        public partial class Direccion_THRow : DataRow
        {
            /// <summary>
            /// Owning table, cached once so each property reaches its DataColumn without a lookup
            /// by name.
            /// </summary>
            private Direccion_THDataTable tabla;

            /// <summary>
            /// Internal: only NewRowFromBuilder creates these rows, and the builder has already
            /// bound the row to its table when Table is cast.
            /// </summary>
            internal Direccion_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Direccion_THDataTable)this.Table;
            }

            /// <summary>
            /// Setting CODDIRECCION = 120 stores 120m. Reading it from a fresh row unboxes DBNull
            /// and throws InvalidCastException.
            /// </summary>
            public decimal CODDIRECCION
            {
                get { return (decimal)this[this.tabla.CODDIRECCIONColumn]; }
                set { this[this.tabla.CODDIRECCIONColumn] = value; }
            }

            /// <summary>
            /// String properties cast the cell to string, so an unset value throws instead of
            /// returning null. The other string properties behave the same.
            /// </summary>
            public string CODTIPOVIAPRINCIPAL
            {
                get { return (string)this[this.tabla.CODTIPOVIAPRINCIPALColumn]; }
                set { this[this.tabla.CODTIPOVIAPRINCIPALColumn] = value; }
            }

            public decimal NUMVIAPRINCIPAL
            {
                get { return (decimal)this[this.tabla.NUMVIAPRINCIPALColumn]; }
                set { this[this.tabla.NUMVIAPRINCIPALColumn] = value; }
            }

            public string CODLETRAVIAPRINCIPAL
            {
                get { return (string)this[this.tabla.CODLETRAVIAPRINCIPALColumn]; }
                set { this[this.tabla.CODLETRAVIAPRINCIPALColumn] = value; }
            }

            public string CODPREFIJO
            {
                get { return (string)this[this.tabla.CODPREFIJOColumn]; }
                set { this[this.tabla.CODPREFIJOColumn] = value; }
            }

            public string CODLETRAPREFIJO
            {
                get { return (string)this[this.tabla.CODLETRAPREFIJOColumn]; }
                set { this[this.tabla.CODLETRAPREFIJOColumn] = value; }
            }

            public string CODORIENTACIONVIAPRINCIPAL
            {
                get { return (string)this[this.tabla.CODORIENTACIONVIAPRINCIPALColumn]; }
                set { this[this.tabla.CODORIENTACIONVIAPRINCIPALColumn] = value; }
            }

            /// <summary>
            /// A decimal, like NUMVIAPRINCIPAL and NUMPLACA. When a row may lack this value, check
            /// row.IsNull(table.NUMVIASECUNDARIAColumn) before reading it.
            /// </summary>
            public decimal NUMVIASECUNDARIA
            {
                get { return (decimal)this[this.tabla.NUMVIASECUNDARIAColumn]; }
                set { this[this.tabla.NUMVIASECUNDARIAColumn] = value; }
            }

            public string CODLETRAVIASECUNDARIA
            {
                get { return (string)this[this.tabla.CODLETRAVIASECUNDARIAColumn]; }
                set { this[this.tabla.CODLETRAVIASECUNDARIAColumn] = value; }
            }

            public string CODSUFIJO
            {
                get { return (string)this[this.tabla.CODSUFIJOColumn]; }
                set { this[this.tabla.CODSUFIJOColumn] = value; }
            }

            public string CODLETRASUFIJO
            {
                get { return (string)this[this.tabla.CODLETRASUFIJOColumn]; }
                set { this[this.tabla.CODLETRASUFIJOColumn] = value; }
            }

            public decimal NUMPLACA
            {
                get { return (decimal)this[this.tabla.NUMPLACAColumn]; }
                set { this[this.tabla.NUMPLACAColumn] = value; }
            }

            public string CODORIENTACIONVIASECUNDARIA
            {
                get { return (string)this[this.tabla.CODORIENTACIONVIASECUNDARIAColumn]; }
                set { this[this.tabla.CODORIENTACIONVIASECUNDARIAColumn] = value; }
            }

            /// <summary>
            /// The last column, at ordinal 13; it follows the same DBNull rule on read.
            /// </summary>
            public string COMPLEMENTO
            {
                get { return (string)this[this.tabla.COMPLEMENTOColumn]; }
                set { this[this.tabla.COMPLEMENTOColumn] = value; }
            }
        }
    }
}
