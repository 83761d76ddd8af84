/*
 * Defines a strongly typed DataSet whose five tables are created in code when the DataSet is
 * built, each with a typed row class. Only PuntoEmpleado_TPP is kept in a field and exposed
 * through a property, with count, index, create and add helpers. The other four are reached
 * through Tables by name and a cast, or enumerated as typed rows through TypedTableBase. Each
 * table overrides CreateInstance, NewRowFromBuilder and GetRowType so that NewRow and copies
 * produce its own typed classes, and each row caches its table to resolve columns. No keys,
 * relations or constraints are declared.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado PuntoEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que PuntoEmpleadoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class PuntoEmpleadoDs : DataSet
    {
        /// <summary>
        /// Holds the same instance that the constructor adds to Tables, so the PuntoEmpleado_TPP
        /// property and Tables["PuntoEmpleado_TPP"] refer to one table.
        /// </summary>
        private PuntoEmpleado_TPPDataTable tablaPuntoEmpleado_TPP;

        public PuntoEmpleadoDs()
        {
            this.DataSetName = "PuntoEmpleadoDs";
            this.tablaPuntoEmpleado_TPP = new PuntoEmpleado_TPPDataTable();
            this.Tables.Add(this.tablaPuntoEmpleado_TPP);
            // These four tables are added without a field, so code reaches them as, for example,
            // (EmpleadoTipoPuntoDataTable)ds.Tables["EmpleadoTipoPunto"]. A table name repeated
            // here would make Tables.Add throw DuplicateNameException.
            this.Tables.Add(new EmpleadoTipoPuntoDataTable());
            this.Tables.Add(new PuntosPendientesSalarioDataTable());
            this.Tables.Add(new DatosEmpleadoVinculacionDataTable());
            this.Tables.Add(new DatosEmpleadoDataTable());
        }

        public PuntoEmpleado_TPPDataTable PuntoEmpleado_TPP
        {
            get { return this.tablaPuntoEmpleado_TPP; }
        }

        [Serializable]
        public partial class PuntoEmpleado_TPPDataTable : TypedTableBase<PuntoEmpleado_TPPRow>
        {
            /// <summary>
            /// Column references are kept so the typed row properties can index cells by DataColumn
            /// instead of by name.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodSubCategoriaPunto;
            private DataColumn columnaFechaAsignacion;
            private DataColumn columnaFechaAplicacion;
            private DataColumn columnaPuntos;
            private DataColumn columnaDescripcion;
            private DataColumn columnaPendiente;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumActoAdministrativo;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaTipoPunto;
            private DataColumn columnaPuntosTotales;
            private DataColumn columnaCodActoAdministrativo;

            /// <summary>
            /// Columns are added in this order, so their ordinals run from CodEmpleado at 0 to
            /// CodActoAdministrativo at 12. Filling rows by position, as with ItemArray or
            /// LoadDataRow, depends on this order.
            /// </summary>
            public PuntoEmpleado_TPPDataTable()
            {
                this.TableName = "PuntoEmpleado_TPP";
                // No column sets AllowDBNull, MaxLength or a default, so every cell of a new row
                // starts as DBNull, and any value of the declared type is accepted.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodSubCategoriaPunto = new DataColumn("CodSubCategoriaPunto", typeof(decimal));
                this.Columns.Add(this.columnaCodSubCategoriaPunto);
                this.columnaFechaAsignacion = new DataColumn("FechaAsignacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAsignacion);
                this.columnaFechaAplicacion = new DataColumn("FechaAplicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAplicacion);
                this.columnaPuntos = new DataColumn("Puntos", typeof(decimal));
                this.Columns.Add(this.columnaPuntos);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaPendiente = new DataColumn("Pendiente", typeof(string));
                this.Columns.Add(this.columnaPendiente);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumActoAdministrativo = new DataColumn("NumActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumActoAdministrativo);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaTipoPunto = new DataColumn("TipoPunto", typeof(string));
                this.Columns.Add(this.columnaTipoPunto);
                // PuntosTotales is stored per row next to Puntos. The table does not compute it,
                // since no Expression is set on the column.
                this.columnaPuntosTotales = new DataColumn("PuntosTotales", typeof(decimal));
                this.Columns.Add(this.columnaPuntosTotales);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaCodActoAdministrativo);
            }

            protected PuntoEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each accessor returns the column object built in the constructor. Rows use these
            /// accessors to read and write cells, and callers can pass them to DataRow indexers or
            /// IsNull.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodSubCategoriaPuntoColumn
            {
                get { return this.columnaCodSubCategoriaPunto; }
            }

            public DataColumn FechaAsignacionColumn
            {
                get { return this.columnaFechaAsignacion; }
            }

            public DataColumn FechaAplicacionColumn
            {
                get { return this.columnaFechaAplicacion; }
            }

            public DataColumn PuntosColumn
            {
                get { return this.columnaPuntos; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn PendienteColumn
            {
                get { return this.columnaPendiente; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn NumActoAdministrativoColumn
            {
                get { return this.columnaNumActoAdministrativo; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn TipoPuntoColumn
            {
                get { return this.columnaTipoPunto; }
            }

            public DataColumn PuntosTotalesColumn
            {
                get { return this.columnaPuntosTotales; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            /// <summary>
            /// Count and the indexer read Rows directly, so Count includes rows marked Deleted, and
            /// the indexer casts whatever row sits at that position. An index at or beyond Count
            /// throws IndexOutOfRangeException.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public PuntoEmpleado_TPPRow this[int index]
            {
                get { return (PuntoEmpleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder below, so the cast to PuntoEmpleado_TPPRow
            /// holds. The new row stays detached until AddPuntoEmpleado_TPPRow or Rows.Add attaches
            /// it.
            /// </summary>
            public PuntoEmpleado_TPPRow NewPuntoEmpleado_TPPRow()
            {
                return (PuntoEmpleado_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Adding a row that belongs to another table throws ArgumentException, and adding the
            /// same row twice also throws because it already belongs to this table.
            /// </summary>
            public void AddPuntoEmpleado_TPPRow(PuntoEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Used by the DataTable base whenever it needs a fresh instance of this table, as when
            /// cloning, so the result is again this typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PuntoEmpleado_TPPDataTable();
            }

            /// <summary>
            /// Every row this table creates, whether from NewRow, from Rows.Add with values or
            /// during loading, is built here as a PuntoEmpleado_TPPRow. That is what lets the casts
            /// in the indexer and in NewPuntoEmpleado_TPPRow succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PuntoEmpleado_TPPRow(builder);
            }

            /// <summary>
            /// Reports the row type to TypedTableBase and the DataTable machinery, matching what
            /// NewRowFromBuilder builds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(PuntoEmpleado_TPPRow);
            }
        }

        public partial class PuntoEmpleado_TPPRow : DataRow
        {
            /// <summary>
            /// Cached owning table, so each property reaches its column through a field rather than
            /// a name lookup.
            /// </summary>
            private PuntoEmpleado_TPPDataTable tabla;

            /// <summary>
            /// The cast assumes the owning table is a PuntoEmpleado_TPPDataTable, which is how
            /// NewRowFromBuilder above creates these rows.
            /// </summary>
            internal PuntoEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PuntoEmpleado_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Getters unbox the cell directly, so a DBNull cell throws InvalidCastException; call
            /// IsCodEmpleadoNull first when the column may be empty. Setters store the value as
            /// given, and clearing a cell takes DBNull.Value assigned through the DataRow indexer.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodSubCategoriaPunto
            {
                get { return (decimal)this[this.tabla.CodSubCategoriaPuntoColumn]; }
                set { this[this.tabla.CodSubCategoriaPuntoColumn] = value; }
            }

            public DateTime FechaAsignacion
            {
                get { return (DateTime)this[this.tabla.FechaAsignacionColumn]; }
                set { this[this.tabla.FechaAsignacionColumn] = value; }
            }

            public DateTime FechaAplicacion
            {
                get { return (DateTime)this[this.tabla.FechaAplicacionColumn]; }
                set { this[this.tabla.FechaAplicacionColumn] = value; }
            }

            public decimal Puntos
            {
                get { return (decimal)this[this.tabla.PuntosColumn]; }
                set { this[this.tabla.PuntosColumn] = value; }
            }

            /// <summary>
            /// String getters fail the same way on DBNull, since DBNull cannot be cast to string.
            /// An empty Descripcion must be checked with IsDescripcionNull rather than compared
            /// with null.
            /// </summary>
            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            public string Pendiente
            {
                get { return (string)this[this.tabla.PendienteColumn]; }
                set { this[this.tabla.PendienteColumn] = value; }
            }

            /// <summary>
            /// Like the other DateTime properties, FechaActoAdministrativo has no nullable form
            /// here, so an empty date is visible only through IsFechaActoAdministrativoNull.
            /// </summary>
            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public string NumActoAdministrativo
            {
                get { return (string)this[this.tabla.NumActoAdministrativoColumn]; }
                set { this[this.tabla.NumActoAdministrativoColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public string TipoPunto
            {
                get { return (string)this[this.tabla.TipoPuntoColumn]; }
                set { this[this.tabla.TipoPuntoColumn] = value; }
            }

            public decimal PuntosTotales
            {
                get { return (decimal)this[this.tabla.PuntosTotalesColumn]; }
                set { this[this.tabla.PuntosTotalesColumn] = value; }
            }

            public string CodActoAdministrativo
            {
                get { return (string)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// Each of these methods tests one cell for DBNull through DataRow.IsNull and belongs
            /// before the matching property getter whenever the cell may be empty.
            /// </summary>
            public bool IsCodEmpleadoNull()
            {
                return this.IsNull(this.tabla.CodEmpleadoColumn);
            }

            public bool IsCodSubCategoriaPuntoNull()
            {
                return this.IsNull(this.tabla.CodSubCategoriaPuntoColumn);
            }

            public bool IsFechaAsignacionNull()
            {
                return this.IsNull(this.tabla.FechaAsignacionColumn);
            }

            public bool IsFechaAplicacionNull()
            {
                return this.IsNull(this.tabla.FechaAplicacionColumn);
            }

            public bool IsPuntosNull()
            {
                return this.IsNull(this.tabla.PuntosColumn);
            }

            public bool IsDescripcionNull()
            {
                return this.IsNull(this.tabla.DescripcionColumn);
            }

            public bool IsPendienteNull()
            {
                return this.IsNull(this.tabla.PendienteColumn);
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public bool IsNumActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumActoAdministrativoColumn);
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public bool IsTipoPuntoNull()
            {
                return this.IsNull(this.tabla.TipoPuntoColumn);
            }

            public bool IsPuntosTotalesNull()
            {
                return this.IsNull(this.tabla.PuntosTotalesColumn);
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }
        }

        [Serializable]
        public partial class EmpleadoTipoPuntoDataTable : TypedTableBase<EmpleadoTipoPuntoRow>
        {
            /// <summary>
            /// Unlike PuntoEmpleado_TPP, this table has no Count, indexer or add helpers, so its
            /// rows are read through Rows or by enumerating the table.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaTipoPunto;

            /// <summary>
            /// The column names match CodEmpleado and TipoPunto of the first table, but the tables
            /// share no relation, so any link between them is up to the caller.
            /// </summary>
            public EmpleadoTipoPuntoDataTable()
            {
                this.TableName = "EmpleadoTipoPunto";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaTipoPunto = new DataColumn("TipoPunto", typeof(string));
                this.Columns.Add(this.columnaTipoPunto);
            }

            protected EmpleadoTipoPuntoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn TipoPuntoColumn
            {
                get { return this.columnaTipoPunto; }
            }

            /// <summary>
            /// The same three overrides as in PuntoEmpleado_TPPDataTable make NewRow return an
            /// EmpleadoTipoPuntoRow.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EmpleadoTipoPuntoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EmpleadoTipoPuntoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EmpleadoTipoPuntoRow);
            }
        }

        public partial class EmpleadoTipoPuntoRow : DataRow
        {
            /// <summary>
            /// Caches its table like the other row classes. This row type has no IsXNull helpers,
            /// so DBNull must be checked with IsNull and the table's column accessors.
            /// </summary>
            private EmpleadoTipoPuntoDataTable tabla;

            internal EmpleadoTipoPuntoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EmpleadoTipoPuntoDataTable)this.Table;
            }

            /// <summary>
            /// Reading a DBNull CodEmpleado throws InvalidCastException, just as in the first row
            /// class.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public string TipoPunto
            {
                get { return (string)this[this.tabla.TipoPuntoColumn]; }
                set { this[this.tabla.TipoPuntoColumn] = value; }
            }
        }

        [Serializable]
        public partial class PuntosPendientesSalarioDataTable : TypedTableBase<PuntosPendientesSalarioRow>
        {
            /// <summary>
            /// Two columns, a date and a point sum. Nothing here computes the sum; the cells hold
            /// whatever the loader writes.
            /// </summary>
            private DataColumn columnaFechaAplicacion;
            private DataColumn columnaSumPuntos;

            /// <summary>
            /// FechaAplicacion and SumPuntos are added in that order, giving ordinals 0 and 1.
            /// </summary>
            public PuntosPendientesSalarioDataTable()
            {
                this.TableName = "PuntosPendientesSalario";
                this.columnaFechaAplicacion = new DataColumn("FechaAplicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAplicacion);
                this.columnaSumPuntos = new DataColumn("SumPuntos", typeof(decimal));
                this.Columns.Add(this.columnaSumPuntos);
            }

            protected PuntosPendientesSalarioDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaAplicacionColumn
            {
                get { return this.columnaFechaAplicacion; }
            }

            public DataColumn SumPuntosColumn
            {
                get { return this.columnaSumPuntos; }
            }

            protected override DataTable CreateInstance()
            {
                return new PuntosPendientesSalarioDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PuntosPendientesSalarioRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PuntosPendientesSalarioRow);
            }
        }

        public partial class PuntosPendientesSalarioRow : DataRow
        {
            private PuntosPendientesSalarioDataTable tabla;

            internal PuntosPendientesSalarioRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PuntosPendientesSalarioDataTable)this.Table;
            }

            /// <summary>
            /// Both properties cast the cell directly, so reading a row with a DBNull date or sum
            /// throws InvalidCastException.
            /// </summary>
            public DateTime FechaAplicacion
            {
                get { return (DateTime)this[this.tabla.FechaAplicacionColumn]; }
                set { this[this.tabla.FechaAplicacionColumn] = value; }
            }

            public decimal SumPuntos
            {
                get { return (decimal)this[this.tabla.SumPuntosColumn]; }
                set { this[this.tabla.SumPuntosColumn] = value; }
            }
        }

        [Serializable]
        public partial class DatosEmpleadoVinculacionDataTable : TypedTableBase<DatosEmpleadoVinculacionRow>
        {
            /// <summary>
            /// No key is declared, so Rows.Find throws MissingPrimaryKeyException, and two rows
            /// with the same NumVinculacion and VinculacionDet are both kept.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaFechaIni;
            private DataColumn columnaBasico;

            /// <summary>
            /// The column order NumVinculacion, VinculacionDet, FechaIni, Basico fixes ordinals 0
            /// to 3.
            /// </summary>
            public DatosEmpleadoVinculacionDataTable()
            {
                this.TableName = "DatosEmpleadoVinculacion";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaBasico = new DataColumn("Basico", typeof(decimal));
                this.Columns.Add(this.columnaBasico);
            }

            protected DatosEmpleadoVinculacionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn BasicoColumn
            {
                get { return this.columnaBasico; }
            }

            protected override DataTable CreateInstance()
            {
                return new DatosEmpleadoVinculacionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatosEmpleadoVinculacionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DatosEmpleadoVinculacionRow);
            }
        }

        public partial class DatosEmpleadoVinculacionRow : DataRow
        {
            private DatosEmpleadoVinculacionDataTable tabla;

            /// <summary>
            /// Rows of this type are created through the table's NewRowFromBuilder, and the cached
            /// table resolves the four columns.
            /// </summary>
            internal DatosEmpleadoVinculacionRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DatosEmpleadoVinculacionDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// Basico is read as decimal, so a DBNull value throws InvalidCastException, and there
            /// is no IsBasicoNull helper.
            /// </summary>
            public decimal Basico
            {
                get { return (decimal)this[this.tabla.BasicoColumn]; }
                set { this[this.tabla.BasicoColumn] = value; }
            }
        }

        [Serializable]
        public partial class DatosEmpleadoDataTable : TypedTableBase<DatosEmpleadoRow>
        {
            /// <summary>
            /// Holds the same vinculación columns as DatosEmpleadoVinculacion plus CodEmpleado, but
            /// no Basico. The two are independent tables in the set.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaFechaIni;

            /// <summary>
            /// CodEmpleado comes first here, so the ordinals differ from DatosEmpleadoVinculacion:
            /// NumVinculacion is 1 here but 0 there, which matters when filling either table by
            /// position.
            /// </summary>
            public DatosEmpleadoDataTable()
            {
                this.TableName = "DatosEmpleado";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
            }

            protected DatosEmpleadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// These accessors return columns of this table only. Using one as an indexer on a
            /// DatosEmpleadoVinculacion row throws ArgumentException because the column belongs to
            /// another table.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            /// <summary>
            /// These overrides serve the same purpose as in the other tables, so NewRow yields a
            /// DatosEmpleadoRow.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DatosEmpleadoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatosEmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DatosEmpleadoRow);
            }
        }

        public partial class DatosEmpleadoRow : DataRow
        {
            private DatosEmpleadoDataTable tabla;

            internal DatosEmpleadoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DatosEmpleadoDataTable)this.Table;
            }

            /// <summary>
            /// CodEmpleado and the vinculación codes unbox from decimal cells, so a DBNull in any
            /// of them throws InvalidCastException on read.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            /// <summary>
            /// The setter stores the value as given, including DateTime.MinValue, which is not
            /// treated as empty; only DBNull counts as a missing value.
            /// </summary>
            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }
        }
    }
}
