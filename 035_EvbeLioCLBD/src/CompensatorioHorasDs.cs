/*
 * Declares a typed DataSet with four tables: COMPENSATORIOPRIORIDAD_TCL with a decimal PRIORIDAD
 * column; COMPENSATORIOCARGOEMPRESA_TCL and COMPENSATORIOVINCULACION_TCL, which share a string
 * LIMITEHORAS and a decimal CODEMPLEADO column; and COMPENSATORIOPRIORIDAD_TCL_FILTRO with no
 * columns. The DataSet constructor creates each table and adds it to Tables, and the properties
 * return those same instances. Every table stores its DataColumn objects in fields, creates its
 * own row class through NewRowFromBuilder and keeps its type through CreateInstance. Each row
 * caches its table and accesses values through the cached columns, with Is...Null and Set...Null
 * helpers for each column.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CompensatorioHorasDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CompensatorioHorasDs : DataSet
    {
        /// <summary>
        /// These fields are assigned once in the constructor; the four properties below return them
        /// directly instead of looking tables up in Tables by name.
        /// </summary>
        private COMPENSATORIOPRIORIDAD_TCLDataTable tablaCOMPENSATORIOPRIORIDAD_TCL;
        private COMPENSATORIOCARGOEMPRESA_TCLDataTable tablaCOMPENSATORIOCARGOEMPRESA_TCL;
        private COMPENSATORIOVINCULACION_TCLDataTable tablaCOMPENSATORIOVINCULACION_TCL;
        private COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable tablaCOMPENSATORIOPRIORIDAD_TCL_FILTRO;

        public CompensatorioHorasDs()
        {
            this.DataSetName = "CompensatorioHorasDs";
            // The tables are added in the order COMPENSATORIOPRIORIDAD_TCL,
            // COMPENSATORIOCARGOEMPRESA_TCL, COMPENSATORIOVINCULACION_TCL,
            // COMPENSATORIOPRIORIDAD_TCL_FILTRO, so Tables[0] to Tables[3] follow that order; the
            // four names differ, as Tables.Add requires.
            this.tablaCOMPENSATORIOPRIORIDAD_TCL = new COMPENSATORIOPRIORIDAD_TCLDataTable();
            this.Tables.Add(this.tablaCOMPENSATORIOPRIORIDAD_TCL);
            this.tablaCOMPENSATORIOCARGOEMPRESA_TCL = new COMPENSATORIOCARGOEMPRESA_TCLDataTable();
            this.Tables.Add(this.tablaCOMPENSATORIOCARGOEMPRESA_TCL);
            this.tablaCOMPENSATORIOVINCULACION_TCL = new COMPENSATORIOVINCULACION_TCLDataTable();
            this.Tables.Add(this.tablaCOMPENSATORIOVINCULACION_TCL);
            this.tablaCOMPENSATORIOPRIORIDAD_TCL_FILTRO = new COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable();
            this.Tables.Add(this.tablaCOMPENSATORIOPRIORIDAD_TCL_FILTRO);
        }

        public COMPENSATORIOPRIORIDAD_TCLDataTable COMPENSATORIOPRIORIDAD_TCL
        {
            get { return this.tablaCOMPENSATORIOPRIORIDAD_TCL; }
        }

        public COMPENSATORIOCARGOEMPRESA_TCLDataTable COMPENSATORIOCARGOEMPRESA_TCL
        {
            get { return this.tablaCOMPENSATORIOCARGOEMPRESA_TCL; }
        }

        public COMPENSATORIOVINCULACION_TCLDataTable COMPENSATORIOVINCULACION_TCL
        {
            get { return this.tablaCOMPENSATORIOVINCULACION_TCL; }
        }

        public COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable COMPENSATORIOPRIORIDAD_TCL_FILTRO
        {
            get { return this.tablaCOMPENSATORIOPRIORIDAD_TCL_FILTRO; }
        }

        [Serializable]
        public partial class COMPENSATORIOPRIORIDAD_TCLDataTable : TypedTableBase<COMPENSATORIOPRIORIDAD_TCLRow>
        {
            /// <summary>
            /// This is the column object added to Columns and used by every accessor of
            /// COMPENSATORIOPRIORIDAD_TCLRow.
            /// </summary>
            private DataColumn columnaPRIORIDAD;

            public COMPENSATORIOPRIORIDAD_TCLDataTable()
            {
                this.TableName = "COMPENSATORIOPRIORIDAD_TCL";
                this.columnaPRIORIDAD = new DataColumn("PRIORIDAD", typeof(decimal));
                this.Columns.Add(this.columnaPRIORIDAD);
            }

            /// <summary>
            /// Used for deserialization; restoring is done by the DataTable base.
            /// </summary>
            protected COMPENSATORIOPRIORIDAD_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PRIORIDADColumn
            {
                get { return this.columnaPRIORIDAD; }
            }

            /// <summary>
            /// Counts all entries in Rows, so rows deleted but not yet accepted are included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position; an index outside 0 to Count - 1 makes
            /// DataRowCollection throw.
            /// </summary>
            public COMPENSATORIOPRIORIDAD_TCLRow this[int index]
            {
                get { return (COMPENSATORIOPRIORIDAD_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// New rows start with PRIORIDAD as DBNull and stay detached until
            /// AddCOMPENSATORIOPRIORIDAD_TCLRow is called.
            /// </summary>
            public COMPENSATORIOPRIORIDAD_TCLRow NewCOMPENSATORIOPRIORIDAD_TCLRow()
            {
                return (COMPENSATORIOPRIORIDAD_TCLRow)this.NewRow();
            }

            public void AddCOMPENSATORIOPRIORIDAD_TCLRow(COMPENSATORIOPRIORIDAD_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable's Clone and Copy go through this override, so a copy is still a
            /// COMPENSATORIOPRIORIDAD_TCLDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new COMPENSATORIOPRIORIDAD_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row made by NewRow comes from here, which is why the casts to
                // COMPENSATORIOPRIORIDAD_TCLRow succeed.
                return new COMPENSATORIOPRIORIDAD_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(COMPENSATORIOPRIORIDAD_TCLRow);
            }
        }

        public partial class COMPENSATORIOPRIORIDAD_TCLRow : DataRow
        {
            /// <summary>
            /// Cached from this.Table at construction and used to reach PRIORIDADColumn.
            /// </summary>
            private COMPENSATORIOPRIORIDAD_TCLDataTable tabla;

            internal COMPENSATORIOPRIORIDAD_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (COMPENSATORIOPRIORIDAD_TCLDataTable)this.Table;
            }

            public decimal PRIORIDAD
            {
                // Unboxing DBNull throws InvalidCastException, so test IsPRIORIDADNull before
                // reading.
                get { return (decimal)this[this.tabla.PRIORIDADColumn]; }
                set { this[this.tabla.PRIORIDADColumn] = value; }
            }

            public bool IsPRIORIDADNull()
            {
                return this.IsNull(this.tabla.PRIORIDADColumn);
            }

            public void SetPRIORIDADNull()
            {
                // Stores DBNull.Value; IsPRIORIDADNull then returns true until a decimal is
                // written.
                this[this.tabla.PRIORIDADColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class COMPENSATORIOCARGOEMPRESA_TCLDataTable : TypedTableBase<COMPENSATORIOCARGOEMPRESA_TCLRow>
        {
            /// <summary>
            /// LIMITEHORAS is stored as a string and CODEMPLEADO as a decimal; they are added in
            /// that order, so ItemArray is LIMITEHORAS at 0 and CODEMPLEADO at 1.
            /// </summary>
            private DataColumn columnaLIMITEHORAS;
            private DataColumn columnaCODEMPLEADO;

            public COMPENSATORIOCARGOEMPRESA_TCLDataTable()
            {
                this.TableName = "COMPENSATORIOCARGOEMPRESA_TCL";
                this.columnaLIMITEHORAS = new DataColumn("LIMITEHORAS", typeof(string));
                this.Columns.Add(this.columnaLIMITEHORAS);
                this.columnaCODEMPLEADO = new DataColumn("CODEMPLEADO", typeof(decimal));
                this.Columns.Add(this.columnaCODEMPLEADO);
            }

            /// <summary>
            /// The deserialization constructor; all restoring happens in the DataTable base.
            /// </summary>
            protected COMPENSATORIOCARGOEMPRESA_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn LIMITEHORASColumn
            {
                get { return this.columnaLIMITEHORAS; }
            }

            public DataColumn CODEMPLEADOColumn
            {
                get { return this.columnaCODEMPLEADO; }
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position; positions run from 0 to Count - 1.
            /// </summary>
            public COMPENSATORIOCARGOEMPRESA_TCLRow this[int index]
            {
                get { return (COMPENSATORIOCARGOEMPRESA_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Both columns of the new row are DBNull until assigned, and the row is not in the
            /// table until it is added.
            /// </summary>
            public COMPENSATORIOCARGOEMPRESA_TCLRow NewCOMPENSATORIOCARGOEMPRESA_TCLRow()
            {
                return (COMPENSATORIOCARGOEMPRESA_TCLRow)this.NewRow();
            }

            /// <summary>
            /// A row created by COMPENSATORIOVINCULACION_TCLDataTable is rejected here even though
            /// the columns match, because Rows.Add throws for a row that belongs to another table.
            /// </summary>
            public void AddCOMPENSATORIOCARGOEMPRESA_TCLRow(COMPENSATORIOCARGOEMPRESA_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy build the new table here, keeping the typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new COMPENSATORIOCARGOEMPRESA_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // The row factory used by NewRow; it is the only source of
                // COMPENSATORIOCARGOEMPRESA_TCLRow instances.
                return new COMPENSATORIOCARGOEMPRESA_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(COMPENSATORIOCARGOEMPRESA_TCLRow);
            }
        }

        public partial class COMPENSATORIOCARGOEMPRESA_TCLRow : DataRow
        {
            private COMPENSATORIOCARGOEMPRESA_TCLDataTable tabla;

            internal COMPENSATORIOCARGOEMPRESA_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // The cast holds because only this table's NewRowFromBuilder constructs these
                // rows.
                this.tabla = (COMPENSATORIOCARGOEMPRESA_TCLDataTable)this.Table;
            }

            public string LIMITEHORAS
            {
                // Any text is accepted because the column is string-typed; a caller that needs a
                // numeric limit must parse it, and a DBNull value makes this cast throw.
                get { return (string)this[this.tabla.LIMITEHORASColumn]; }
                set { this[this.tabla.LIMITEHORASColumn] = value; }
            }

            public decimal CODEMPLEADO
            {
                // Throws InvalidCastException while CODEMPLEADO is DBNull; check IsCODEMPLEADONull
                // first.
                get { return (decimal)this[this.tabla.CODEMPLEADOColumn]; }
                set { this[this.tabla.CODEMPLEADOColumn] = value; }
            }

            public bool IsLIMITEHORASNull()
            {
                return this.IsNull(this.tabla.LIMITEHORASColumn);
            }

            public void SetLIMITEHORASNull()
            {
                // Clears LIMITEHORAS to DBNull, which is different from storing an empty string.
                this[this.tabla.LIMITEHORASColumn] = DBNull.Value;
            }

            public bool IsCODEMPLEADONull()
            {
                return this.IsNull(this.tabla.CODEMPLEADOColumn);
            }

            public void SetCODEMPLEADONull()
            {
                this[this.tabla.CODEMPLEADOColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class COMPENSATORIOVINCULACION_TCLDataTable : TypedTableBase<COMPENSATORIOVINCULACION_TCLRow>
        {
            /// <summary>
            /// Same two columns as COMPENSATORIOCARGOEMPRESA_TCL, but a separate class and table
            /// name, so the rows and DataColumn objects of one cannot be used with the other.
            /// </summary>
            private DataColumn columnaLIMITEHORAS;
            private DataColumn columnaCODEMPLEADO;

            public COMPENSATORIOVINCULACION_TCLDataTable()
            {
                this.TableName = "COMPENSATORIOVINCULACION_TCL";
                this.columnaLIMITEHORAS = new DataColumn("LIMITEHORAS", typeof(string));
                this.Columns.Add(this.columnaLIMITEHORAS);
                this.columnaCODEMPLEADO = new DataColumn("CODEMPLEADO", typeof(decimal));
                this.Columns.Add(this.columnaCODEMPLEADO);
            }

            /// <summary>
            /// Used when the table is deserialized; the base constructor restores it from info.
            /// </summary>
            protected COMPENSATORIOVINCULACION_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn LIMITEHORASColumn
            {
                get { return this.columnaLIMITEHORAS; }
            }

            public DataColumn CODEMPLEADOColumn
            {
                get { return this.columnaCODEMPLEADO; }
            }

            /// <summary>
            /// Counts every entry in Rows, deleted but unaccepted rows included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws from DataRowCollection for an index below 0 or at or above Count.
            /// </summary>
            public COMPENSATORIOVINCULACION_TCLRow this[int index]
            {
                get { return (COMPENSATORIOVINCULACION_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with LIMITEHORAS and CODEMPLEADO as DBNull.
            /// </summary>
            public COMPENSATORIOVINCULACION_TCLRow NewCOMPENSATORIOVINCULACION_TCLRow()
            {
                return (COMPENSATORIOVINCULACION_TCLRow)this.NewRow();
            }

            public void AddCOMPENSATORIOVINCULACION_TCLRow(COMPENSATORIOVINCULACION_TCLRow row)
            {
                // Throws for a null row or one already attached to a table, including a row made
                // by COMPENSATORIOCARGOEMPRESA_TCLDataTable.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps Clone and Copy results typed as COMPENSATORIOVINCULACION_TCLDataTable.
                return new COMPENSATORIOVINCULACION_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // NewRow goes through here, which makes the casts to
                // COMPENSATORIOVINCULACION_TCLRow valid.
                return new COMPENSATORIOVINCULACION_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(COMPENSATORIOVINCULACION_TCLRow);
            }
        }

        public partial class COMPENSATORIOVINCULACION_TCLRow : DataRow
        {
            private COMPENSATORIOVINCULACION_TCLDataTable tabla;

            internal COMPENSATORIOVINCULACION_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // The cached table gives the accessors direct access to LIMITEHORASColumn and
                // CODEMPLEADOColumn.
                this.tabla = (COMPENSATORIOVINCULACION_TCLDataTable)this.Table;
            }

            public string LIMITEHORAS
            {
                // Returns the stored text as is, an empty string included; DBNull makes the cast
                // throw, so test IsLIMITEHORASNull first.
                get { return (string)this[this.tabla.LIMITEHORASColumn]; }
                set { this[this.tabla.LIMITEHORASColumn] = value; }
            }

            public decimal CODEMPLEADO
            {
                // Unboxing throws when CODEMPLEADO is DBNull.
                get { return (decimal)this[this.tabla.CODEMPLEADOColumn]; }
                set { this[this.tabla.CODEMPLEADOColumn] = value; }
            }

            public bool IsLIMITEHORASNull()
            {
                return this.IsNull(this.tabla.LIMITEHORASColumn);
            }

            public void SetLIMITEHORASNull()
            {
                this[this.tabla.LIMITEHORASColumn] = DBNull.Value;
            }

            public bool IsCODEMPLEADONull()
            {
                return this.IsNull(this.tabla.CODEMPLEADOColumn);
            }

            public void SetCODEMPLEADONull()
            {
                // Stores DBNull.Value; IsCODEMPLEADONull then returns true until a decimal is
                // written.
                this[this.tabla.CODEMPLEADOColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable : TypedTableBase<COMPENSATORIOPRIORIDAD_TCL_FILTRORow>
        {

            /// <summary>
            /// Declares no columns, so its rows expose no typed values and the table holds only
            /// what a caller adds to Columns.
            /// </summary>
            public COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable()
            {
                this.TableName = "COMPENSATORIOPRIORIDAD_TCL_FILTRO";
            }

            protected COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes deleted rows that AcceptChanges has not yet removed.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public COMPENSATORIOPRIORIDAD_TCL_FILTRORow this[int index]
            {
                get { return (COMPENSATORIOPRIORIDAD_TCL_FILTRORow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row stays detached until AddCOMPENSATORIOPRIORIDAD_TCL_FILTRORow adds it.
            /// </summary>
            public COMPENSATORIOPRIORIDAD_TCL_FILTRORow NewCOMPENSATORIOPRIORIDAD_TCL_FILTRORow()
            {
                return (COMPENSATORIOPRIORIDAD_TCL_FILTRORow)this.NewRow();
            }

            public void AddCOMPENSATORIOPRIORIDAD_TCL_FILTRORow(COMPENSATORIOPRIORIDAD_TCL_FILTRORow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy create the new table here, so it keeps this class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Makes NewRow return this row type, so the typed casts above succeed.
                return new COMPENSATORIOPRIORIDAD_TCL_FILTRORow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(COMPENSATORIOPRIORIDAD_TCL_FILTRORow);
            }
        }

        public partial class COMPENSATORIOPRIORIDAD_TCL_FILTRORow : DataRow
        {
            private COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable tabla;

            internal COMPENSATORIOPRIORIDAD_TCL_FILTRORow(DataRowBuilder rb) : base(rb)
            {
                // Stores the owning table, taken from this.Table and cast to its typed class.
                this.tabla = (COMPENSATORIOPRIORIDAD_TCL_FILTRODataTable)this.Table;
            }
        }
    }
}
