/*
 * Typed DataSet with one table, Empleado_TPP, whose 44 columns hold an employee's names, document
 * data, decimal lookup codes, contact details, dates and text flags. The table builds its columns
 * once and keeps them in fields; each row keeps its owning table and reads and writes through
 * those column objects. Getters cast the stored value straight to the property type, so a DBNull
 * cell throws unless it is checked first, either with an Is...Null helper at the end of the row
 * class or with IsNull on the column. Rows come from NewEmpleado_TPPRow and join the table through
 * AddEmpleado_TPPRow.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado EmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla Empleado_TPP que EmpleadoBD carga; nombres de columna como los leen sus llamadores (063 EmpleadoSe, 055 EmpleadoUC, 049)).
    /// </summary>
    [Serializable]
    public partial class EmpleadoDs : DataSet
    {
        /// <summary>
        /// Holds the table the constructor creates; Empleado_TPP returns this same object.
        /// </summary>
        private Empleado_TPPDataTable tablaEmpleado_TPP;

        /// <summary>
        /// Builds the set with its one table, creating it before adding it so that the field and
        /// Tables refer to the same object.
        /// </summary>
        public EmpleadoDs()
        {
            // DataSetName becomes the root element name when the set is written with WriteXml.
            this.DataSetName = "EmpleadoDs";
            this.tablaEmpleado_TPP = new Empleado_TPPDataTable();
            // Adding the table sets its DataSet, and the name must be unique among the set's
            // tables; adding a second Empleado_TPP would make Tables.Add throw
            // DuplicateNameException.
            this.Tables.Add(this.tablaEmpleado_TPP);
        }

        public Empleado_TPPDataTable Empleado_TPP
        {
            get { return this.tablaEmpleado_TPP; }
        }

        [Serializable]
        public partial class Empleado_TPPDataTable : TypedTableBase<Empleado_TPPRow>
        {
            /// <summary>
            /// One field per column, each assigned in the constructor and exposed read-only by a
            /// ...Column property; rows index through these objects, not through column names.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaNombre1;
            private DataColumn columnaNombre2;
            private DataColumn columnaApellido1;
            private DataColumn columnaApellido2;
            private DataColumn columnaCodProfesion;
            private DataColumn columnaDireccion;
            private DataColumn columnaTelefono;
            private DataColumn columnaSexo;
            private DataColumn columnaLibreta;
            private DataColumn columnaDistrito;
            private DataColumn columnaCodEstadoCivil;
            private DataColumn columnaNumDocumento;
            private DataColumn columnaCodEstadoEmpleado;
            private DataColumn columnaFechaNacimiento;
            private DataColumn columnaCodCiudadNacimiento;
            private DataColumn columnaCodTipoDocumento;
            private DataColumn columnaLibretaClase;
            private DataColumn columnaCodCiudadResidencia;
            private DataColumn columnaGrupoSanguineo;
            private DataColumn columnaCodCiudadExpedicion;
            private DataColumn columnaCodAccesoGrupo;
            private DataColumn columnaFechaCambio;
            private DataColumn columnaFechaInsercion;
            private DataColumn columnaCodPaisNacionalidad;
            private DataColumn columnaEMail;
            private DataColumn columnaEMailPersonal;
            private DataColumn columnaCodNivelEducacion;
            private DataColumn columnaCodEtnia;
            private DataColumn columnaClave;
            private DataColumn columnaActivo;
            private DataColumn columnaCambiar;
            private DataColumn columnaMovil;
            private DataColumn columnaFechaExpDocumento;
            private DataColumn columnaCodDireccion;
            private DataColumn columnaCabezaDeHogar;
            private DataColumn columnaCodGeneroEmpleado;
            private DataColumn columnacodtipoDiscapacidad;
            private DataColumn columnacodSubtipoDiscapacidad;
            private DataColumn columnaObservacion;
            private DataColumn columnaFechaCabezaDeFamilia;
            private DataColumn columnaFechaTipoDiscapacidad;
            private DataColumn columnaFechaDiscapacidad;
            private DataColumn columnaFechaGenero;

            /// <summary>
            /// Adds the 44 columns in a fixed order, so ordinals run from 0 (CodEmpleado) to 43
            /// (FechaGenero), which is also the ItemArray order. Each new DataColumn allows DBNull
            /// and has DBNull as its default value, so every cell of a fresh row from
            /// NewEmpleado_TPPRow is DBNull until it is set.
            /// </summary>
            public Empleado_TPPDataTable()
            {
                // The name is the key for Tables["Empleado_TPP"] lookups and the element name of
                // each row when the set is written as XML.
                this.TableName = "Empleado_TPP";
                // CodEmpleado comes first, at ordinal 0; as a decimal it holds whole and
                // fractional values alike, such as 1234m or 12.5m, with no rounding by the column.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaNombre1 = new DataColumn("Nombre1", typeof(string));
                this.Columns.Add(this.columnaNombre1);
                this.columnaNombre2 = new DataColumn("Nombre2", typeof(string));
                this.Columns.Add(this.columnaNombre2);
                this.columnaApellido1 = new DataColumn("Apellido1", typeof(string));
                this.Columns.Add(this.columnaApellido1);
                this.columnaApellido2 = new DataColumn("Apellido2", typeof(string));
                this.Columns.Add(this.columnaApellido2);
                // CodProfesion, CodEstadoCivil, CodEstadoEmpleado and the city, document type,
                // country, education and ethnicity codes are all decimal, so their getters return
                // decimal and callers that want an int must cast explicitly.
                this.columnaCodProfesion = new DataColumn("CodProfesion", typeof(decimal));
                this.Columns.Add(this.columnaCodProfesion);
                this.columnaDireccion = new DataColumn("Direccion", typeof(string));
                this.Columns.Add(this.columnaDireccion);
                this.columnaTelefono = new DataColumn("Telefono", typeof(string));
                this.Columns.Add(this.columnaTelefono);
                this.columnaSexo = new DataColumn("Sexo", typeof(string));
                this.Columns.Add(this.columnaSexo);
                this.columnaLibreta = new DataColumn("Libreta", typeof(string));
                this.Columns.Add(this.columnaLibreta);
                this.columnaDistrito = new DataColumn("Distrito", typeof(string));
                this.Columns.Add(this.columnaDistrito);
                this.columnaCodEstadoCivil = new DataColumn("CodEstadoCivil", typeof(decimal));
                this.Columns.Add(this.columnaCodEstadoCivil);
                this.columnaNumDocumento = new DataColumn("NumDocumento", typeof(string));
                this.Columns.Add(this.columnaNumDocumento);
                this.columnaCodEstadoEmpleado = new DataColumn("CodEstadoEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEstadoEmpleado);
                // This is the first DateTime column; DateTime getters unbox directly, so a DBNull
                // date throws InvalidCastException instead of returning DateTime.MinValue.
                this.columnaFechaNacimiento = new DataColumn("FechaNacimiento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNacimiento);
                this.columnaCodCiudadNacimiento = new DataColumn("CodCiudadNacimiento", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadNacimiento);
                this.columnaCodTipoDocumento = new DataColumn("CodTipoDocumento", typeof(decimal));
                this.Columns.Add(this.columnaCodTipoDocumento);
                this.columnaLibretaClase = new DataColumn("LibretaClase", typeof(string));
                this.Columns.Add(this.columnaLibretaClase);
                this.columnaCodCiudadResidencia = new DataColumn("CodCiudadResidencia", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadResidencia);
                this.columnaGrupoSanguineo = new DataColumn("GrupoSanguineo", typeof(string));
                this.Columns.Add(this.columnaGrupoSanguineo);
                this.columnaCodCiudadExpedicion = new DataColumn("CodCiudadExpedicion", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadExpedicion);
                this.columnaCodAccesoGrupo = new DataColumn("CodAccesoGrupo", typeof(decimal));
                this.Columns.Add(this.columnaCodAccesoGrupo);
                // FechaCambio and FechaInsercion are DateTime columns with no null helper on the
                // row; IsNull on FechaCambioColumn or FechaInsercionColumn is the check.
                this.columnaFechaCambio = new DataColumn("FechaCambio", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCambio);
                this.columnaFechaInsercion = new DataColumn("FechaInsercion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaInsercion);
                this.columnaCodPaisNacionalidad = new DataColumn("CodPaisNacionalidad", typeof(decimal));
                this.Columns.Add(this.columnaCodPaisNacionalidad);
                // EMail and EMailPersonal are separate string columns, and each has its own IsNull
                // helper.
                this.columnaEMail = new DataColumn("EMail", typeof(string));
                this.Columns.Add(this.columnaEMail);
                this.columnaEMailPersonal = new DataColumn("EMailPersonal", typeof(string));
                this.Columns.Add(this.columnaEMailPersonal);
                this.columnaCodNivelEducacion = new DataColumn("CodNivelEducacion", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelEducacion);
                this.columnaCodEtnia = new DataColumn("CodEtnia", typeof(decimal));
                this.Columns.Add(this.columnaCodEtnia);
                // Clave, Activo and Cambiar hold text; of the three, only Clave has an IsNull
                // helper on the row.
                this.columnaClave = new DataColumn("Clave", typeof(string));
                this.Columns.Add(this.columnaClave);
                this.columnaActivo = new DataColumn("Activo", typeof(string));
                this.Columns.Add(this.columnaActivo);
                this.columnaCambiar = new DataColumn("Cambiar", typeof(string));
                this.Columns.Add(this.columnaCambiar);
                // Movil is decimal, unlike Telefono, so a value such as 3001234567 is held as a
                // number and any leading zeros are not kept.
                this.columnaMovil = new DataColumn("Movil", typeof(decimal));
                this.Columns.Add(this.columnaMovil);
                this.columnaFechaExpDocumento = new DataColumn("FechaExpDocumento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaExpDocumento);
                // This is the only long column. It stores Int64, which the getter's (long) unbox
                // expects; unboxing the same cell as int or decimal would throw
                // InvalidCastException.
                this.columnaCodDireccion = new DataColumn("CodDireccion", typeof(long));
                this.Columns.Add(this.columnaCodDireccion);
                this.columnaCabezaDeHogar = new DataColumn("CabezaDeHogar", typeof(string));
                this.Columns.Add(this.columnaCabezaDeHogar);
                // CodGeneroEmpleado, codtipoDiscapacidad and codSubtipoDiscapacidad are strings,
                // unlike most Cod... columns, so their getters return text and a decimal cast of
                // these cells would throw.
                this.columnaCodGeneroEmpleado = new DataColumn("CodGeneroEmpleado", typeof(string));
                this.Columns.Add(this.columnaCodGeneroEmpleado);
                // Column names keep their lowercase start; DataColumnCollection lookups by name
                // try an exact match first and otherwise accept a single case-insensitive match.
                this.columnacodtipoDiscapacidad = new DataColumn("codtipoDiscapacidad", typeof(string));
                this.Columns.Add(this.columnacodtipoDiscapacidad);
                this.columnacodSubtipoDiscapacidad = new DataColumn("codSubtipoDiscapacidad", typeof(string));
                this.Columns.Add(this.columnacodSubtipoDiscapacidad);
                this.columnaObservacion = new DataColumn("Observacion", typeof(string));
                this.Columns.Add(this.columnaObservacion);
                // Each of these four dates has an IsNull helper at the end of the row class, so
                // callers can test it before its getter unboxes.
                this.columnaFechaCabezaDeFamilia = new DataColumn("FechaCabezaDeFamilia", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCabezaDeFamilia);
                this.columnaFechaTipoDiscapacidad = new DataColumn("FechaTipoDiscapacidad", typeof(DateTime));
                this.Columns.Add(this.columnaFechaTipoDiscapacidad);
                this.columnaFechaDiscapacidad = new DataColumn("FechaDiscapacidad", typeof(DateTime));
                this.Columns.Add(this.columnaFechaDiscapacidad);
                this.columnaFechaGenero = new DataColumn("FechaGenero", typeof(DateTime));
                this.Columns.Add(this.columnaFechaGenero);
            }

            /// <summary>
            /// Runs when the table is deserialized; the serialized schema and rows go to
            /// DataTable's own serialization constructor.
            /// </summary>
            protected Empleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Read-only column accessors used by the row properties and IsNull helpers; callers
            /// can pass them to row indexers or IsNull without spelling out column names.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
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

            public DataColumn CodProfesionColumn
            {
                get { return this.columnaCodProfesion; }
            }

            public DataColumn DireccionColumn
            {
                get { return this.columnaDireccion; }
            }

            public DataColumn TelefonoColumn
            {
                get { return this.columnaTelefono; }
            }

            public DataColumn SexoColumn
            {
                get { return this.columnaSexo; }
            }

            public DataColumn LibretaColumn
            {
                get { return this.columnaLibreta; }
            }

            public DataColumn DistritoColumn
            {
                get { return this.columnaDistrito; }
            }

            public DataColumn CodEstadoCivilColumn
            {
                get { return this.columnaCodEstadoCivil; }
            }

            public DataColumn NumDocumentoColumn
            {
                get { return this.columnaNumDocumento; }
            }

            public DataColumn CodEstadoEmpleadoColumn
            {
                get { return this.columnaCodEstadoEmpleado; }
            }

            public DataColumn FechaNacimientoColumn
            {
                get { return this.columnaFechaNacimiento; }
            }

            public DataColumn CodCiudadNacimientoColumn
            {
                get { return this.columnaCodCiudadNacimiento; }
            }

            public DataColumn CodTipoDocumentoColumn
            {
                get { return this.columnaCodTipoDocumento; }
            }

            public DataColumn LibretaClaseColumn
            {
                get { return this.columnaLibretaClase; }
            }

            public DataColumn CodCiudadResidenciaColumn
            {
                get { return this.columnaCodCiudadResidencia; }
            }

            public DataColumn GrupoSanguineoColumn
            {
                get { return this.columnaGrupoSanguineo; }
            }

            public DataColumn CodCiudadExpedicionColumn
            {
                get { return this.columnaCodCiudadExpedicion; }
            }

            public DataColumn CodAccesoGrupoColumn
            {
                get { return this.columnaCodAccesoGrupo; }
            }

            public DataColumn FechaCambioColumn
            {
                get { return this.columnaFechaCambio; }
            }

            public DataColumn FechaInsercionColumn
            {
                get { return this.columnaFechaInsercion; }
            }

            public DataColumn CodPaisNacionalidadColumn
            {
                get { return this.columnaCodPaisNacionalidad; }
            }

            public DataColumn EMailColumn
            {
                get { return this.columnaEMail; }
            }

            public DataColumn EMailPersonalColumn
            {
                get { return this.columnaEMailPersonal; }
            }

            public DataColumn CodNivelEducacionColumn
            {
                get { return this.columnaCodNivelEducacion; }
            }

            public DataColumn CodEtniaColumn
            {
                get { return this.columnaCodEtnia; }
            }

            public DataColumn ClaveColumn
            {
                get { return this.columnaClave; }
            }

            public DataColumn ActivoColumn
            {
                get { return this.columnaActivo; }
            }

            public DataColumn CambiarColumn
            {
                get { return this.columnaCambiar; }
            }

            public DataColumn MovilColumn
            {
                get { return this.columnaMovil; }
            }

            public DataColumn FechaExpDocumentoColumn
            {
                get { return this.columnaFechaExpDocumento; }
            }

            public DataColumn CodDireccionColumn
            {
                get { return this.columnaCodDireccion; }
            }

            public DataColumn CabezaDeHogarColumn
            {
                get { return this.columnaCabezaDeHogar; }
            }

            public DataColumn CodGeneroEmpleadoColumn
            {
                get { return this.columnaCodGeneroEmpleado; }
            }

            /// <summary>
            /// These accessor names copy the lowercase column names, so they also start in
            /// lowercase.
            /// </summary>
            public DataColumn codtipoDiscapacidadColumn
            {
                get { return this.columnacodtipoDiscapacidad; }
            }

            public DataColumn codSubtipoDiscapacidadColumn
            {
                get { return this.columnacodSubtipoDiscapacidad; }
            }

            public DataColumn ObservacionColumn
            {
                get { return this.columnaObservacion; }
            }

            public DataColumn FechaCabezaDeFamiliaColumn
            {
                get { return this.columnaFechaCabezaDeFamilia; }
            }

            public DataColumn FechaTipoDiscapacidadColumn
            {
                get { return this.columnaFechaTipoDiscapacidad; }
            }

            public DataColumn FechaDiscapacidadColumn
            {
                get { return this.columnaFechaDiscapacidad; }
            }

            public DataColumn FechaGeneroColumn
            {
                get { return this.columnaFechaGenero; }
            }

            /// <summary>
            /// Row count of the table, 0 when nothing is loaded; rows marked Deleted still count
            /// until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Positional access into Rows, where an index outside 0 to Count-1 makes the
            /// collection throw. The cast holds because this table builds its rows through
            /// NewRowFromBuilder.
            /// </summary>
            public Empleado_TPPRow this[int index]
            {
                get { return (Empleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose every cell is DBNull; fill in the values, then pass it
            /// to AddEmpleado_TPPRow so the table holds it.
            /// </summary>
            public Empleado_TPPRow NewEmpleado_TPPRow()
            {
                return (Empleado_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add attaches the row and raises the table's row events; it throws if the row
            /// already belongs to a table.
            /// </summary>
            public void AddEmpleado_TPPRow(Empleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so a cloned table is again an Empleado_TPPDataTable with
            /// the typed accessors.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Empleado_TPPDataTable();
            }

            /// <summary>
            /// The base table calls this for NewRow, fills and other loads, so each of its rows is
            /// an Empleado_TPPRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Empleado_TPPRow(builder);
            }

            /// <summary>
            /// Tells the base table which row type it holds, and has to name the same type that
            /// NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Empleado_TPPRow);
            }
        }

        public partial class Empleado_TPPRow : DataRow
        {
            /// <summary>
            /// The owning typed table, kept once so that each property reaches its DataColumn
            /// without casting Table again.
            /// </summary>
            private Empleado_TPPDataTable tabla;

            /// <summary>
            /// The base constructor takes the table from the builder, so Table is already set when
            /// it is cast here.
            /// </summary>
            internal Empleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Empleado_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Each getter unboxes the stored object to the property type: with CodEmpleado set to
            /// 15m it returns 15m, and with DBNull it throws InvalidCastException.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            /// <summary>
            /// To test Nombre1 for DBNull, use IsNull(tabla.Nombre1Column) before reading it.
            /// </summary>
            public string Nombre1
            {
                // Strings come back exactly as stored, with no trimming, so padded values keep
                // their spaces.
                get { return (string)this[this.tabla.Nombre1Column]; }
                set { this[this.tabla.Nombre1Column] = value; }
            }

            public string Nombre2
            {
                get { return (string)this[this.tabla.Nombre2Column]; }
                set { this[this.tabla.Nombre2Column] = value; }
            }

            /// <summary>
            /// Checks the null flag directly instead of calling the getter, so it does not throw on
            /// DBNull.
            /// </summary>
            public bool IsNombre2Null()
            {
                return this.IsNull(this.tabla.Nombre2Column);
            }

            public string Apellido1
            {
                get { return (string)this[this.tabla.Apellido1Column]; }
                set { this[this.tabla.Apellido1Column] = value; }
            }

            public string Apellido2
            {
                get { return (string)this[this.tabla.Apellido2Column]; }
                set { this[this.tabla.Apellido2Column] = value; }
            }

            /// <summary>
            /// Apellido2 gets the same pre-read check as Nombre2; for Apellido1, use IsNull on its
            /// column.
            /// </summary>
            public bool IsApellido2Null()
            {
                return this.IsNull(this.tabla.Apellido2Column);
            }

            /// <summary>
            /// Setters store the value through the column. This raises ColumnChanging and
            /// ColumnChanged and turns an Unchanged row into a Modified one.
            /// </summary>
            public decimal CodProfesion
            {
                get { return (decimal)this[this.tabla.CodProfesionColumn]; }
                set { this[this.tabla.CodProfesionColumn] = value; }
            }

            public string Direccion
            {
                get { return (string)this[this.tabla.DireccionColumn]; }
                set { this[this.tabla.DireccionColumn] = value; }
            }

            public string Telefono
            {
                // Telefono is text, whereas Movil further on is decimal.
                get { return (string)this[this.tabla.TelefonoColumn]; }
                set { this[this.tabla.TelefonoColumn] = value; }
            }

            public string Sexo
            {
                get { return (string)this[this.tabla.SexoColumn]; }
                set { this[this.tabla.SexoColumn] = value; }
            }

            public string Libreta
            {
                get { return (string)this[this.tabla.LibretaColumn]; }
                set { this[this.tabla.LibretaColumn] = value; }
            }

            public string Distrito
            {
                get { return (string)this[this.tabla.DistritoColumn]; }
                set { this[this.tabla.DistritoColumn] = value; }
            }

            public decimal CodEstadoCivil
            {
                get { return (decimal)this[this.tabla.CodEstadoCivilColumn]; }
                set { this[this.tabla.CodEstadoCivilColumn] = value; }
            }

            /// <summary>
            /// NumDocumento is text, so a document number is kept exactly as given, including any
            /// leading zeros.
            /// </summary>
            public string NumDocumento
            {
                get { return (string)this[this.tabla.NumDocumentoColumn]; }
                set { this[this.tabla.NumDocumentoColumn] = value; }
            }

            /// <summary>
            /// A DBNull status code makes this unbox throw, like any decimal getter; test it first
            /// with IsNull(tabla.CodEstadoEmpleadoColumn).
            /// </summary>
            public decimal CodEstadoEmpleado
            {
                get { return (decimal)this[this.tabla.CodEstadoEmpleadoColumn]; }
                set { this[this.tabla.CodEstadoEmpleadoColumn] = value; }
            }

            /// <summary>
            /// Test FechaNacimiento first with IsNull(tabla.FechaNacimientoColumn), because this
            /// unbox throws on DBNull.
            /// </summary>
            public DateTime FechaNacimiento
            {
                get { return (DateTime)this[this.tabla.FechaNacimientoColumn]; }
                set { this[this.tabla.FechaNacimientoColumn] = value; }
            }

            public decimal CodCiudadNacimiento
            {
                get { return (decimal)this[this.tabla.CodCiudadNacimientoColumn]; }
                set { this[this.tabla.CodCiudadNacimientoColumn] = value; }
            }

            public decimal CodTipoDocumento
            {
                get { return (decimal)this[this.tabla.CodTipoDocumentoColumn]; }
                set { this[this.tabla.CodTipoDocumentoColumn] = value; }
            }

            public string LibretaClase
            {
                get { return (string)this[this.tabla.LibretaClaseColumn]; }
                set { this[this.tabla.LibretaClaseColumn] = value; }
            }

            public decimal CodCiudadResidencia
            {
                get { return (decimal)this[this.tabla.CodCiudadResidenciaColumn]; }
                set { this[this.tabla.CodCiudadResidenciaColumn] = value; }
            }

            public string GrupoSanguineo
            {
                get { return (string)this[this.tabla.GrupoSanguineoColumn]; }
                set { this[this.tabla.GrupoSanguineoColumn] = value; }
            }

            public decimal CodCiudadExpedicion
            {
                get { return (decimal)this[this.tabla.CodCiudadExpedicionColumn]; }
                set { this[this.tabla.CodCiudadExpedicionColumn] = value; }
            }

            /// <summary>
            /// Has a matching IsCodAccesoGrupoNull helper below, since reading this while the cell
            /// is DBNull throws.
            /// </summary>
            public decimal CodAccesoGrupo
            {
                get { return (decimal)this[this.tabla.CodAccesoGrupoColumn]; }
                set { this[this.tabla.CodAccesoGrupoColumn] = value; }
            }

            public DateTime FechaCambio
            {
                get { return (DateTime)this[this.tabla.FechaCambioColumn]; }
                set { this[this.tabla.FechaCambioColumn] = value; }
            }

            public DateTime FechaInsercion
            {
                get { return (DateTime)this[this.tabla.FechaInsercionColumn]; }
                set { this[this.tabla.FechaInsercionColumn] = value; }
            }

            public decimal CodPaisNacionalidad
            {
                get { return (decimal)this[this.tabla.CodPaisNacionalidadColumn]; }
                set { this[this.tabla.CodPaisNacionalidadColumn] = value; }
            }

            /// <summary>
            /// Call IsEMailNull before reading. An empty address and a DBNull cell differ, and only
            /// the empty string reads back.
            /// </summary>
            public string EMail
            {
                get { return (string)this[this.tabla.EMailColumn]; }
                set { this[this.tabla.EMailColumn] = value; }
            }

            public string EMailPersonal
            {
                get { return (string)this[this.tabla.EMailPersonalColumn]; }
                set { this[this.tabla.EMailPersonalColumn] = value; }
            }

            public decimal CodNivelEducacion
            {
                get { return (decimal)this[this.tabla.CodNivelEducacionColumn]; }
                set { this[this.tabla.CodNivelEducacionColumn] = value; }
            }

            public decimal CodEtnia
            {
                get { return (decimal)this[this.tabla.CodEtniaColumn]; }
                set { this[this.tabla.CodEtniaColumn] = value; }
            }

            /// <summary>
            /// Clave is returned as the stored string; IsClaveNull tells a DBNull cell apart from
            /// an empty string, which this getter returns as is.
            /// </summary>
            public string Clave
            {
                get { return (string)this[this.tabla.ClaveColumn]; }
                set { this[this.tabla.ClaveColumn] = value; }
            }

            /// <summary>
            /// Activo is returned as raw text; the row does not map it to bool, so callers compare
            /// the stored string themselves.
            /// </summary>
            public string Activo
            {
                get { return (string)this[this.tabla.ActivoColumn]; }
                set { this[this.tabla.ActivoColumn] = value; }
            }

            public string Cambiar
            {
                get { return (string)this[this.tabla.CambiarColumn]; }
                set { this[this.tabla.CambiarColumn] = value; }
            }

            /// <summary>
            /// Returns the decimal as stored; check IsMovilNull first, since DBNull here throws.
            /// </summary>
            public decimal Movil
            {
                get { return (decimal)this[this.tabla.MovilColumn]; }
                set { this[this.tabla.MovilColumn] = value; }
            }

            public DateTime FechaExpDocumento
            {
                get { return (DateTime)this[this.tabla.FechaExpDocumentoColumn]; }
                set { this[this.tabla.FechaExpDocumentoColumn] = value; }
            }

            /// <summary>
            /// Unboxes to long to match the Int64 column: with 5021L stored it returns 5021, and
            /// with DBNull it throws; IsNull(tabla.CodDireccionColumn) is the test.
            /// </summary>
            public long CodDireccion
            {
                get { return (long)this[this.tabla.CodDireccionColumn]; }
                set { this[this.tabla.CodDireccionColumn] = value; }
            }

            /// <summary>
            /// CabezaDeHogar is text with no null helper, while its date, FechaCabezaDeFamilia, has
            /// IsFechaCabezaDeFamiliaNull.
            /// </summary>
            public string CabezaDeHogar
            {
                get { return (string)this[this.tabla.CabezaDeHogarColumn]; }
                set { this[this.tabla.CabezaDeHogarColumn] = value; }
            }

            /// <summary>
            /// Returns a string code, although most Cod... properties return decimal; check
            /// IsCodGeneroEmpleadoNull first.
            /// </summary>
            public string CodGeneroEmpleado
            {
                get { return (string)this[this.tabla.CodGeneroEmpleadoColumn]; }
                set { this[this.tabla.CodGeneroEmpleadoColumn] = value; }
            }

            /// <summary>
            /// Property names mirror the lowercase column names, as do IscodtipoDiscapacidadNull
            /// and IscodSubtipoDiscapacidadNull below.
            /// </summary>
            public string codtipoDiscapacidad
            {
                get { return (string)this[this.tabla.codtipoDiscapacidadColumn]; }
                set { this[this.tabla.codtipoDiscapacidadColumn] = value; }
            }

            public string codSubtipoDiscapacidad
            {
                get { return (string)this[this.tabla.codSubtipoDiscapacidadColumn]; }
                set { this[this.tabla.codSubtipoDiscapacidadColumn] = value; }
            }

            /// <summary>
            /// Observacion is free text; IsObservacionNull tells a DBNull cell apart from an empty
            /// one.
            /// </summary>
            public string Observacion
            {
                get { return (string)this[this.tabla.ObservacionColumn]; }
                set { this[this.tabla.ObservacionColumn] = value; }
            }

            /// <summary>
            /// A DBNull FechaCabezaDeFamilia throws here; IsFechaCabezaDeFamiliaNull below tests
            /// for it without reading the value.
            /// </summary>
            public DateTime FechaCabezaDeFamilia
            {
                get { return (DateTime)this[this.tabla.FechaCabezaDeFamiliaColumn]; }
                set { this[this.tabla.FechaCabezaDeFamiliaColumn] = value; }
            }

            public DateTime FechaTipoDiscapacidad
            {
                get { return (DateTime)this[this.tabla.FechaTipoDiscapacidadColumn]; }
                set { this[this.tabla.FechaTipoDiscapacidadColumn] = value; }
            }

            public DateTime FechaDiscapacidad
            {
                get { return (DateTime)this[this.tabla.FechaDiscapacidadColumn]; }
                set { this[this.tabla.FechaDiscapacidadColumn] = value; }
            }

            /// <summary>
            /// FechaGenero is the last column, ordinal 43, and its getter throws on DBNull like the
            /// other dates.
            /// </summary>
            public DateTime FechaGenero
            {
                get { return (DateTime)this[this.tabla.FechaGeneroColumn]; }
                set { this[this.tabla.FechaGeneroColumn] = value; }
            }
            // null checks that 055 EmpleadoUC makes before reading these columns
            public bool IsCodGeneroEmpleadoNull()
            {
                // Each helper passes its cached DataColumn to DataRow.IsNull, which returns true
                // only for DBNull, so an empty string or a zero still counts as a value.
                return this.IsNull(this.tabla.CodGeneroEmpleadoColumn);
            }

            /// <summary>
            /// With Telefono set to an empty string this returns false and the getter returns that
            /// empty string; only a DBNull cell returns true.
            /// </summary>
            public bool IsTelefonoNull()
            {
                return this.IsNull(this.tabla.TelefonoColumn);
            }

            /// <summary>
            /// A true result means the decimal getter for CodAccesoGrupo would throw.
            /// </summary>
            public bool IsCodAccesoGrupoNull()
            {
                return this.IsNull(this.tabla.CodAccesoGrupoColumn);
            }

            /// <summary>
            /// A true result means the decimal getter for CodNivelEducacion would throw.
            /// </summary>
            public bool IsCodNivelEducacionNull()
            {
                return this.IsNull(this.tabla.CodNivelEducacionColumn);
            }

            public bool IsEMailNull()
            {
                return this.IsNull(this.tabla.EMailColumn);
            }

            public bool IsEMailPersonalNull()
            {
                return this.IsNull(this.tabla.EMailPersonalColumn);
            }

            public bool IsClaveNull()
            {
                return this.IsNull(this.tabla.ClaveColumn);
            }

            /// <summary>
            /// Libreta and LibretaClase are checked separately, so one can be DBNull while the
            /// other holds text.
            /// </summary>
            public bool IsLibretaNull()
            {
                return this.IsNull(this.tabla.LibretaColumn);
            }

            public bool IsLibretaClaseNull()
            {
                return this.IsNull(this.tabla.LibretaClaseColumn);
            }

            public bool IsDistritoNull()
            {
                return this.IsNull(this.tabla.DistritoColumn);
            }

            /// <summary>
            /// Movil's decimal getter throws on DBNull, so callers need a false result here before
            /// they read it.
            /// </summary>
            public bool IsMovilNull()
            {
                return this.IsNull(this.tabla.MovilColumn);
            }

            /// <summary>
            /// Call this before reading FechaExpDocumento, whose DateTime unbox fails on DBNull.
            /// </summary>
            public bool IsFechaExpDocumentoNull()
            {
                return this.IsNull(this.tabla.FechaExpDocumentoColumn);
            }

            /// <summary>
            /// The lowercase letter after Is follows the column name, so the method is
            /// IscodtipoDiscapacidadNull, not IsCodtipoDiscapacidadNull.
            /// </summary>
            public bool IscodtipoDiscapacidadNull()
            {
                return this.IsNull(this.tabla.codtipoDiscapacidadColumn);
            }

            public bool IsObservacionNull()
            {
                return this.IsNull(this.tabla.ObservacionColumn);
            }

            /// <summary>
            /// Uses the same lowercase naming as the column codSubtipoDiscapacidad.
            /// </summary>
            public bool IscodSubtipoDiscapacidadNull()
            {
                return this.IsNull(this.tabla.codSubtipoDiscapacidadColumn);
            }

            /// <summary>
            /// FechaCabezaDeFamilia can be DBNull even when CabezaDeHogar holds a value, because
            /// the row does not link the two.
            /// </summary>
            public bool IsFechaCabezaDeFamiliaNull()
            {
                return this.IsNull(this.tabla.FechaCabezaDeFamiliaColumn);
            }

            public bool IsFechaDiscapacidadNull()
            {
                return this.IsNull(this.tabla.FechaDiscapacidadColumn);
            }

            public bool IsFechaTipoDiscapacidadNull()
            {
                return this.IsNull(this.tabla.FechaTipoDiscapacidadColumn);
            }

            /// <summary>
            /// Covers the last column, FechaGenero. Date helpers return true only for DBNull, so a
            /// stored DateTime.MinValue counts as a value and gives false.
            /// </summary>
            public bool IsFechaGeneroNull()
            {
                return this.IsNull(this.tabla.FechaGeneroColumn);
            }
        }
    }
}
