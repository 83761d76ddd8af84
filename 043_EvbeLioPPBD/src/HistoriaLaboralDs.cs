/*
 * Defines an in-memory typed DataSet holding one table of employment-history rows, each with
 * twenty columns, plus typed row accessors. The DataSet constructor builds the table. The table
 * constructor creates and registers each DataColumn and keeps a field for each one. The row class
 * reads and writes cells through those same column objects, which it reaches through its cached
 * owning table. Rows are created detached by NewHistoriaLaboral_TPPRow and join the table only
 * through AddHistoriaLaboral_TPPRow. Cells that may hold DBNull must be checked with an Is…Null
 * method or DataRow.IsNull before a typed getter reads them.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado HistoriaLaboralDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que HistoriaLaboralBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class HistoriaLaboralDs : DataSet
    {
        /// <summary>
        /// Built once in the constructor and also placed in Tables, so this field, the property and
        /// Tables["HistoriaLaboral_TPP"] are one and the same object.
        /// </summary>
        private HistoriaLaboral_TPPDataTable tablaHistoriaLaboral_TPP;

        public HistoriaLaboralDs()
        {
            // XML serialization of the DataSet uses DataSetName as the root element name and
            // TableName for the row elements. DataAdapter.Fill with a table name targets this
            // table only when that name matches, so renaming either one changes where data lands.
            this.DataSetName = "HistoriaLaboralDs";
            this.tablaHistoriaLaboral_TPP = new HistoriaLaboral_TPPDataTable();
            this.Tables.Add(this.tablaHistoriaLaboral_TPP);
        }

        /// <summary>
        /// Returns the stored field directly rather than looking the table up by name in Tables.
        /// </summary>
        public HistoriaLaboral_TPPDataTable HistoriaLaboral_TPP
        {
            get { return this.tablaHistoriaLaboral_TPP; }
        }

        [Serializable]
        public partial class HistoriaLaboral_TPPDataTable : TypedTableBase<HistoriaLaboral_TPPRow>
        {
            /// <summary>
            /// Each column field is assigned once in the constructor and exposed read-only through
            /// its …Column property. Row accessors index cells by these objects, so a column
            /// removed from Columns would make those accessors throw ArgumentException.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaConsecutivo;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCargo;
            private DataColumn columnaDependencia;
            private DataColumn columnaEmpresa;
            private DataColumn columnaCodOcupacionTipo;
            private DataColumn columnaCodDedicacionLaboral;
            private DataColumn columnaCodCausaRetiro;
            private DataColumn columnaTiempoEfectivo;
            private DataColumn columnaCodMedidaTiempo;
            private DataColumn columnaEmpresaTipo;
            private DataColumn columnaCodCiudad;
            private DataColumn columnaDireccion;
            private DataColumn columnaEMail;
            private DataColumn columnaTelefono;
            private DataColumn columnaNombrecontacto;
            private DataColumn columnaTelefonocontacto;
            private DataColumn columnaOBS;

            public HistoriaLaboral_TPPDataTable()
            {
                // Columns are added in this order, so ordinal 0 is CodEmpleado and ordinal 19 is
                // OBS, and any code that reads cells by position relies on it. No column sets
                // AllowDBNull to false and no primary key is declared. Every cell therefore
                // accepts DBNull, duplicate CodEmpleado/Consecutivo pairs are accepted, and
                // Rows.Find throws MissingPrimaryKeyException.
                this.TableName = "HistoriaLaboral_TPP";
                // Code columns and TiempoEfectivo are decimal, FechaIni and FechaFin are DateTime,
                // and the rest are strings. A value of another type assigned to a cell is
                // converted to the column type, or the assignment throws ArgumentException.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaConsecutivo = new DataColumn("Consecutivo", typeof(decimal));
                this.Columns.Add(this.columnaConsecutivo);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaCargo = new DataColumn("Cargo", typeof(string));
                this.Columns.Add(this.columnaCargo);
                this.columnaDependencia = new DataColumn("Dependencia", typeof(string));
                this.Columns.Add(this.columnaDependencia);
                this.columnaEmpresa = new DataColumn("Empresa", typeof(string));
                this.Columns.Add(this.columnaEmpresa);
                this.columnaCodOcupacionTipo = new DataColumn("CodOcupacionTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodOcupacionTipo);
                this.columnaCodDedicacionLaboral = new DataColumn("CodDedicacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodDedicacionLaboral);
                this.columnaCodCausaRetiro = new DataColumn("CodCausaRetiro", typeof(decimal));
                this.Columns.Add(this.columnaCodCausaRetiro);
                this.columnaTiempoEfectivo = new DataColumn("TiempoEfectivo", typeof(decimal));
                this.Columns.Add(this.columnaTiempoEfectivo);
                this.columnaCodMedidaTiempo = new DataColumn("CodMedidaTiempo", typeof(decimal));
                this.Columns.Add(this.columnaCodMedidaTiempo);
                this.columnaEmpresaTipo = new DataColumn("EmpresaTipo", typeof(string));
                this.Columns.Add(this.columnaEmpresaTipo);
                this.columnaCodCiudad = new DataColumn("CodCiudad", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudad);
                this.columnaDireccion = new DataColumn("Direccion", typeof(string));
                this.Columns.Add(this.columnaDireccion);
                this.columnaEMail = new DataColumn("EMail", typeof(string));
                this.Columns.Add(this.columnaEMail);
                this.columnaTelefono = new DataColumn("Telefono", typeof(string));
                this.Columns.Add(this.columnaTelefono);
                this.columnaNombrecontacto = new DataColumn("Nombrecontacto", typeof(string));
                this.Columns.Add(this.columnaNombrecontacto);
                this.columnaTelefonocontacto = new DataColumn("Telefonocontacto", typeof(string));
                this.Columns.Add(this.columnaTelefonocontacto);
                this.columnaOBS = new DataColumn("OBS", typeof(string));
                this.Columns.Add(this.columnaOBS);
            }

            /// <summary>
            /// Deserialization constructor: it hands the serialized state to the base DataTable
            /// constructor and adds nothing of its own.
            /// </summary>
            protected HistoriaLaboral_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each …Column getter returns the same DataColumn instance every time. The row class
            /// indexes through these instances instead of resolving a column name on each access.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn ConsecutivoColumn
            {
                get { return this.columnaConsecutivo; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn CargoColumn
            {
                get { return this.columnaCargo; }
            }

            public DataColumn DependenciaColumn
            {
                get { return this.columnaDependencia; }
            }

            public DataColumn EmpresaColumn
            {
                get { return this.columnaEmpresa; }
            }

            public DataColumn CodOcupacionTipoColumn
            {
                get { return this.columnaCodOcupacionTipo; }
            }

            public DataColumn CodDedicacionLaboralColumn
            {
                get { return this.columnaCodDedicacionLaboral; }
            }

            public DataColumn CodCausaRetiroColumn
            {
                get { return this.columnaCodCausaRetiro; }
            }

            public DataColumn TiempoEfectivoColumn
            {
                get { return this.columnaTiempoEfectivo; }
            }

            public DataColumn CodMedidaTiempoColumn
            {
                get { return this.columnaCodMedidaTiempo; }
            }

            public DataColumn EmpresaTipoColumn
            {
                get { return this.columnaEmpresaTipo; }
            }

            public DataColumn CodCiudadColumn
            {
                get { return this.columnaCodCiudad; }
            }

            public DataColumn DireccionColumn
            {
                get { return this.columnaDireccion; }
            }

            public DataColumn EMailColumn
            {
                get { return this.columnaEMail; }
            }

            public DataColumn TelefonoColumn
            {
                get { return this.columnaTelefono; }
            }

            public DataColumn NombrecontactoColumn
            {
                get { return this.columnaNombrecontacto; }
            }

            public DataColumn TelefonocontactoColumn
            {
                get { return this.columnaTelefonocontacto; }
            }

            public DataColumn OBSColumn
            {
                get { return this.columnaOBS; }
            }

            /// <summary>
            /// Rows.Count counts every row in Rows whatever its RowState. A row marked Deleted
            /// still counts until AcceptChanges removes it, while a detached row from
            /// NewHistoriaLaboral_TPPRow does not count.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the untyped row from Rows; an index outside 0..Count-1 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public HistoriaLaboral_TPPRow this[int index]
            {
                get { return (HistoriaLaboral_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// The base NewRow builds the row through NewRowFromBuilder below, so the cast
            /// succeeds. No column has a DefaultValue, so every cell of the new row starts as
            /// DBNull, and the row stays Detached until it is added.
            /// </summary>
            public HistoriaLaboral_TPPRow NewHistoriaLaboral_TPPRow()
            {
                return (HistoriaLaboral_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Attaches the row with RowState Added. A row that belongs to another table, or one
            /// already in this table, makes Rows.Add throw ArgumentException.
            /// </summary>
            public void AddHistoriaLaboral_TPPRow(HistoriaLaboral_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable.Clone and Copy call this to create the new table, so a clone is of this
            /// typed class and has its own column fields.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new HistoriaLaboral_TPPDataTable();
            }

            /// <summary>
            /// Rows the base class creates, as NewRow does, come from here, which keeps the typed
            /// casts in the indexer and in NewHistoriaLaboral_TPPRow valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HistoriaLaboral_TPPRow(builder);
            }

            /// <summary>
            /// Reports the row class to the DataTable base; it names the same class that
            /// NewRowFromBuilder constructs.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(HistoriaLaboral_TPPRow);
            }
        }

        public partial class HistoriaLaboral_TPPRow : DataRow
        {
            /// <summary>
            /// Cached owning table, so each accessor can reach the typed column fields without
            /// casting Table on every call.
            /// </summary>
            private HistoriaLaboral_TPPDataTable tabla;

            internal HistoriaLaboral_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // The builder has already bound the row to its table, so Table is set when this
                // cast runs, even though the row is not yet in Rows.
                this.tabla = (HistoriaLaboral_TPPDataTable)this.Table;
            }

            /// <summary>
            /// The getter casts the stored object. A cell holding DBNull, as every cell of a fresh
            /// row does, makes the cast throw InvalidCastException, so test with
            /// IsNull(tabla.CodEmpleadoColumn) when the value may be missing.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                // The setter stores through the column object. On an attached Unchanged row this
                // moves RowState to Modified, while an Added row stays Added.
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Consecutivo
            {
                get { return (decimal)this[this.tabla.ConsecutivoColumn]; }
                set { this[this.tabla.ConsecutivoColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// FechaFin may hold DBNull, in which case this getter throws; call IsFechaFinNull
            /// first.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            /// <summary>
            /// String getters also cast directly, so a DBNull cell throws InvalidCastException
            /// instead of returning null or an empty string; IsDependenciaNull guards this one.
            /// </summary>
            public string Cargo
            {
                get { return (string)this[this.tabla.CargoColumn]; }
                set { this[this.tabla.CargoColumn] = value; }
            }

            public string Dependencia
            {
                get { return (string)this[this.tabla.DependenciaColumn]; }
                set { this[this.tabla.DependenciaColumn] = value; }
            }

            public string Empresa
            {
                get { return (string)this[this.tabla.EmpresaColumn]; }
                set { this[this.tabla.EmpresaColumn] = value; }
            }

            public decimal CodOcupacionTipo
            {
                get { return (decimal)this[this.tabla.CodOcupacionTipoColumn]; }
                set { this[this.tabla.CodOcupacionTipoColumn] = value; }
            }

            public decimal CodDedicacionLaboral
            {
                get { return (decimal)this[this.tabla.CodDedicacionLaboralColumn]; }
                set { this[this.tabla.CodDedicacionLaboralColumn] = value; }
            }

            public decimal CodCausaRetiro
            {
                get { return (decimal)this[this.tabla.CodCausaRetiroColumn]; }
                set { this[this.tabla.CodCausaRetiroColumn] = value; }
            }

            /// <summary>
            /// A decimal cannot hold DBNull, so reading TiempoEfectivo on a row where it was never
            /// set throws; IsTiempoEfectivoNull is the check.
            /// </summary>
            public decimal TiempoEfectivo
            {
                get { return (decimal)this[this.tabla.TiempoEfectivoColumn]; }
                set { this[this.tabla.TiempoEfectivoColumn] = value; }
            }

            public decimal CodMedidaTiempo
            {
                get { return (decimal)this[this.tabla.CodMedidaTiempoColumn]; }
                set { this[this.tabla.CodMedidaTiempoColumn] = value; }
            }

            public string EmpresaTipo
            {
                get { return (string)this[this.tabla.EmpresaTipoColumn]; }
                set { this[this.tabla.EmpresaTipoColumn] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this[this.tabla.CodCiudadColumn]; }
                set { this[this.tabla.CodCiudadColumn] = value; }
            }

            public string Direccion
            {
                get { return (string)this[this.tabla.DireccionColumn]; }
                set { this[this.tabla.DireccionColumn] = value; }
            }

            public string EMail
            {
                get { return (string)this[this.tabla.EMailColumn]; }
                set { this[this.tabla.EMailColumn] = value; }
            }

            public string Telefono
            {
                get { return (string)this[this.tabla.TelefonoColumn]; }
                set { this[this.tabla.TelefonoColumn] = value; }
            }

            /// <summary>
            /// The property name is upper-case while the column is named Nombrecontacto. Access
            /// goes through the column object, so the difference in case has no effect; the same
            /// holds for TELEFONOCONTACTO.
            /// </summary>
            public string NOMBRECONTACTO
            {
                get { return (string)this[this.tabla.NombrecontactoColumn]; }
                set { this[this.tabla.NombrecontactoColumn] = value; }
            }

            public string TELEFONOCONTACTO
            {
                get { return (string)this[this.tabla.TelefonocontactoColumn]; }
                set { this[this.tabla.TelefonocontactoColumn] = value; }
            }

            public string OBS
            {
                get { return (string)this[this.tabla.OBSColumn]; }
                set { this[this.tabla.OBSColumn] = value; }
            }

            /// <summary>
            /// Each Is…Null method asks DataRow.IsNull about the current value of its column. For
            /// example, it returns true on a row fresh from NewHistoriaLaboral_TPPRow and false
            /// once a non-null value has been assigned.
            /// </summary>
            public bool IsDependenciaNull()
            {
                return this.IsNull(this.tabla.DependenciaColumn);
            }

            public bool IsDireccionNull()
            {
                return this.IsNull(this.tabla.DireccionColumn);
            }

            public bool IsEMailNull()
            {
                return this.IsNull(this.tabla.EMailColumn);
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public bool IsNOMBRECONTACTONull()
            {
                return this.IsNull(this.tabla.NombrecontactoColumn);
            }

            public bool IsOBSNull()
            {
                return this.IsNull(this.tabla.OBSColumn);
            }

            public bool IsTELEFONOCONTACTONull()
            {
                return this.IsNull(this.tabla.TelefonocontactoColumn);
            }

            public bool IsTelefonoNull()
            {
                return this.IsNull(this.tabla.TelefonoColumn);
            }

            public bool IsTiempoEfectivoNull()
            {
                return this.IsNull(this.tabla.TiempoEfectivoColumn);
            }
        }
    }
}
