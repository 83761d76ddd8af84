/*
 * Builds an in-memory schema of the bank account table InformacionBancaria_TPP: nine typed columns
 * plus a row class that reads and writes them. The DataSet constructor creates the table and adds
 * it to Tables, and the table constructor creates the columns. DataTable.NewRow reaches the
 * NewRowFromBuilder override, so every row is an InformacionBancaria_TPPRow bound to its table.
 * The row properties cast the stored object to decimal, string or DateTime, and that cast throws
 * on DBNull. IsFechaFinNull and IsCodBancoSucursalNull let callers test the two columns that have
 * a null check before they read them.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado InformacionBancariaDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que InformacionBancariaBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class InformacionBancariaDs : DataSet
    {
        /// <summary>
        /// Assigned in the constructor and returned by the InformacionBancaria_TPP property, so
        /// callers and Tables share the same table instance.
        /// </summary>
        private InformacionBancaria_TPPDataTable tablaInformacionBancaria_TPP;

        public InformacionBancariaDs()
        {
            this.DataSetName = "InformacionBancariaDs";
            this.tablaInformacionBancaria_TPP = new InformacionBancaria_TPPDataTable();
            this.Tables.Add(this.tablaInformacionBancaria_TPP);
        }

        public InformacionBancaria_TPPDataTable InformacionBancaria_TPP
        {
            get { return this.tablaInformacionBancaria_TPP; }
        }

        [Serializable]
        public partial class InformacionBancaria_TPPDataTable : TypedTableBase<InformacionBancaria_TPPRow>
        {
            /// <summary>
            /// One DataColumn is kept per column. The row properties and the Column accessors use
            /// these fields, so no lookup by name is needed.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaNumCuenta;
            private DataColumn columnaCodBanco;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCuentaNomina;
            private DataColumn columnaCodCuentaTipo;
            private DataColumn columnaCodCiudad;
            private DataColumn columnaCodBancoSucursal;

            public InformacionBancaria_TPPDataTable()
            {
                // The order of the Add calls sets the ordinals: CodEmpleado 0, NumCuenta 1,
                // CodBanco 2, FechaIni 3, FechaFin 4, CuentaNomina 5, CodCuentaTipo 6, CodCiudad 7
                // and CodBancoSucursal 8.
                this.TableName = "InformacionBancaria_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaNumCuenta = new DataColumn("NumCuenta", typeof(string));
                this.Columns.Add(this.columnaNumCuenta);
                this.columnaCodBanco = new DataColumn("CodBanco", typeof(decimal));
                this.Columns.Add(this.columnaCodBanco);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                // CuentaNomina is typed decimal rather than bool, so the row exposes it as a
                // number.
                this.columnaCuentaNomina = new DataColumn("CuentaNomina", typeof(decimal));
                this.Columns.Add(this.columnaCuentaNomina);
                // CodCuentaTipo is typed string here, whereas InformacionBancariaTutorDs types its
                // column of the same name as decimal.
                this.columnaCodCuentaTipo = new DataColumn("CodCuentaTipo", typeof(string));
                this.Columns.Add(this.columnaCodCuentaTipo);
                this.columnaCodCiudad = new DataColumn("CodCiudad", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudad);
                this.columnaCodBancoSucursal = new DataColumn("CodBancoSucursal", typeof(decimal));
                this.Columns.Add(this.columnaCodBancoSucursal);
            }

            protected InformacionBancaria_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The Column accessors return the same objects that the row properties use, so they
            /// can be passed to IsNull or to the DataRow indexer.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn NumCuentaColumn
            {
                get { return this.columnaNumCuenta; }
            }

            public DataColumn CodBancoColumn
            {
                get { return this.columnaCodBanco; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn CuentaNominaColumn
            {
                get { return this.columnaCuentaNomina; }
            }

            public DataColumn CodCuentaTipoColumn
            {
                get { return this.columnaCodCuentaTipo; }
            }

            public DataColumn CodCiudadColumn
            {
                get { return this.columnaCodCiudad; }
            }

            public DataColumn CodBancoSucursalColumn
            {
                get { return this.columnaCodBancoSucursal; }
            }

            public int Count
            {
                // Rows marked Deleted are counted until AcceptChanges removes them.
                get { return this.Rows.Count; }
            }

            public InformacionBancaria_TPPRow this[int index]
            {
                // An index out of range throws from Rows. The cast holds because rows are built
                // through the NewRowFromBuilder override.
                get { return (InformacionBancaria_TPPRow)this.Rows[index]; }
            }

            public InformacionBancaria_TPPRow NewInformacionBancaria_TPPRow()
            {
                // The row is detached and all nine columns start as DBNull, because no default
                // values are set. Set the values before adding the row.
                return (InformacionBancaria_TPPRow)this.NewRow();
            }

            public void AddInformacionBancaria_TPPRow(InformacionBancaria_TPPRow row)
            {
                // Rows.Add throws ArgumentException when the row already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy use this, so a copy is still an InformacionBancaria_TPPDataTable
                // with all nine columns.
                return new InformacionBancaria_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this each time it makes a row. This is why NewRow and Rows.Add
                // with a value array both yield typed rows.
                return new InformacionBancaria_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the row class to DataTable so that the row arrays it builds are of this
                // type.
                return typeof(InformacionBancaria_TPPRow);
            }
        }

        public partial class InformacionBancaria_TPPRow : DataRow
        {
            private InformacionBancaria_TPPDataTable tabla;

            internal InformacionBancaria_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so that each property below indexes by its DataColumn
                // field.
                this.tabla = (InformacionBancaria_TPPDataTable)this.Table;
            }

            /// <summary>
            /// The setters accept only a value of the property type. To store a null, assign
            /// DBNull.Value through the DataRow indexer with the matching Column accessor.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public string NumCuenta
            {
                get { return (string)this[this.tabla.NumCuentaColumn]; }
                set { this[this.tabla.NumCuentaColumn] = value; }
            }

            public decimal CodBanco
            {
                get { return (decimal)this[this.tabla.CodBancoColumn]; }
                set { this[this.tabla.CodBancoColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// Call IsFechaFinNull first, because the DateTime cast throws InvalidCastException
            /// when the column holds DBNull.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal CuentaNomina
            {
                get { return (decimal)this[this.tabla.CuentaNominaColumn]; }
                set { this[this.tabla.CuentaNominaColumn] = value; }
            }

            public string CodCuentaTipo
            {
                get { return (string)this[this.tabla.CodCuentaTipoColumn]; }
                set { this[this.tabla.CodCuentaTipoColumn] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this[this.tabla.CodCiudadColumn]; }
                set { this[this.tabla.CodCiudadColumn] = value; }
            }

            /// <summary>
            /// Call IsCodBancoSucursalNull first, because the decimal cast throws when the column
            /// holds DBNull.
            /// </summary>
            public decimal CodBancoSucursal
            {
                get { return (decimal)this[this.tabla.CodBancoSucursalColumn]; }
                set { this[this.tabla.CodBancoSucursalColumn] = value; }
            }

            public bool IsCodBancoSucursalNull()
            {
                // This is true when the column holds DBNull. CodBancoSucursal can be read safely
                // only when this returns false.
                return this.IsNull(this.tabla.CodBancoSucursalColumn);
            }

            public bool IsFechaFinNull()
            {
                // This is true when FechaFin holds DBNull. In that case, reading the FechaFin
                // property throws instead of returning a date.
                return this.IsNull(this.tabla.FechaFinColumn);
            }
        }
    }
}
