/*
 * Builds a typed DataSet holding a single ObsEmpleado_TPP table whose twelve columns are created
 * in code, and exposes each column and each field through typed members. The table overrides the
 * DataTable factory hooks so that every row it makes is an ObsEmpleado_TPPRow. Each row caches its
 * table once, then reads and writes values by DataColumn object rather than by name. Seven of the
 * columns get IsNull helpers, which are the only way to test for DBNull before the casting getters
 * run.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado ObsEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que ObsEmpleadoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class ObsEmpleadoDs : DataSet
    {
        /// <summary>
        /// This is the set's only table, created once in the constructor and returned as is by
        /// ObsEmpleado_TPP, so every caller works on the same instance.
        /// </summary>
        private ObsEmpleado_TPPDataTable tablaObsEmpleado_TPP;

        public ObsEmpleadoDs()
        {
            this.DataSetName = "ObsEmpleadoDs";
            // Creating the table also creates its twelve columns. Adding it to Tables makes it
            // reachable by the name ObsEmpleado_TPP as well as through the typed property.
            this.tablaObsEmpleado_TPP = new ObsEmpleado_TPPDataTable();
            this.Tables.Add(this.tablaObsEmpleado_TPP);
        }

        public ObsEmpleado_TPPDataTable ObsEmpleado_TPP
        {
            get { return this.tablaObsEmpleado_TPP; }
        }

        [Serializable]
        public partial class ObsEmpleado_TPPDataTable : TypedTableBase<ObsEmpleado_TPPRow>
        {
            /// <summary>
            /// The column objects are kept so row accessors can index by DataColumn instead of
            /// looking a name up on each read.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaConsecutivo;
            private DataColumn columnaObsEmpleadoFecha;
            private DataColumn columnaCodObsEmpleadoTipo;
            private DataColumn columnaCodEmpleadoResponsable;
            private DataColumn columnaObs;
            private DataColumn columnaCodAccionTipo;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaValor;
            private DataColumn columnaFechaResolucion;
            private DataColumn columnaNumResolucion;

            /// <summary>
            /// Columns are added in this order, so their ordinals run from 0 for CodEmpleado to 11
            /// for NumResolucion. No column gets AllowDBNull set to false, a key or a default
            /// value, so every column accepts DBNull.
            /// </summary>
            public ObsEmpleado_TPPDataTable()
            {
                // TableName is the key by which the DataSet's Tables collection finds this table.
                this.TableName = "ObsEmpleado_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaConsecutivo = new DataColumn("Consecutivo", typeof(decimal));
                this.Columns.Add(this.columnaConsecutivo);
                this.columnaObsEmpleadoFecha = new DataColumn("ObsEmpleadoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaObsEmpleadoFecha);
                this.columnaCodObsEmpleadoTipo = new DataColumn("CodObsEmpleadoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodObsEmpleadoTipo);
                this.columnaCodEmpleadoResponsable = new DataColumn("CodEmpleadoResponsable", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoResponsable);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaCodAccionTipo = new DataColumn("CodAccionTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodAccionTipo);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaFechaResolucion = new DataColumn("FechaResolucion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaResolucion);
                this.columnaNumResolucion = new DataColumn("NumResolucion", typeof(string));
                this.Columns.Add(this.columnaNumResolucion);
            }

            /// <summary>
            /// The serialization runtime calls this constructor; it only hands the stream data to
            /// the base class.
            /// </summary>
            protected ObsEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn ConsecutivoColumn
            {
                get { return this.columnaConsecutivo; }
            }

            public DataColumn ObsEmpleadoFechaColumn
            {
                get { return this.columnaObsEmpleadoFecha; }
            }

            public DataColumn CodObsEmpleadoTipoColumn
            {
                get { return this.columnaCodObsEmpleadoTipo; }
            }

            public DataColumn CodEmpleadoResponsableColumn
            {
                get { return this.columnaCodEmpleadoResponsable; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn CodAccionTipoColumn
            {
                get { return this.columnaCodAccionTipo; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn FechaResolucionColumn
            {
                get { return this.columnaFechaResolucion; }
            }

            public DataColumn NumResolucionColumn
            {
                get { return this.columnaNumResolucion; }
            }

            /// <summary>
            /// Same value as Rows.Count. An empty table gives 0, and then even index 0 in the
            /// indexer below is out of range.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds for rows this table created, because NewRowFromBuilder returns an
            /// ObsEmpleado_TPPRow. An index outside 0 to Count minus 1 throws from Rows.
            /// </summary>
            public ObsEmpleado_TPPRow this[int index]
            {
                get { return (ObsEmpleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the result is typed. The row is detached
            /// and holds DBNull in every column until it is filled and passed to
            /// AddObsEmpleado_TPPRow.
            /// </summary>
            public ObsEmpleado_TPPRow NewObsEmpleado_TPPRow()
            {
                return (ObsEmpleado_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table, so each new row is added only
            /// once.
            /// </summary>
            public void AddObsEmpleado_TPPRow(ObsEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when cloning or copying, so the copy is again an
            /// ObsEmpleado_TPPDataTable with its own column objects.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ObsEmpleado_TPPDataTable();
            }

            /// <summary>
            /// Every row the table builds, including those from NewRow, is created here, which is
            /// what lets the indexer and the factory method cast.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ObsEmpleado_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ObsEmpleado_TPPRow);
            }
        }

        public partial class ObsEmpleado_TPPRow : DataRow
        {
            /// <summary>
            /// This field holds the owning table, cast once when the row is built so each property
            /// reaches the column objects without another cast.
            /// </summary>
            private ObsEmpleado_TPPDataTable tabla;

            internal ObsEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ObsEmpleado_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // The getter unboxes the stored object. On DBNull the cast throws
                // InvalidCastException.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                // Setters accept only non-null values, so a typed setter cannot write DBNull back
                // into a column.
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            /// <summary>
            /// Like CodEmpleado, the columns Consecutivo, ObsEmpleadoFecha, CodObsEmpleadoTipo and
            /// CodEmpleadoResponsable have no IsNull helper, so a row holding DBNull in any of them
            /// throws when that property is read.
            /// </summary>
            public decimal Consecutivo
            {
                get { return (decimal)this[this.tabla.ConsecutivoColumn]; }
                set { this[this.tabla.ConsecutivoColumn] = value; }
            }

            public DateTime ObsEmpleadoFecha
            {
                get { return (DateTime)this[this.tabla.ObsEmpleadoFechaColumn]; }
                set { this[this.tabla.ObsEmpleadoFechaColumn] = value; }
            }

            public decimal CodObsEmpleadoTipo
            {
                get { return (decimal)this[this.tabla.CodObsEmpleadoTipoColumn]; }
                set { this[this.tabla.CodObsEmpleadoTipoColumn] = value; }
            }

            public decimal CodEmpleadoResponsable
            {
                get { return (decimal)this[this.tabla.CodEmpleadoResponsableColumn]; }
                set { this[this.tabla.CodEmpleadoResponsableColumn] = value; }
            }

            public string Obs
            {
                // Casting DBNull to string throws rather than giving null, so IsObsNull must be
                // checked first; the same holds for NumResolucion.
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public decimal CodAccionTipo
            {
                get { return (decimal)this[this.tabla.CodAccionTipoColumn]; }
                set { this[this.tabla.CodAccionTipoColumn] = value; }
            }

            public DateTime FechaIni
            {
                // For a row where FechaIni is DBNull, IsFechaIniNull returns true and this getter
                // throws. FechaFin, Valor, CodAccionTipo and FechaResolucion behave the same way.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public DateTime FechaResolucion
            {
                get { return (DateTime)this[this.tabla.FechaResolucionColumn]; }
                set { this[this.tabla.FechaResolucionColumn] = value; }
            }

            public string NumResolucion
            {
                get { return (string)this[this.tabla.NumResolucionColumn]; }
                set { this[this.tabla.NumResolucionColumn] = value; }
            }

            /// <summary>
            /// Each of these seven helpers asks the row whether the current value in its column is
            /// DBNull. They are the only guards the row offers before the matching getters cast.
            /// </summary>
            public bool IsCodAccionTipoNull()
            {
                return this.IsNull(this.tabla.CodAccionTipoColumn);
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public bool IsFechaResolucionNull()
            {
                return this.IsNull(this.tabla.FechaResolucionColumn);
            }

            public bool IsNumResolucionNull()
            {
                return this.IsNull(this.tabla.NumResolucionColumn);
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }
        }
    }
}
