/*
 * Keeps the studies of employees in memory as a typed DataSet, so callers reach each column of
 * Academica_TPP through a named property of the right type instead of a string indexer and a cast
 * of their own. The DataSet constructor builds one Academica_TPPDataTable and adds it to Tables,
 * and that table's constructor defines the twenty columns in a fixed order. The table's overrides
 * make ADO.NET create an Academica_TPPRow for every new, loaded or copied row. Each row keeps a
 * reference to its table and reaches its columns through the table's column properties, which look
 * columns up by name, so each name must match in both places.
 */
using System;
using System.Data;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// DataSet tipado AcademicaDs en su forma mas simple: la tabla Academica_TPP (un estudio del empleado) como la lee 055 AcademicaUC.
    /// </summary>
    [Serializable]
    public partial class AcademicaDs : DataSet
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so the Academica_TPP property and the
        /// entry in Tables always point to the same object.
        /// </summary>
        private Academica_TPPDataTable tablaAcademica_TPP;

        /// <summary>
        /// DataSetName becomes the root element name if the set is written to or read from XML, so
        /// changing it changes that XML shape.
        /// </summary>
        public AcademicaDs()
        {
            this.DataSetName = "AcademicaDs";
            this.tablaAcademica_TPP = new Academica_TPPDataTable();
            // Adding the table ties it to this DataSet, so Clear, Merge, AcceptChanges and XML
            // output on the set include it. A DataTable can belong to only one DataSet, so this
            // instance cannot also be added to another.
            this.Tables.Add(this.tablaAcademica_TPP);
        }

        /// <summary>
        /// Gives callers the typed table to fill and to enumerate as Academica_TPPRow objects
        /// through TypedTableBase.
        /// </summary>
        public Academica_TPPDataTable Academica_TPP
        {
            get { return this.tablaAcademica_TPP; }
        }

        [Serializable]
        public partial class Academica_TPPDataTable : TypedTableBase<Academica_TPPRow>
        {
            /// <summary>
            /// No column gets AllowDBNull set to false, a default value or a primary key. Every
            /// column therefore accepts DBNull, and rows that repeat a CodEmpleado and Consecutivo
            /// pair are not rejected in memory.
            /// </summary>
            public Academica_TPPDataTable()
            {
                this.TableName = "Academica_TPP";
                // Codes, counters and flags are stored as decimal, and the row properties read
                // them back with a direct decimal cast.
                this.Columns.Add(new DataColumn("CodEmpleado", typeof(decimal)));
                this.Columns.Add(new DataColumn("Consecutivo", typeof(decimal)));
                this.Columns.Add(new DataColumn("FechaIni", typeof(DateTime)));
                this.Columns.Add(new DataColumn("CodAreaConocimiento", typeof(decimal)));
                this.Columns.Add(new DataColumn("Programa", typeof(string)));
                this.Columns.Add(new DataColumn("CodInstitucion", typeof(decimal)));
                this.Columns.Add(new DataColumn("Institucion", typeof(string)));
                this.Columns.Add(new DataColumn("FechaFin", typeof(DateTime)));
                this.Columns.Add(new DataColumn("Acreditado", typeof(decimal)));
                // CodModalidadAcademica is a text code, unlike the decimal Cod columns around it,
                // so its row property takes and returns string.
                this.Columns.Add(new DataColumn("CodModalidadAcademica", typeof(string)));
                this.Columns.Add(new DataColumn("Intensidad", typeof(decimal)));
                this.Columns.Add(new DataColumn("CodMedidaTiempo", typeof(decimal)));
                // CodTipoEstudio is also text, which matches the string type code used to filter
                // the modality and education-level lists.
                this.Columns.Add(new DataColumn("CodTipoEstudio", typeof(string)));
                this.Columns.Add(new DataColumn("PeriodoAprobado", typeof(decimal)));
                this.Columns.Add(new DataColumn("TarjetaProfesional", typeof(string)));
                this.Columns.Add(new DataColumn("CodNivelEducacion", typeof(decimal)));
                this.Columns.Add(new DataColumn("ActaGrado", typeof(string)));
                this.Columns.Add(new DataColumn("FechaGrado", typeof(DateTime)));
                this.Columns.Add(new DataColumn("Folio", typeof(string)));
                this.Columns.Add(new DataColumn("Libro", typeof(string)));
            }

            /// <summary>
            /// Every column property looks up Columns by name on each call. If a name here does not
            /// match one added in the constructor, the lookup returns null, and the row property
            /// that passes that null to the row indexer fails.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.Columns["CodEmpleado"]; }
            }

            public DataColumn ConsecutivoColumn
            {
                get { return this.Columns["Consecutivo"]; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.Columns["FechaIni"]; }
            }

            public DataColumn CodAreaConocimientoColumn
            {
                get { return this.Columns["CodAreaConocimiento"]; }
            }

            public DataColumn ProgramaColumn
            {
                get { return this.Columns["Programa"]; }
            }

            public DataColumn CodInstitucionColumn
            {
                get { return this.Columns["CodInstitucion"]; }
            }

            public DataColumn InstitucionColumn
            {
                get { return this.Columns["Institucion"]; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.Columns["FechaFin"]; }
            }

            public DataColumn AcreditadoColumn
            {
                get { return this.Columns["Acreditado"]; }
            }

            public DataColumn CodModalidadAcademicaColumn
            {
                get { return this.Columns["CodModalidadAcademica"]; }
            }

            public DataColumn IntensidadColumn
            {
                get { return this.Columns["Intensidad"]; }
            }

            public DataColumn CodMedidaTiempoColumn
            {
                get { return this.Columns["CodMedidaTiempo"]; }
            }

            public DataColumn CodTipoEstudioColumn
            {
                get { return this.Columns["CodTipoEstudio"]; }
            }

            public DataColumn PeriodoAprobadoColumn
            {
                get { return this.Columns["PeriodoAprobado"]; }
            }

            public DataColumn TarjetaProfesionalColumn
            {
                get { return this.Columns["TarjetaProfesional"]; }
            }

            public DataColumn CodNivelEducacionColumn
            {
                get { return this.Columns["CodNivelEducacion"]; }
            }

            public DataColumn ActaGradoColumn
            {
                get { return this.Columns["ActaGrado"]; }
            }

            public DataColumn FechaGradoColumn
            {
                get { return this.Columns["FechaGrado"]; }
            }

            public DataColumn FolioColumn
            {
                get { return this.Columns["Folio"]; }
            }

            public DataColumn LibroColumn
            {
                get { return this.Columns["Libro"]; }
            }

            /// <summary>
            /// Clone and Copy get their new table through this override, so a copy is still an
            /// Academica_TPPDataTable and not a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Academica_TPPDataTable();
            }

            /// <summary>
            /// NewRow and data loading both create rows through this hook, so every row in the
            /// table is an Academica_TPPRow. That is why callers can cast rows, or enumerate them
            /// typed, without checks.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Academica_TPPRow(builder);
            }

            /// <summary>
            /// Tells the base DataTable which row class to use when it builds arrays of rows, so
            /// those arrays hold Academica_TPPRow elements.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Academica_TPPRow);
            }
        }

        public partial class Academica_TPPRow : DataRow
        {
            private Academica_TPPDataTable tabla;

            /// <summary>
            /// The cast holds for every row made by NewRowFromBuilder above, because only an
            /// Academica_TPPDataTable creates them. Storing the table here saves repeating the cast
            /// on each property access.
            /// </summary>
            internal Academica_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Academica_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // Each getter casts the stored object directly, so a column holding DBNull throws
                // InvalidCastException. Each setter accepts only the property's type, so clearing
                // a value to DBNull has to go through the row indexer.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Consecutivo
            {
                get { return (decimal)this[this.tabla.ConsecutivoColumn]; }
                set { this[this.tabla.ConsecutivoColumn] = value; }
            }

            public DateTime FechaIni
            {
                // FechaIni, FechaFin and FechaGrado keep whatever time part was loaded. Code that
                // compares these dates must take that into account.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public decimal CodAreaConocimiento
            {
                get { return (decimal)this[this.tabla.CodAreaConocimientoColumn]; }
                set { this[this.tabla.CodAreaConocimientoColumn] = value; }
            }

            public string Programa
            {
                get { return (string)this[this.tabla.ProgramaColumn]; }
                set { this[this.tabla.ProgramaColumn] = value; }
            }

            public decimal CodInstitucion
            {
                get { return (decimal)this[this.tabla.CodInstitucionColumn]; }
                set { this[this.tabla.CodInstitucionColumn] = value; }
            }

            public string Institucion
            {
                get { return (string)this[this.tabla.InstitucionColumn]; }
                set { this[this.tabla.InstitucionColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal Acreditado
            {
                get { return (decimal)this[this.tabla.AcreditadoColumn]; }
                set { this[this.tabla.AcreditadoColumn] = value; }
            }

            public string CodModalidadAcademica
            {
                get { return (string)this[this.tabla.CodModalidadAcademicaColumn]; }
                set { this[this.tabla.CodModalidadAcademicaColumn] = value; }
            }

            public decimal Intensidad
            {
                get { return (decimal)this[this.tabla.IntensidadColumn]; }
                set { this[this.tabla.IntensidadColumn] = value; }
            }

            public decimal CodMedidaTiempo
            {
                get { return (decimal)this[this.tabla.CodMedidaTiempoColumn]; }
                set { this[this.tabla.CodMedidaTiempoColumn] = value; }
            }

            public string CodTipoEstudio
            {
                get { return (string)this[this.tabla.CodTipoEstudioColumn]; }
                set { this[this.tabla.CodTipoEstudioColumn] = value; }
            }

            public decimal PeriodoAprobado
            {
                get { return (decimal)this[this.tabla.PeriodoAprobadoColumn]; }
                set { this[this.tabla.PeriodoAprobadoColumn] = value; }
            }

            public string TarjetaProfesional
            {
                get { return (string)this[this.tabla.TarjetaProfesionalColumn]; }
                set { this[this.tabla.TarjetaProfesionalColumn] = value; }
            }

            public decimal CodNivelEducacion
            {
                get { return (decimal)this[this.tabla.CodNivelEducacionColumn]; }
                set { this[this.tabla.CodNivelEducacionColumn] = value; }
            }

            public string ActaGrado
            {
                get { return (string)this[this.tabla.ActaGradoColumn]; }
                set { this[this.tabla.ActaGradoColumn] = value; }
            }

            public DateTime FechaGrado
            {
                get { return (DateTime)this[this.tabla.FechaGradoColumn]; }
                set { this[this.tabla.FechaGradoColumn] = value; }
            }

            public string Folio
            {
                get { return (string)this[this.tabla.FolioColumn]; }
                set { this[this.tabla.FolioColumn] = value; }
            }

            public string Libro
            {
                get { return (string)this[this.tabla.LibroColumn]; }
                set { this[this.tabla.LibroColumn] = value; }
            }

            /// <summary>
            /// Null checks exist for nine columns: FechaIni, FechaFin, Intensidad, PeriodoAprobado,
            /// TarjetaProfesional, ActaGrado, FechaGrado, Folio and Libro. Each asks the row
            /// whether the column holds DBNull without casting, so it does not throw, and it goes
            /// before the matching getter.
            /// </summary>
            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public bool IsIntensidadNull()
            {
                return this.IsNull(this.tabla.IntensidadColumn);
            }

            public bool IsPeriodoAprobadoNull()
            {
                return this.IsNull(this.tabla.PeriodoAprobadoColumn);
            }

            public bool IsTarjetaProfesionalNull()
            {
                return this.IsNull(this.tabla.TarjetaProfesionalColumn);
            }

            public bool IsActaGradoNull()
            {
                return this.IsNull(this.tabla.ActaGradoColumn);
            }

            public bool IsFechaGradoNull()
            {
                return this.IsNull(this.tabla.FechaGradoColumn);
            }

            public bool IsFolioNull()
            {
                return this.IsNull(this.tabla.FolioColumn);
            }

            /// <summary>
            /// Example: if a row is loaded with Libro as DBNull, IsLibroNull returns true while
            /// reading Libro would throw, so the check has to come before the read.
            /// </summary>
            public bool IsLibroNull()
            {
                return this.IsNull(this.tabla.LibroColumn);
            }
        }
    }
}
