/*
 * Holds two typed tables, FondoXEmpleado_TPP and FondoXEmpleado, in one DataSet, each with the
 * same seven columns: employee, fund and fund-type codes, affiliation, disaffiliation and
 * effective dates, and a novelty type. The DataSet constructor builds both tables and adds them to
 * Tables, so a load that targets these table names fills the typed tables. Each table creates its
 * own row class through NewRowFromBuilder, and each row caches its table to reach the column
 * objects. The row properties unbox the stored value directly, so a DBNull in any column throws on
 * read. Only the _TPP row offers a null check, and only for FechaDesafiliacion.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado FondoXEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que FondoXEmpleadoBD carga y lee; las demas las crea el llenado).
    /// </summary>
    [Serializable]
    public partial class FondoXEmpleadoDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so the properties below always
        /// return the same instance that sits in Tables.
        /// </summary>
        private FondoXEmpleado_TPPDataTable tablaFondoXEmpleado_TPP;
        private FondoXEmpleadoDataTable tablaFondoXEmpleado;

        public FondoXEmpleadoDs()
        {
            this.DataSetName = "FondoXEmpleadoDs";
            // The _TPP table is added first, so it is Tables[0] and FondoXEmpleado is Tables[1];
            // code that reaches the tables by index depends on this order.
            this.tablaFondoXEmpleado_TPP = new FondoXEmpleado_TPPDataTable();
            this.Tables.Add(this.tablaFondoXEmpleado_TPP);
            this.tablaFondoXEmpleado = new FondoXEmpleadoDataTable();
            this.Tables.Add(this.tablaFondoXEmpleado);
        }

        /// <summary>
        /// Returns the field rather than looking the table up by name in Tables, so it keeps
        /// returning this object even if the table is removed from the collection.
        /// </summary>
        public FondoXEmpleadoDataTable FondoXEmpleado
        {
            get { return this.tablaFondoXEmpleado; }
        }

        public FondoXEmpleado_TPPDataTable FondoXEmpleado_TPP
        {
            get { return this.tablaFondoXEmpleado_TPP; }
        }

        [Serializable]
        public partial class FondoXEmpleado_TPPDataTable : TypedTableBase<FondoXEmpleado_TPPRow>
        {
            /// <summary>
            /// The column objects are kept so the row properties can index by DataColumn instead of
            /// by name.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodFondo;
            private DataColumn columnaCodFondoTipo;
            private DataColumn columnaFechaAfiliacion;
            private DataColumn columnaFechaDesafiliacion;
            private DataColumn columnaFechaEfectiva;
            private DataColumn columnaNovedadTipo;

            public FondoXEmpleado_TPPDataTable()
            {
                // The table name and the column names below must match what a load supplies. The
                // order of the Add calls also fixes the column ordinals, from 0 for CodEmpleado to
                // 6 for NovedadTipo.
                this.TableName = "FondoXEmpleado_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodFondo = new DataColumn("CodFondo", typeof(decimal));
                this.Columns.Add(this.columnaCodFondo);
                this.columnaCodFondoTipo = new DataColumn("CodFondoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodFondoTipo);
                this.columnaFechaAfiliacion = new DataColumn("FechaAfiliacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAfiliacion);
                this.columnaFechaDesafiliacion = new DataColumn("FechaDesafiliacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaDesafiliacion);
                this.columnaFechaEfectiva = new DataColumn("FechaEfectiva", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEfectiva);
                this.columnaNovedadTipo = new DataColumn("NovedadTipo", typeof(decimal));
                this.Columns.Add(this.columnaNovedadTipo);
            }

            /// <summary>
            /// Serialization constructor; the base class restores the columns and rows from the
            /// stream.
            /// </summary>
            protected FondoXEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodFondoColumn
            {
                get { return this.columnaCodFondo; }
            }

            public DataColumn CodFondoTipoColumn
            {
                get { return this.columnaCodFondoTipo; }
            }

            public DataColumn FechaAfiliacionColumn
            {
                get { return this.columnaFechaAfiliacion; }
            }

            public DataColumn FechaDesafiliacionColumn
            {
                get { return this.columnaFechaDesafiliacion; }
            }

            public DataColumn FechaEfectivaColumn
            {
                get { return this.columnaFechaEfectiva; }
            }

            public DataColumn NovedadTipoColumn
            {
                get { return this.columnaNovedadTipo; }
            }

            /// <summary>
            /// Same value as Rows.Count, so callers can write table.Count.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; an index outside 0 to Count - 1 throws from Rows.
            /// </summary>
            public FondoXEmpleado_TPPRow this[int index]
            {
                get { return (FondoXEmpleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the cast always succeeds. The row stays
            /// detached until AddFondoXEmpleado_TPPRow adds it, and its columns start as DBNull.
            /// </summary>
            public FondoXEmpleado_TPPRow NewFondoXEmpleado_TPPRow()
            {
                return (FondoXEmpleado_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Adding a row that already belongs to a table, including this one, throws
            /// ArgumentException.
            /// </summary>
            public void AddFondoXEmpleado_TPPRow(FondoXEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The DataTable base calls this when it clones or copies the table, so the copy is
            /// again a FondoXEmpleado_TPPDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new FondoXEmpleado_TPPDataTable();
            }

            /// <summary>
            /// Every row this table creates, whether through NewRow or while loading, comes from
            /// here, which makes the casts in the indexer and in the row constructor valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FondoXEmpleado_TPPRow(builder);
            }

            /// <summary>
            /// Tells the base class which row type to use for row arrays, such as those returned by
            /// Select.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(FondoXEmpleado_TPPRow);
            }
        }

        public partial class FondoXEmpleado_TPPRow : DataRow
        {
            private FondoXEmpleado_TPPDataTable tabla;

            internal FondoXEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Cast once here; it holds because rows are built only through the table's
                // NewRowFromBuilder.
                this.tabla = (FondoXEmpleado_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // Unboxing cast: a DBNull value throws InvalidCastException, so a freshly created
                // row cannot be read here until this column has been set.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodFondo
            {
                get { return (decimal)this[this.tabla.CodFondoColumn]; }
                set { this[this.tabla.CodFondoColumn] = value; }
            }

            public decimal CodFondoTipo
            {
                get { return (decimal)this[this.tabla.CodFondoTipoColumn]; }
                set { this[this.tabla.CodFondoTipoColumn] = value; }
            }

            public DateTime FechaAfiliacion
            {
                get { return (DateTime)this[this.tabla.FechaAfiliacionColumn]; }
                set { this[this.tabla.FechaAfiliacionColumn] = value; }
            }

            /// <summary>
            /// This column may hold DBNull, and the getter throws on DBNull, so call
            /// IsFechaDesafiliacionNull before reading. The setter only takes a DateTime, so
            /// storing DBNull needs the DataRow indexer.
            /// </summary>
            public DateTime FechaDesafiliacion
            {
                get { return (DateTime)this[this.tabla.FechaDesafiliacionColumn]; }
                set { this[this.tabla.FechaDesafiliacionColumn] = value; }
            }

            public DateTime FechaEfectiva
            {
                get { return (DateTime)this[this.tabla.FechaEfectivaColumn]; }
                set { this[this.tabla.FechaEfectivaColumn] = value; }
            }

            public decimal NovedadTipo
            {
                get { return (decimal)this[this.tabla.NovedadTipoColumn]; }
                set { this[this.tabla.NovedadTipoColumn] = value; }
            }

            /// <summary>
            /// True when no disaffiliation date is stored. For example, a row loaded with
            /// FechaDesafiliacion NULL returns true here, while reading the property would throw.
            /// </summary>
            public bool IsFechaDesafiliacionNull()
            {
                return this.IsNull(this.tabla.FechaDesafiliacionColumn);
            }
        }

        [Serializable]
        public partial class FondoXEmpleadoDataTable : TypedTableBase<FondoXEmpleadoRow>
        {
            /// <summary>
            /// Same seven columns, with the same names and types, as FondoXEmpleado_TPPDataTable,
            /// so rows can be copied between the two tables column by column.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodFondo;
            private DataColumn columnaCodFondoTipo;
            private DataColumn columnaFechaAfiliacion;
            private DataColumn columnaFechaDesafiliacion;
            private DataColumn columnaFechaEfectiva;
            private DataColumn columnaNovedadTipo;

            public FondoXEmpleadoDataTable()
            {
                // This name is the only difference from the _TPP table's constructor.
                this.TableName = "FondoXEmpleado";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodFondo = new DataColumn("CodFondo", typeof(decimal));
                this.Columns.Add(this.columnaCodFondo);
                this.columnaCodFondoTipo = new DataColumn("CodFondoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodFondoTipo);
                this.columnaFechaAfiliacion = new DataColumn("FechaAfiliacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAfiliacion);
                this.columnaFechaDesafiliacion = new DataColumn("FechaDesafiliacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaDesafiliacion);
                this.columnaFechaEfectiva = new DataColumn("FechaEfectiva", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEfectiva);
                this.columnaNovedadTipo = new DataColumn("NovedadTipo", typeof(decimal));
                this.Columns.Add(this.columnaNovedadTipo);
            }

            protected FondoXEmpleadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodFondoColumn
            {
                get { return this.columnaCodFondo; }
            }

            public DataColumn CodFondoTipoColumn
            {
                get { return this.columnaCodFondoTipo; }
            }

            public DataColumn FechaAfiliacionColumn
            {
                get { return this.columnaFechaAfiliacion; }
            }

            public DataColumn FechaDesafiliacionColumn
            {
                get { return this.columnaFechaDesafiliacion; }
            }

            public DataColumn FechaEfectivaColumn
            {
                get { return this.columnaFechaEfectiva; }
            }

            public DataColumn NovedadTipoColumn
            {
                get { return this.columnaNovedadTipo; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FondoXEmpleadoRow this[int index]
            {
                get { return (FondoXEmpleadoRow)this.Rows[index]; }
            }

            public FondoXEmpleadoRow NewFondoXEmpleadoRow()
            {
                return (FondoXEmpleadoRow)this.NewRow();
            }

            public void AddFondoXEmpleadoRow(FondoXEmpleadoRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FondoXEmpleadoDataTable();
            }

            /// <summary>
            /// Builds FondoXEmpleadoRow, so the casts in the indexer and in NewFondoXEmpleadoRow
            /// hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FondoXEmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FondoXEmpleadoRow);
            }
        }

        public partial class FondoXEmpleadoRow : DataRow
        {
            private FondoXEmpleadoDataTable tabla;

            internal FondoXEmpleadoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FondoXEmpleadoDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodFondo
            {
                get { return (decimal)this[this.tabla.CodFondoColumn]; }
                set { this[this.tabla.CodFondoColumn] = value; }
            }

            public decimal CodFondoTipo
            {
                get { return (decimal)this[this.tabla.CodFondoTipoColumn]; }
                set { this[this.tabla.CodFondoTipoColumn] = value; }
            }

            public DateTime FechaAfiliacion
            {
                get { return (DateTime)this[this.tabla.FechaAfiliacionColumn]; }
                set { this[this.tabla.FechaAfiliacionColumn] = value; }
            }

            /// <summary>
            /// This row class has no null-check helper. Call the row's IsNull with the table's
            /// FechaDesafiliacionColumn before reading, because a DBNull date throws on this
            /// getter.
            /// </summary>
            public DateTime FechaDesafiliacion
            {
                get { return (DateTime)this[this.tabla.FechaDesafiliacionColumn]; }
                set { this[this.tabla.FechaDesafiliacionColumn] = value; }
            }

            public DateTime FechaEfectiva
            {
                get { return (DateTime)this[this.tabla.FechaEfectivaColumn]; }
                set { this[this.tabla.FechaEfectivaColumn] = value; }
            }

            public decimal NovedadTipo
            {
                get { return (decimal)this[this.tabla.NovedadTipoColumn]; }
                set { this[this.tabla.NovedadTipoColumn] = value; }
            }
        }
    }
}
