/*
 * Holds requests in memory as a typed DataSet with two tables. Peticion has one row per request
 * with its code, text, dates, type, state and report code, and PeticionArchivoDs has rows that
 * pair a request code with a file type and a format. The dataset constructor builds and registers
 * both tables, and each table constructor defines its columns. Each typed row reads and writes its
 * cells through the column references cached on its table. Rows come from NewPeticionRow or
 * NewPeticionArchivoDsRow, are filled through the typed properties and are then attached with the
 * matching Add method.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado PeticionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PeticionDs : DataSet
    {
        private PeticionDataTable tablaPeticion;
        private PeticionArchivoDsDataTable tablaPeticionArchivoDs;

        /// <summary>
        /// Both tables are added under distinct names because Tables.Add rejects a second table
        /// with the same name; the order of adding puts Peticion at index 0 and PeticionArchivoDs
        /// at index 1.
        /// </summary>
        public PeticionDs()
        {
            this.DataSetName = "PeticionDs";
            this.tablaPeticion = new PeticionDataTable();
            this.Tables.Add(this.tablaPeticion);
            this.tablaPeticionArchivoDs = new PeticionArchivoDsDataTable();
            this.Tables.Add(this.tablaPeticionArchivoDs);
        }

        public PeticionDataTable Peticion
        {
            get { return this.tablaPeticion; }
        }

        public PeticionArchivoDsDataTable PeticionArchivoDs
        {
            get { return this.tablaPeticionArchivoDs; }
        }

        [Serializable]
        public partial class PeticionDataTable : TypedTableBase<PeticionRow>
        {
            private DataColumn columnaCodPeticion;
            private DataColumn columnaPeticion;
            private DataColumn columnaFecha;
            private DataColumn columnaPeticionTipo;
            private DataColumn columnaEstado;
            private DataColumn columnaEstadoDescripcion;
            private DataColumn columnaEstadoFecha;
            private DataColumn columnaCodReporte;
            private DataColumn columnaIntegracionServicios;

            /// <summary>
            /// Nine columns with default settings: each accepts DBNull, and no primary key is set,
            /// so two rows may hold the same CodPeticion.
            /// </summary>
            public PeticionDataTable()
            {
                this.TableName = "Peticion";
                // CodPeticion is decimal here and in PeticionArchivoDs, so codes from the two
                // tables compare directly; the constructor adds no DataRelation, so matching rows
                // are found by value.
                this.columnaCodPeticion = new DataColumn("CodPeticion", typeof(decimal));
                this.Columns.Add(this.columnaCodPeticion);
                this.columnaPeticion = new DataColumn("Peticion", typeof(string));
                this.Columns.Add(this.columnaPeticion);
                // Fecha and EstadoFecha are separate DateTime columns, and neither has a default
                // value, so each must be set explicitly.
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaPeticionTipo = new DataColumn("PeticionTipo", typeof(string));
                this.Columns.Add(this.columnaPeticionTipo);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaEstadoDescripcion = new DataColumn("EstadoDescripcion", typeof(string));
                this.Columns.Add(this.columnaEstadoDescripcion);
                this.columnaEstadoFecha = new DataColumn("EstadoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaEstadoFecha);
                this.columnaCodReporte = new DataColumn("CodReporte", typeof(decimal));
                this.Columns.Add(this.columnaCodReporte);
                this.columnaIntegracionServicios = new DataColumn("IntegracionServicios", typeof(string));
                this.Columns.Add(this.columnaIntegracionServicios);
            }

            /// <summary>
            /// Deserialization constructor; it leaves restoring the table entirely to the base
            /// class.
            /// </summary>
            protected PeticionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodPeticionColumn
            {
                get { return this.columnaCodPeticion; }
            }

            public DataColumn PeticionColumn
            {
                get { return this.columnaPeticion; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn PeticionTipoColumn
            {
                get { return this.columnaPeticionTipo; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn EstadoDescripcionColumn
            {
                get { return this.columnaEstadoDescripcion; }
            }

            public DataColumn EstadoFechaColumn
            {
                get { return this.columnaEstadoFecha; }
            }

            public DataColumn CodReporteColumn
            {
                get { return this.columnaCodReporte; }
            }

            public DataColumn IntegracionServiciosColumn
            {
                get { return this.columnaIntegracionServicios; }
            }

            /// <summary>
            /// Counts rows in every state, so rows marked Deleted remain counted until
            /// AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index outside 0..Count-1 throws; the cast holds because NewRowFromBuilder only
            /// builds PeticionRow instances.
            /// </summary>
            public PeticionRow this[int index]
            {
                get { return (PeticionRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached and all nine cells are DBNull, so reading any typed property
            /// before setting it throws InvalidCastException.
            /// </summary>
            public PeticionRow NewPeticionRow()
            {
                return (PeticionRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row is already in this table or came from another table's
            /// NewRow, so rows for this table come from NewPeticionRow.
            /// </summary>
            public void AddPeticionRow(PeticionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Makes Clone and Copy return a PeticionDataTable rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PeticionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PeticionRow(builder);
            }

            /// <summary>
            /// Tells the base DataTable which row type this table holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(PeticionRow);
            }
        }

        public partial class PeticionRow : DataRow
        {
            /// <summary>
            /// Cached typed table, used by every property to reach its DataColumn.
            /// </summary>
            private PeticionDataTable tabla;

            /// <summary>
            /// The builder has already linked the row to its table, so Table can be cast and cached
            /// even while the row is detached.
            /// </summary>
            internal PeticionRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PeticionDataTable)this.Table;
            }

            /// <summary>
            /// Unboxing as decimal throws InvalidCastException when the cell is DBNull; call
            /// IsNull(CodPeticionColumn) first on rows that may lack a value.
            /// </summary>
            public decimal CodPeticion
            {
                get { return (decimal)this[this.tabla.CodPeticionColumn]; }
                set { this[this.tabla.CodPeticionColumn] = value; }
            }

            public string Peticion
            {
                get { return (string)this[this.tabla.PeticionColumn]; }
                set { this[this.tabla.PeticionColumn] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string PeticionTipo
            {
                get { return (string)this[this.tabla.PeticionTipoColumn]; }
                set { this[this.tabla.PeticionTipoColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string EstadoDescripcion
            {
                get { return (string)this[this.tabla.EstadoDescripcionColumn]; }
                set { this[this.tabla.EstadoDescripcionColumn] = value; }
            }

            public DateTime EstadoFecha
            {
                get { return (DateTime)this[this.tabla.EstadoFechaColumn]; }
                set { this[this.tabla.EstadoFechaColumn] = value; }
            }

            /// <summary>
            /// Same DBNull rule as CodPeticion: a row from NewPeticionRow with only CodPeticion and
            /// Peticion set throws when CodReporte is read.
            /// </summary>
            public decimal CodReporte
            {
                get { return (decimal)this[this.tabla.CodReporteColumn]; }
                set { this[this.tabla.CodReporteColumn] = value; }
            }

            public string IntegracionServicios
            {
                get { return (string)this[this.tabla.IntegracionServiciosColumn]; }
                set { this[this.tabla.IntegracionServiciosColumn] = value; }
            }
        }

        [Serializable]
        public partial class PeticionArchivoDsDataTable : TypedTableBase<PeticionArchivoDsRow>
        {
            /// <summary>
            /// These column objects belong to this table alone, separate from those in
            /// PeticionDataTable, even where the name CodPeticion repeats.
            /// </summary>
            private DataColumn columnaCodPeticion;
            private DataColumn columnaTipoArchivo;
            private DataColumn columnaFormato;

            /// <summary>
            /// All columns accept DBNull and no key is set, so one request code can repeat: two
            /// rows with CodPeticion 7 and different TipoArchivo values are both accepted.
            /// </summary>
            public PeticionArchivoDsDataTable()
            {
                this.TableName = "PeticionArchivoDs";
                this.columnaCodPeticion = new DataColumn("CodPeticion", typeof(decimal));
                this.Columns.Add(this.columnaCodPeticion);
                this.columnaTipoArchivo = new DataColumn("TipoArchivo", typeof(string));
                this.Columns.Add(this.columnaTipoArchivo);
                this.columnaFormato = new DataColumn("Formato", typeof(string));
                this.Columns.Add(this.columnaFormato);
            }

            /// <summary>
            /// Deserialization constructor; restoring the table is left to the base class.
            /// </summary>
            protected PeticionArchivoDsDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodPeticionColumn
            {
                get { return this.columnaCodPeticion; }
            }

            public DataColumn TipoArchivoColumn
            {
                get { return this.columnaTipoArchivo; }
            }

            public DataColumn FormatoColumn
            {
                get { return this.columnaFormato; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public PeticionArchivoDsRow this[int index]
            {
                get { return (PeticionArchivoDsRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast succeeds because NewRowFromBuilder returns a PeticionArchivoDsRow; the row
            /// stays detached, with all three cells DBNull, until AddPeticionArchivoDsRow.
            /// </summary>
            public PeticionArchivoDsRow NewPeticionArchivoDsRow()
            {
                return (PeticionArchivoDsRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add rejects a row that belongs to another table, such as one made by
            /// NewPeticionRow.
            /// </summary>
            public void AddPeticionArchivoDsRow(PeticionArchivoDsRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Makes Clone and Copy return a PeticionArchivoDsDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PeticionArchivoDsDataTable();
            }

            /// <summary>
            /// Makes NewRow build PeticionArchivoDsRow objects, which the typed indexer and
            /// NewPeticionArchivoDsRow rely on for their casts.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PeticionArchivoDsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PeticionArchivoDsRow);
            }
        }

        public partial class PeticionArchivoDsRow : DataRow
        {
            /// <summary>
            /// Cached typed table through which each property reaches its column.
            /// </summary>
            private PeticionArchivoDsDataTable tabla;

            internal PeticionArchivoDsRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PeticionArchivoDsDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException when CodPeticion is DBNull, as in PeticionRow.
            /// </summary>
            public decimal CodPeticion
            {
                get { return (decimal)this[this.tabla.CodPeticionColumn]; }
                set { this[this.tabla.CodPeticionColumn] = value; }
            }

            public string TipoArchivo
            {
                get { return (string)this[this.tabla.TipoArchivoColumn]; }
                set { this[this.tabla.TipoArchivoColumn] = value; }
            }

            /// <summary>
            /// Like the other string getters, Formato throws on a DBNull cell instead of returning
            /// null.
            /// </summary>
            public string Formato
            {
                get { return (string)this[this.tabla.FormatoColumn]; }
                set { this[this.tabla.FormatoColumn] = value; }
            }
        }
    }
}
