/*
 * Defines a data set holding one in-memory table, Familiar_TPP, with 31 columns: 10 decimal, 16
 * string and 5 DateTime. The table constructor creates them in a fixed order and exposes each one
 * both as a DataColumn property and as a typed property on the row class. The table's factory
 * overrides make every row it creates, loads or clones a Familiar_TPPRow. That row caches its
 * table, so each property reaches its column object without a lookup by name. The typed getters
 * cast without checking for DBNull, so callers pair them with the sixteen Is*Null methods, and ten
 * extra read-only getters expose some of the same columns under differently cased names.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado FamiliarDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que FamiliarBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class FamiliarDs : DataSet
    {
        /// <summary>
        /// Assigned only in the constructor; the Familiar_TPP property returns this same instance
        /// for the life of the set.
        /// </summary>
        private Familiar_TPPDataTable tablaFamiliar_TPP;

        public FamiliarDs()
        {
            this.DataSetName = "FamiliarDs";
            this.tablaFamiliar_TPP = new Familiar_TPPDataTable();
            // This is the set's only table, at Tables[0]; a data adapter fill that targets the
            // table name Familiar_TPP puts its rows here rather than into a new untyped table.
            this.Tables.Add(this.tablaFamiliar_TPP);
        }

        public Familiar_TPPDataTable Familiar_TPP
        {
            get { return this.tablaFamiliar_TPP; }
        }

        [Serializable]
        public partial class Familiar_TPPDataTable : TypedTableBase<Familiar_TPPRow>
        {
            /// <summary>
            /// These fields match the order in which the constructor adds the columns, so ordinal 0
            /// is CodEmpleado and ordinal 30 is FECHAFINDEPTRIBUTARIO; a positional reader depends
            /// on the order of the Columns.Add calls, not on this list.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaConsecutivo;
            private DataColumn columnaNumDoc;
            private DataColumn columnaCodTipoDocumento;
            private DataColumn columnaNombre;
            private DataColumn columnaFechaNacimiento;
            private DataColumn columnaSubsidio;
            private DataColumn columnaDependencia;
            private DataColumn columnaCodParentesco;
            private DataColumn columnaCodCiudadNacimiento;
            private DataColumn columnaTelefono;
            private DataColumn columnaDireccion;
            private DataColumn columnaGrupoSanguineo;
            private DataColumn columnaCodCiudadResidencia;
            private DataColumn columnaEMail;
            private DataColumn columnaNombre1;
            private DataColumn columnaNombre2;
            private DataColumn columnaApellido1;
            private DataColumn columnaApellido2;
            private DataColumn columnaCodConceptoUPC;
            private DataColumn columnaContactoEmergencia;
            private DataColumn columnaCodtipodiscapacidad;
            private DataColumn columnaCodgradodiscapacidad;
            private DataColumn columnaCondicionespecial;
            private DataColumn columnaCODMEDICINAPREPAGADA;
            private DataColumn columnaBENEFICIOSPREPAGADA;
            private DataColumn columnaFECHAINIBENEFICIOSPREPAGADA;
            private DataColumn columnaFECHAFINBENEFICIOSPREPAGADA;
            private DataColumn columnaDEPTRIBUTARIO;
            private DataColumn columnaFECHAINIDEPTRIBUTARIO;
            private DataColumn columnaFECHAFINDEPTRIBUTARIO;

            public Familiar_TPPDataTable()
            {
                // Fills and XML serialization match tables by this name; a fill under a different
                // name would create a separate plain table and leave this one empty.
                this.TableName = "Familiar_TPP";
                // No column sets AllowDBNull to false, DefaultValue, MaxLength or a primary key,
                // so every column accepts DBNull, a new row starts with all 31 columns DBNull, and
                // two rows with the same CodEmpleado and Consecutivo can coexist.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaConsecutivo = new DataColumn("Consecutivo", typeof(decimal));
                this.Columns.Add(this.columnaConsecutivo);
                this.columnaNumDoc = new DataColumn("NumDoc", typeof(string));
                this.Columns.Add(this.columnaNumDoc);
                this.columnaCodTipoDocumento = new DataColumn("CodTipoDocumento", typeof(decimal));
                this.Columns.Add(this.columnaCodTipoDocumento);
                this.columnaNombre = new DataColumn("Nombre", typeof(string));
                this.Columns.Add(this.columnaNombre);
                // This is the first of the five DateTime columns; the other four come later as two
                // start and end pairs, and nothing in the table requires a start to fall before
                // its end.
                this.columnaFechaNacimiento = new DataColumn("FechaNacimiento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNacimiento);
                this.columnaSubsidio = new DataColumn("Subsidio", typeof(string));
                this.Columns.Add(this.columnaSubsidio);
                this.columnaDependencia = new DataColumn("Dependencia", typeof(string));
                this.Columns.Add(this.columnaDependencia);
                this.columnaCodParentesco = new DataColumn("CodParentesco", typeof(decimal));
                this.Columns.Add(this.columnaCodParentesco);
                this.columnaCodCiudadNacimiento = new DataColumn("CodCiudadNacimiento", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadNacimiento);
                this.columnaTelefono = new DataColumn("Telefono", typeof(string));
                this.Columns.Add(this.columnaTelefono);
                this.columnaDireccion = new DataColumn("Direccion", typeof(string));
                this.Columns.Add(this.columnaDireccion);
                this.columnaGrupoSanguineo = new DataColumn("GrupoSanguineo", typeof(string));
                this.Columns.Add(this.columnaGrupoSanguineo);
                this.columnaCodCiudadResidencia = new DataColumn("CodCiudadResidencia", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadResidencia);
                this.columnaEMail = new DataColumn("EMail", typeof(string));
                this.Columns.Add(this.columnaEMail);
                // The name parts Nombre1, Nombre2, Apellido1 and Apellido2 are stored alongside
                // Nombre as independent columns; nothing here derives Nombre from them or keeps
                // them consistent.
                this.columnaNombre1 = new DataColumn("Nombre1", typeof(string));
                this.Columns.Add(this.columnaNombre1);
                this.columnaNombre2 = new DataColumn("Nombre2", typeof(string));
                this.Columns.Add(this.columnaNombre2);
                this.columnaApellido1 = new DataColumn("Apellido1", typeof(string));
                this.Columns.Add(this.columnaApellido1);
                this.columnaApellido2 = new DataColumn("Apellido2", typeof(string));
                this.Columns.Add(this.columnaApellido2);
                this.columnaCodConceptoUPC = new DataColumn("CodConceptoUPC", typeof(decimal));
                this.Columns.Add(this.columnaCodConceptoUPC);
                this.columnaContactoEmergencia = new DataColumn("ContactoEmergencia", typeof(string));
                this.Columns.Add(this.columnaContactoEmergencia);
                this.columnaCodtipodiscapacidad = new DataColumn("Codtipodiscapacidad", typeof(decimal));
                this.Columns.Add(this.columnaCodtipodiscapacidad);
                this.columnaCodgradodiscapacidad = new DataColumn("Codgradodiscapacidad", typeof(decimal));
                this.Columns.Add(this.columnaCodgradodiscapacidad);
                this.columnaCondicionespecial = new DataColumn("Condicionespecial", typeof(string));
                this.Columns.Add(this.columnaCondicionespecial);
                // This column is typed decimal, even though one alias getter on the row returns it
                // as text through Convert.ToString.
                this.columnaCODMEDICINAPREPAGADA = new DataColumn("CODMEDICINAPREPAGADA", typeof(decimal));
                this.Columns.Add(this.columnaCODMEDICINAPREPAGADA);
                this.columnaBENEFICIOSPREPAGADA = new DataColumn("BENEFICIOSPREPAGADA", typeof(string));
                this.Columns.Add(this.columnaBENEFICIOSPREPAGADA);
                this.columnaFECHAINIBENEFICIOSPREPAGADA = new DataColumn("FECHAINIBENEFICIOSPREPAGADA", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINIBENEFICIOSPREPAGADA);
                this.columnaFECHAFINBENEFICIOSPREPAGADA = new DataColumn("FECHAFINBENEFICIOSPREPAGADA", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFINBENEFICIOSPREPAGADA);
                this.columnaDEPTRIBUTARIO = new DataColumn("DEPTRIBUTARIO", typeof(string));
                this.Columns.Add(this.columnaDEPTRIBUTARIO);
                this.columnaFECHAINIDEPTRIBUTARIO = new DataColumn("FECHAINIDEPTRIBUTARIO", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAINIDEPTRIBUTARIO);
                this.columnaFECHAFINDEPTRIBUTARIO = new DataColumn("FECHAFINDEPTRIBUTARIO", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFINDEPTRIBUTARIO);
            }

            /// <summary>
            /// Used by runtime deserialization: the base constructor restores rows and schema from
            /// the serialized info.
            /// </summary>
            protected Familiar_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each column property returns the same DataColumn instance that the row properties
            /// use, so it can be passed to a row's indexer or IsNull for direct access without a
            /// name lookup.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn ConsecutivoColumn
            {
                get { return this.columnaConsecutivo; }
            }

            public DataColumn NumDocColumn
            {
                get { return this.columnaNumDoc; }
            }

            public DataColumn CodTipoDocumentoColumn
            {
                get { return this.columnaCodTipoDocumento; }
            }

            public DataColumn NombreColumn
            {
                get { return this.columnaNombre; }
            }

            public DataColumn FechaNacimientoColumn
            {
                get { return this.columnaFechaNacimiento; }
            }

            public DataColumn SubsidioColumn
            {
                get { return this.columnaSubsidio; }
            }

            public DataColumn DependenciaColumn
            {
                get { return this.columnaDependencia; }
            }

            public DataColumn CodParentescoColumn
            {
                get { return this.columnaCodParentesco; }
            }

            public DataColumn CodCiudadNacimientoColumn
            {
                get { return this.columnaCodCiudadNacimiento; }
            }

            public DataColumn TelefonoColumn
            {
                get { return this.columnaTelefono; }
            }

            public DataColumn DireccionColumn
            {
                get { return this.columnaDireccion; }
            }

            public DataColumn GrupoSanguineoColumn
            {
                get { return this.columnaGrupoSanguineo; }
            }

            public DataColumn CodCiudadResidenciaColumn
            {
                get { return this.columnaCodCiudadResidencia; }
            }

            public DataColumn EMailColumn
            {
                get { return this.columnaEMail; }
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

            public DataColumn CodConceptoUPCColumn
            {
                get { return this.columnaCodConceptoUPC; }
            }

            public DataColumn ContactoEmergenciaColumn
            {
                get { return this.columnaContactoEmergencia; }
            }

            public DataColumn CodtipodiscapacidadColumn
            {
                get { return this.columnaCodtipodiscapacidad; }
            }

            public DataColumn CodgradodiscapacidadColumn
            {
                get { return this.columnaCodgradodiscapacidad; }
            }

            public DataColumn CondicionespecialColumn
            {
                get { return this.columnaCondicionespecial; }
            }

            /// <summary>
            /// The three prepaid columns and the three tax-dependent columns each form a value with
            /// a start date and an end date; each of the six has its own Is*Null check on the row.
            /// </summary>
            public DataColumn CODMEDICINAPREPAGADAColumn
            {
                get { return this.columnaCODMEDICINAPREPAGADA; }
            }

            public DataColumn BENEFICIOSPREPAGADAColumn
            {
                get { return this.columnaBENEFICIOSPREPAGADA; }
            }

            public DataColumn FECHAINIBENEFICIOSPREPAGADAColumn
            {
                get { return this.columnaFECHAINIBENEFICIOSPREPAGADA; }
            }

            public DataColumn FECHAFINBENEFICIOSPREPAGADAColumn
            {
                get { return this.columnaFECHAFINBENEFICIOSPREPAGADA; }
            }

            public DataColumn DEPTRIBUTARIOColumn
            {
                get { return this.columnaDEPTRIBUTARIO; }
            }

            public DataColumn FECHAINIDEPTRIBUTARIOColumn
            {
                get { return this.columnaFECHAINIDEPTRIBUTARIO; }
            }

            public DataColumn FECHAFINDEPTRIBUTARIOColumn
            {
                get { return this.columnaFECHAFINDEPTRIBUTARIO; }
            }

            public int Count
            {
                // Same value as Rows.Count; 0 until a fill or an AddFamiliar_TPPRow call.
                get { return this.Rows.Count; }
            }

            public Familiar_TPPRow this[int index]
            {
                // Reads Rows in load or insertion order; an index outside 0..Count-1 throws from
                // the collection, and the cast holds because NewRowFromBuilder only produces
                // Familiar_TPPRow objects.
                get { return (Familiar_TPPRow)this.Rows[index]; }
            }

            public Familiar_TPPRow NewFamiliar_TPPRow()
            {
                // Returns a detached row with every column DBNull; set at least the columns that
                // readers will fetch through typed getters before adding it, or those reads will
                // throw.
                return (Familiar_TPPRow)this.NewRow();
            }

            public void AddFamiliar_TPPRow(Familiar_TPPRow row)
            {
                // Attaches the row so Count and the indexer include it; Rows.Add throws if the row
                // already belongs to a table, and it does not check for a duplicate CodEmpleado
                // and Consecutivo.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // DataTable calls this when cloning or copying, so Clone() and Copy() return a
                // Familiar_TPPDataTable with the same 31 columns.
                return new Familiar_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row made by NewRow or by a data adapter fill is built here, which keeps
                // the casts in the indexer and in NewFamiliar_TPPRow valid.
                return new Familiar_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                // Lets DataTable create row arrays of the typed class, such as those returned by
                // Select.
                return typeof(Familiar_TPPRow);
            }
        }

        public partial class Familiar_TPPRow : DataRow
        {
            private Familiar_TPPDataTable tabla;

            internal Familiar_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // The builder has already linked the row to the table that called
                // NewRowFromBuilder, so this cast succeeds; the cached table saves a cast on each
                // of the property reads below.
                this.tabla = (Familiar_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // Decimal getters unbox the stored object: a row loaded with CodEmpleado 1001
                // returns 1001m, while a DBNull value throws InvalidCastException rather than
                // returning 0.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Consecutivo
            {
                get { return (decimal)this[this.tabla.ConsecutivoColumn]; }
                set { this[this.tabla.ConsecutivoColumn] = value; }
            }

            public string NumDoc
            {
                // Casting DBNull to string throws InvalidCastException rather than yielding null,
                // so string columns that may be empty need their Is*Null check first.
                get { return (string)this[this.tabla.NumDocColumn]; }
                set { this[this.tabla.NumDocColumn] = value; }
            }

            public decimal CodTipoDocumento
            {
                get { return (decimal)this[this.tabla.CodTipoDocumentoColumn]; }
                set { this[this.tabla.CodTipoDocumentoColumn] = value; }
            }

            public string Nombre
            {
                get { return (string)this[this.tabla.NombreColumn]; }
                set { this[this.tabla.NombreColumn] = value; }
            }

            public DateTime FechaNacimiento
            {
                // FechaNacimiento has no Is*Null method in this row, so reading it assumes the
                // fill supplied a date; a DBNull value throws on the cast.
                get { return (DateTime)this[this.tabla.FechaNacimientoColumn]; }
                set { this[this.tabla.FechaNacimientoColumn] = value; }
            }

            public string Subsidio
            {
                get { return (string)this[this.tabla.SubsidioColumn]; }
                set { this[this.tabla.SubsidioColumn] = value; }
            }

            public string Dependencia
            {
                get { return (string)this[this.tabla.DependenciaColumn]; }
                set { this[this.tabla.DependenciaColumn] = value; }
            }

            public decimal CodParentesco
            {
                get { return (decimal)this[this.tabla.CodParentescoColumn]; }
                set { this[this.tabla.CodParentescoColumn] = value; }
            }

            public decimal CodCiudadNacimiento
            {
                get { return (decimal)this[this.tabla.CodCiudadNacimientoColumn]; }
                set { this[this.tabla.CodCiudadNacimientoColumn] = value; }
            }

            public string Telefono
            {
                get { return (string)this[this.tabla.TelefonoColumn]; }
                set { this[this.tabla.TelefonoColumn] = value; }
            }

            public string Direccion
            {
                get { return (string)this[this.tabla.DireccionColumn]; }
                set { this[this.tabla.DireccionColumn] = value; }
            }

            public string GrupoSanguineo
            {
                get { return (string)this[this.tabla.GrupoSanguineoColumn]; }
                set { this[this.tabla.GrupoSanguineoColumn] = value; }
            }

            public decimal CodCiudadResidencia
            {
                get { return (decimal)this[this.tabla.CodCiudadResidenciaColumn]; }
                set { this[this.tabla.CodCiudadResidenciaColumn] = value; }
            }

            public string EMail
            {
                get { return (string)this[this.tabla.EMailColumn]; }
                set { this[this.tabla.EMailColumn] = value; }
            }

            public string Nombre1
            {
                get { return (string)this[this.tabla.Nombre1Column]; }
                set { this[this.tabla.Nombre1Column] = value; }
            }

            /// <summary>
            /// IsNombre2Null and IsApellido2Null guard the second name parts, while Nombre1 and
            /// Apellido1 have no such method here, so reading the first parts assumes a value is
            /// present.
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

            public string Apellido2
            {
                get { return (string)this[this.tabla.Apellido2Column]; }
                set { this[this.tabla.Apellido2Column] = value; }
            }

            public decimal CodConceptoUPC
            {
                // CodConceptoUPC, Codtipodiscapacidad, Codgradodiscapacidad and
                // CODMEDICINAPREPAGADA are the decimal columns with Is*Null checks; the other
                // decimal codes are read without a guard.
                get { return (decimal)this[this.tabla.CodConceptoUPCColumn]; }
                set { this[this.tabla.CodConceptoUPCColumn] = value; }
            }

            public string ContactoEmergencia
            {
                get { return (string)this[this.tabla.ContactoEmergenciaColumn]; }
                set { this[this.tabla.ContactoEmergenciaColumn] = value; }
            }

            public decimal Codtipodiscapacidad
            {
                get { return (decimal)this[this.tabla.CodtipodiscapacidadColumn]; }
                set { this[this.tabla.CodtipodiscapacidadColumn] = value; }
            }

            public decimal Codgradodiscapacidad
            {
                get { return (decimal)this[this.tabla.CodgradodiscapacidadColumn]; }
                set { this[this.tabla.CodgradodiscapacidadColumn] = value; }
            }

            public string Condicionespecial
            {
                get { return (string)this[this.tabla.CondicionespecialColumn]; }
                set { this[this.tabla.CondicionespecialColumn] = value; }
            }

            public decimal CODMEDICINAPREPAGADA
            {
                get { return (decimal)this[this.tabla.CODMEDICINAPREPAGADAColumn]; }
                // The setter stores the decimal as given, so a row set to 3m reads back 3m here
                // and "3" through the Convert.ToString alias getter.
                set { this[this.tabla.CODMEDICINAPREPAGADAColumn] = value; }
            }

            public string BENEFICIOSPREPAGADA
            {
                get { return (string)this[this.tabla.BENEFICIOSPREPAGADAColumn]; }
                set { this[this.tabla.BENEFICIOSPREPAGADAColumn] = value; }
            }

            public DateTime FECHAINIBENEFICIOSPREPAGADA
            {
                // The setters for the date pairs store each value on its own, so a start date
                // later than its end date is accepted as is.
                get { return (DateTime)this[this.tabla.FECHAINIBENEFICIOSPREPAGADAColumn]; }
                set { this[this.tabla.FECHAINIBENEFICIOSPREPAGADAColumn] = value; }
            }

            public DateTime FECHAFINBENEFICIOSPREPAGADA
            {
                get { return (DateTime)this[this.tabla.FECHAFINBENEFICIOSPREPAGADAColumn]; }
                set { this[this.tabla.FECHAFINBENEFICIOSPREPAGADAColumn] = value; }
            }

            public string DEPTRIBUTARIO
            {
                get { return (string)this[this.tabla.DEPTRIBUTARIOColumn]; }
                set { this[this.tabla.DEPTRIBUTARIOColumn] = value; }
            }

            public DateTime FECHAINIDEPTRIBUTARIO
            {
                get { return (DateTime)this[this.tabla.FECHAINIDEPTRIBUTARIOColumn]; }
                set { this[this.tabla.FECHAINIDEPTRIBUTARIOColumn] = value; }
            }

            public DateTime FECHAFINDEPTRIBUTARIO
            {
                get { return (DateTime)this[this.tabla.FECHAFINDEPTRIBUTARIOColumn]; }
                set { this[this.tabla.FECHAFINDEPTRIBUTARIOColumn] = value; }
            }

            public bool IsApellido2Null()
            {
                // Example: for a row loaded with Apellido2 as DBNull, IsApellido2Null() returns
                // true and reading Apellido2 throws; once Apellido2 is set to a string, the check
                // returns false and the getter returns that string.
                return this.IsNull(this.tabla.Apellido2Column);
            }

            public bool IsBeneficiosPrepagadaNull()
            {
                return this.IsNull(this.tabla.BENEFICIOSPREPAGADAColumn);
            }

            public bool IsCodConceptoUPCNull()
            {
                return this.IsNull(this.tabla.CodConceptoUPCColumn);
            }

            public bool IsCodGradoDiscapacidadNull()
            {
                return this.IsNull(this.tabla.CodgradodiscapacidadColumn);
            }

            public bool IsCodTipoDIscapacidadNull()
            {
                // Several of these checks use casing that differs from the column-based
                // properties, such as CodTipoDIscapacidad against Codtipodiscapacidad, and they
                // pair with the alias getters at the end of the class.
                return this.IsNull(this.tabla.CodtipodiscapacidadColumn);
            }

            public bool IsCodmedicinaPrepagadaNull()
            {
                return this.IsNull(this.tabla.CODMEDICINAPREPAGADAColumn);
            }

            public bool IsCondicionEspecialNull()
            {
                return this.IsNull(this.tabla.CondicionespecialColumn);
            }

            public bool IsDepTributarioNull()
            {
                return this.IsNull(this.tabla.DEPTRIBUTARIOColumn);
            }

            public bool IsDireccionNull()
            {
                return this.IsNull(this.tabla.DireccionColumn);
            }

            public bool IsEMailNull()
            {
                return this.IsNull(this.tabla.EMailColumn);
            }

            public bool IsFechaFinBeneficiosPrepagadaNull()
            {
                // Each date column in the two start and end pairs has its own check, so a row can
                // have a start date with the end still DBNull; test each date before reading it.
                return this.IsNull(this.tabla.FECHAFINBENEFICIOSPREPAGADAColumn);
            }

            public bool IsFechaFinDepTributarioNull()
            {
                return this.IsNull(this.tabla.FECHAFINDEPTRIBUTARIOColumn);
            }

            public bool IsFechaIniBeneficiosPrepagadaNull()
            {
                return this.IsNull(this.tabla.FECHAINIBENEFICIOSPREPAGADAColumn);
            }

            public bool IsFechaIniDepTributarioNull()
            {
                return this.IsNull(this.tabla.FECHAINIDEPTRIBUTARIOColumn);
            }

            public bool IsNombre2Null()
            {
                return this.IsNull(this.tabla.Nombre2Column);
            }

            public bool IsTelefonoNull()
            {
                // Telefono, Direccion and EMail can be checked here, but GrupoSanguineo,
                // CodCiudadResidencia and ContactoEmergencia have no matching method, so their
                // getters assume a value.
                return this.IsNull(this.tabla.TelefonoColumn);
            }

            // the names under which 055's FamiliarUC reads these same columns (their Is*Null checks are above)
            public string CodmedicinaPrepagada { get { return Convert.ToString(this[this.tabla.CODMEDICINAPREPAGADAColumn]); } }
            /// <summary>
            /// Unlike CodmedicinaPrepagada just above, which goes through Convert.ToString and so
            /// does not throw on DBNull, these aliases cast directly and throw InvalidCastException
            /// when their Is*Null check would return true.
            /// </summary>
            public decimal CodTipoDIscapacidad { get { return (decimal)this[this.tabla.CodtipodiscapacidadColumn]; } }
            public decimal CodGradoDiscapacidad { get { return (decimal)this[this.tabla.CodgradodiscapacidadColumn]; } }
            public string CondicionEspecial { get { return (string)this[this.tabla.CondicionespecialColumn]; } }
            public string BeneficiosPrepagada { get { return (string)this[this.tabla.BENEFICIOSPREPAGADAColumn]; } }
            /// <summary>
            /// These aliases read the same column objects as the upper-case properties, so an
            /// assignment through a setter such as FECHAINIBENEFICIOSPREPAGADA shows up here at
            /// once.
            /// </summary>
            public DateTime FechaIniBeneficiosPrepagada { get { return (DateTime)this[this.tabla.FECHAINIBENEFICIOSPREPAGADAColumn]; } }
            public DateTime FechaFinBeneficiosPrepagada { get { return (DateTime)this[this.tabla.FECHAFINBENEFICIOSPREPAGADAColumn]; } }
            public string DepTributario { get { return (string)this[this.tabla.DEPTRIBUTARIOColumn]; } }
            public DateTime FechaIniDepTributario { get { return (DateTime)this[this.tabla.FECHAINIDEPTRIBUTARIOColumn]; } }
            /// <summary>
            /// These are read-only: the aliases have no setters, so writes go through the
            /// column-named properties above.
            /// </summary>
            public DateTime FechaFinDepTributario { get { return (DateTime)this[this.tabla.FECHAFINDEPTRIBUTARIOColumn]; } }
        }
    }
}
