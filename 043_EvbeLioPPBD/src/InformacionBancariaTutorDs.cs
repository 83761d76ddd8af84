/*
 * Builds an in-memory schema of the table InformacionBancariaTutor_TPP, with eighteen typed
 * columns and a row class over them. The columns cover the account, the person's document and
 * names, the relationship, the bank and city, the start and end dates, the account type, an
 * administrative act and a creation date. The DataSet constructor creates the table and adds it to
 * Tables, and the table constructor creates the columns in a fixed order. DataTable.NewRow goes
 * through the NewRowFromBuilder override, so each row is an InformacionBancariaTutor_TPPRow bound
 * to its table. The row properties cast the stored object and throw on DBNull, and IsFechaFinNull
 * and IsNombre2Null test the two columns that have a null check.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado InformacionBancariaTutorDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que InformacionBancariaTutorBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class InformacionBancariaTutorDs : DataSet
    {
        /// <summary>
        /// Assigned by the constructor and handed out by the InformacionBancariaTutor_TPP property.
        /// It is the same instance held in Tables, so rows added through either path reach one
        /// table.
        /// </summary>
        private InformacionBancariaTutor_TPPDataTable tablaInformacionBancariaTutor_TPP;

        public InformacionBancariaTutorDs()
        {
            this.DataSetName = "InformacionBancariaTutorDs";
            this.tablaInformacionBancariaTutor_TPP = new InformacionBancariaTutor_TPPDataTable();
            this.Tables.Add(this.tablaInformacionBancariaTutor_TPP);
        }

        public InformacionBancariaTutor_TPPDataTable InformacionBancariaTutor_TPP
        {
            get { return this.tablaInformacionBancariaTutor_TPP; }
        }

        [Serializable]
        public partial class InformacionBancariaTutor_TPPDataTable : TypedTableBase<InformacionBancariaTutor_TPPRow>
        {
            /// <summary>
            /// The DataColumn references are kept so that rows and the Column accessors reach a
            /// column directly instead of searching Columns by name.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaNumCuenta;
            /// <summary>
            /// CedulaTutor is text while CodTipoDocumento is decimal, so a document number keeps
            /// any leading zeros as written.
            /// </summary>
            private DataColumn columnaCedulaTutor;
            private DataColumn columnaCodTipoDocumento;
            private DataColumn columnaNombre1;
            private DataColumn columnaNombre2;
            private DataColumn columnaApellido1;
            private DataColumn columnaApellido2;
            private DataColumn columnaParentesco;
            private DataColumn columnaCodBanco;
            private DataColumn columnaCodCiudad;
            private DataColumn columnaFechaInicio;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCodCuentaTipo;
            private DataColumn columnaActoAdministrativoTipo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaFechaCreacion;

            public InformacionBancariaTutor_TPPDataTable()
            {
                // The order of the Add calls fixes the ordinals from CodEmpleado 0 through
                // FechaCreacion 17. For example, Nombre2 is 5, FechaFin is 12 and CodCuentaTipo is
                // 13.
                this.TableName = "InformacionBancariaTutor_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaNumCuenta = new DataColumn("NumCuenta", typeof(string));
                this.Columns.Add(this.columnaNumCuenta);
                this.columnaCedulaTutor = new DataColumn("CedulaTutor", typeof(string));
                this.Columns.Add(this.columnaCedulaTutor);
                this.columnaCodTipoDocumento = new DataColumn("CodTipoDocumento", typeof(decimal));
                this.Columns.Add(this.columnaCodTipoDocumento);
                this.columnaNombre1 = new DataColumn("Nombre1", typeof(string));
                this.Columns.Add(this.columnaNombre1);
                this.columnaNombre2 = new DataColumn("Nombre2", typeof(string));
                this.Columns.Add(this.columnaNombre2);
                this.columnaApellido1 = new DataColumn("Apellido1", typeof(string));
                this.Columns.Add(this.columnaApellido1);
                this.columnaApellido2 = new DataColumn("Apellido2", typeof(string));
                this.Columns.Add(this.columnaApellido2);
                // Parentesco is stored as plain text, and the column sets no constraint on its
                // values.
                this.columnaParentesco = new DataColumn("Parentesco", typeof(string));
                this.Columns.Add(this.columnaParentesco);
                this.columnaCodBanco = new DataColumn("CodBanco", typeof(decimal));
                this.Columns.Add(this.columnaCodBanco);
                this.columnaCodCiudad = new DataColumn("CodCiudad", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudad);
                this.columnaFechaInicio = new DataColumn("FechaInicio", typeof(DateTime));
                this.Columns.Add(this.columnaFechaInicio);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                // CodCuentaTipo is decimal in this table, whereas InformacionBancariaDs types its
                // column of the same name as string, so values moved between the two need a
                // conversion.
                this.columnaCodCuentaTipo = new DataColumn("CodCuentaTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodCuentaTipo);
                // The three administrative act columns use three types: decimal for the type,
                // DateTime for the date and string for the number.
                this.columnaActoAdministrativoTipo = new DataColumn("ActoAdministrativoTipo", typeof(decimal));
                this.Columns.Add(this.columnaActoAdministrativoTipo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                // FechaCreacion is the last column and gets no value from this class, so a new row
                // leaves it as DBNull until a caller sets it.
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
            }

            protected InformacionBancariaTutor_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The Column accessors return the same objects that the row properties use, so they
            /// can be passed to IsNull or to the DataRow indexer for columns that have no null
            /// helper.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn NumCuentaColumn
            {
                get { return this.columnaNumCuenta; }
            }

            public DataColumn CedulaTutorColumn
            {
                get { return this.columnaCedulaTutor; }
            }

            public DataColumn CodTipoDocumentoColumn
            {
                get { return this.columnaCodTipoDocumento; }
            }

            public DataColumn Nombre1Column
            {
                get { return this.columnaNombre1; }
            }

            public DataColumn Nombre2Column
            {
                get { return this.columnaNombre2; }
            }

            public DataColumn Apellido1Column
            {
                get { return this.columnaApellido1; }
            }

            public DataColumn Apellido2Column
            {
                get { return this.columnaApellido2; }
            }

            public DataColumn ParentescoColumn
            {
                get { return this.columnaParentesco; }
            }

            public DataColumn CodBancoColumn
            {
                get { return this.columnaCodBanco; }
            }

            public DataColumn CodCiudadColumn
            {
                get { return this.columnaCodCiudad; }
            }

            public DataColumn FechaInicioColumn
            {
                get { return this.columnaFechaInicio; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn CodCuentaTipoColumn
            {
                get { return this.columnaCodCuentaTipo; }
            }

            public DataColumn ActoAdministrativoTipoColumn
            {
                get { return this.columnaActoAdministrativoTipo; }
            }

            public DataColumn ActoAdministrativoFechaColumn
            {
                get { return this.columnaActoAdministrativoFecha; }
            }

            public DataColumn ActoAdministrativoNumeroColumn
            {
                get { return this.columnaActoAdministrativoNumero; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
            }

            public int Count
            {
                // Rows marked Deleted are still counted until AcceptChanges removes them.
                get { return this.Rows.Count; }
            }

            public InformacionBancariaTutor_TPPRow this[int index]
            {
                // An index outside 0..Count-1 throws from Rows. The cast holds because rows come
                // from NewRowFromBuilder.
                get { return (InformacionBancariaTutor_TPPRow)this.Rows[index]; }
            }

            public InformacionBancariaTutor_TPPRow NewInformacionBancariaTutor_TPPRow()
            {
                // The row is detached and all eighteen columns start as DBNull, because no
                // defaults are set. Set every value that will be read before adding the row.
                return (InformacionBancariaTutor_TPPRow)this.NewRow();
            }

            public void AddInformacionBancariaTutor_TPPRow(InformacionBancariaTutor_TPPRow row)
            {
                // Rows.Add throws ArgumentException when the row already belongs to a table, so a
                // row can be added only once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy use this, so the result keeps this typed class and its eighteen
                // columns.
                return new InformacionBancariaTutor_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this whenever it makes a row. This is why NewRow and Rows.Add
                // with a value array both produce InformacionBancariaTutor_TPPRow.
                return new InformacionBancariaTutor_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the row class to DataTable so that the row arrays it builds are of this
                // type.
                return typeof(InformacionBancariaTutor_TPPRow);
            }
        }

        public partial class InformacionBancariaTutor_TPPRow : DataRow
        {
            private InformacionBancariaTutor_TPPDataTable tabla;

            internal InformacionBancariaTutor_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so that each property below indexes by its DataColumn
                // field.
                this.tabla = (InformacionBancariaTutor_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // The setters accept only a value of the property type. To store a null, assign
                // DBNull.Value through the DataRow indexer with the matching Column accessor.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public string NumCuenta
            {
                get { return (string)this[this.tabla.NumCuentaColumn]; }
                set { this[this.tabla.NumCuentaColumn] = value; }
            }

            public string CedulaTutor
            {
                get { return (string)this[this.tabla.CedulaTutorColumn]; }
                set { this[this.tabla.CedulaTutorColumn] = value; }
            }

            public decimal CodTipoDocumento
            {
                get { return (decimal)this[this.tabla.CodTipoDocumentoColumn]; }
                set { this[this.tabla.CodTipoDocumentoColumn] = value; }
            }

            public string Nombre1
            {
                get { return (string)this[this.tabla.Nombre1Column]; }
                set { this[this.tabla.Nombre1Column] = value; }
            }

            /// <summary>
            /// Call IsNombre2Null before reading this property, because the string cast throws on
            /// DBNull rather than returning null.
            /// </summary>
            public string Nombre2
            {
                get { return (string)this[this.tabla.Nombre2Column]; }
                set { this[this.tabla.Nombre2Column] = value; }
            }

            public string Apellido1
            {
                get { return (string)this[this.tabla.Apellido1Column]; }
                set { this[this.tabla.Apellido1Column] = value; }
            }

            /// <summary>
            /// Apellido2 has no null helper in this class, so check IsNull(Apellido2Column) before
            /// reading it if the column can be empty.
            /// </summary>
            public string Apellido2
            {
                get { return (string)this[this.tabla.Apellido2Column]; }
                set { this[this.tabla.Apellido2Column] = value; }
            }

            public string Parentesco
            {
                get { return (string)this[this.tabla.ParentescoColumn]; }
                set { this[this.tabla.ParentescoColumn] = value; }
            }

            public decimal CodBanco
            {
                get { return (decimal)this[this.tabla.CodBancoColumn]; }
                set { this[this.tabla.CodBancoColumn] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this[this.tabla.CodCiudadColumn]; }
                set { this[this.tabla.CodCiudadColumn] = value; }
            }

            public DateTime FechaInicio
            {
                get { return (DateTime)this[this.tabla.FechaInicioColumn]; }
                set { this[this.tabla.FechaInicioColumn] = value; }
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

            public decimal CodCuentaTipo
            {
                get { return (decimal)this[this.tabla.CodCuentaTipoColumn]; }
                set { this[this.tabla.CodCuentaTipoColumn] = value; }
            }

            public decimal ActoAdministrativoTipo
            {
                get { return (decimal)this[this.tabla.ActoAdministrativoTipoColumn]; }
                set { this[this.tabla.ActoAdministrativoTipoColumn] = value; }
            }

            public DateTime ActoAdministrativoFecha
            {
                get { return (DateTime)this[this.tabla.ActoAdministrativoFechaColumn]; }
                set { this[this.tabla.ActoAdministrativoFechaColumn] = value; }
            }

            public string ActoAdministrativoNumero
            {
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            /// <summary>
            /// Reading this property on a new row that was never given a creation date throws,
            /// because the column is still DBNull.
            /// </summary>
            public DateTime FechaCreacion
            {
                get { return (DateTime)this[this.tabla.FechaCreacionColumn]; }
                set { this[this.tabla.FechaCreacionColumn] = value; }
            }

            public bool IsFechaFinNull()
            {
                // This is true when FechaFin holds DBNull. Only when it returns false can the
                // FechaFin property be read without an exception.
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public bool IsNombre2Null()
            {
                // This is true when Nombre2 holds DBNull. The Nombre2 property can be read only
                // when this returns false.
                return this.IsNull(this.tabla.Nombre2Column);
            }
        }
    }
}
