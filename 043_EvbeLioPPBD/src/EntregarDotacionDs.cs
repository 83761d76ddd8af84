/*
 * Holds two in-memory tables, both created empty in the set's constructor: a detail table whose
 * rows carry an item code, a description, a size and a quantity, and a header table with a single
 * decimal code. Each table class overrides the DataTable factory hooks, so rows that are created,
 * loaded or cloned become instances of its nested row class. That row class reads and writes
 * columns through the column objects its table caches. Values start as DBNull and the typed
 * getters cast without a null check, so a column must hold a value before its property is read.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado EntregarDotacionDs en su forma mas simple: tablas, columnas y filas tipadas (elementos entregados que EntregarDotacionBD carga en DotacionEntregaDet_TPP).
    /// </summary>
    [Serializable]
    public partial class EntregarDotacionDs : DataSet
    {
        private DotacionEntregaDet_TPPDataTable tablaDotacionEntregaDet_TPP;

        public EntregarDotacionDs()
        {
            this.DataSetName = "EntregarDotacionDs";
            // The detail table is added before the header table, so Tables[0] is the detail table
            // and Tables[1] is the header table; code that reaches tables by position depends on
            // this order.
            this.tablaDotacionEntregaDet_TPP = new DotacionEntregaDet_TPPDataTable();
            this.Tables.Add(this.tablaDotacionEntregaDet_TPP);
            this.tablaDotacionEntrega_TPP = new DotacionEntrega_TPPDataTable();
            this.Tables.Add(this.tablaDotacionEntrega_TPP);
        }

        /// <summary>
        /// Declared after the constructor but assigned inside it, so where the declaration sits has
        /// no effect.
        /// </summary>
        private DotacionEntrega_TPPDataTable tablaDotacionEntrega_TPP;

        public DotacionEntrega_TPPDataTable DotacionEntrega_TPP
        {
            get { return this.tablaDotacionEntrega_TPP; }
        }

        /// <summary>
        /// Entrega de dotacion que leen EntregarDotacionFltUC y EntregarDotacionUC al editar (solo la columna que leen).
        /// </summary>
        [Serializable]
        public partial class DotacionEntrega_TPPDataTable : TypedTableBase<DotacionEntrega_TPPRow>
        {
            private DataColumn columnaCodDotacionEntrega;

            public DotacionEntrega_TPPDataTable()
            {
                this.TableName = "DotacionEntrega_TPP";
                // This is the table's only column; with no default, key or AllowDBNull setting, a
                // new row starts with DBNull here.
                this.columnaCodDotacionEntrega = new DataColumn("CodDotacionEntrega", typeof(decimal));
                this.Columns.Add(this.columnaCodDotacionEntrega);
            }

            /// <summary>
            /// Used by runtime deserialization: the base constructor restores the table's rows and
            /// schema from the serialized info.
            /// </summary>
            protected DotacionEntrega_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodDotacionEntregaColumn
            {
                get { return this.columnaCodDotacionEntrega; }
            }

            /// <summary>
            /// DataTable calls this when cloning or copying, so Clone() and Copy() return this
            /// typed class instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DotacionEntrega_TPPDataTable();
            }

            /// <summary>
            /// Every row this table makes, whether from NewRow or from a data adapter fill, is
            /// built here, which is what keeps casts to the typed row class valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DotacionEntrega_TPPRow(builder);
            }

            /// <summary>
            /// Lets DataTable size row arrays of the typed class, such as the array returned by
            /// Select.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(DotacionEntrega_TPPRow);
            }
        }

        public partial class DotacionEntrega_TPPRow : DataRow
        {
            private DotacionEntrega_TPPDataTable tabla;

            internal DotacionEntrega_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // The builder has already linked the row to the table that called
                // NewRowFromBuilder, so the cast succeeds; caching it avoids a cast on every
                // property access.
                this.tabla = (DotacionEntrega_TPPDataTable)this.Table;
            }

            public decimal CodDotacionEntrega
            {
                // Unboxes directly: on a row fresh from NewRow, where this column is still DBNull,
                // the cast throws InvalidCastException.
                get { return (decimal)this[this.tabla.CodDotacionEntregaColumn]; }
                set { this[this.tabla.CodDotacionEntregaColumn] = value; }
            }
        }

        public DotacionEntregaDet_TPPDataTable DotacionEntregaDet_TPP
        {
            get { return this.tablaDotacionEntregaDet_TPP; }
        }

        [Serializable]
        public partial class DotacionEntregaDet_TPPDataTable : TypedTableBase<DotacionEntregaDet_TPPRow>
        {
            /// <summary>
            /// None of the four columns has a default, key or uniqueness rule, so a new row starts
            /// all four as DBNull and two rows with the same CodElementoDotacion can both be added.
            /// </summary>
            private DataColumn columnaCodElementoDotacion;
            private DataColumn columnaElementoDotacion;
            private DataColumn columnaTalla;
            private DataColumn columnaCantidad;

            public DotacionEntregaDet_TPPDataTable()
            {
                this.TableName = "DotacionEntregaDet_TPP";
                this.columnaCodElementoDotacion = new DataColumn("CodElementoDotacion", typeof(decimal));
                this.Columns.Add(this.columnaCodElementoDotacion);
                this.columnaElementoDotacion = new DataColumn("ElementoDotacion", typeof(string));
                this.Columns.Add(this.columnaElementoDotacion);
                this.columnaTalla = new DataColumn("Talla", typeof(string));
                this.Columns.Add(this.columnaTalla);
                this.columnaCantidad = new DataColumn("Cantidad", typeof(decimal));
                this.Columns.Add(this.columnaCantidad);
            }

            protected DotacionEntregaDet_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodElementoDotacionColumn
            {
                get { return this.columnaCodElementoDotacion; }
            }

            public DataColumn ElementoDotacionColumn
            {
                get { return this.columnaElementoDotacion; }
            }

            public DataColumn TallaColumn
            {
                get { return this.columnaTalla; }
            }

            public DataColumn CantidadColumn
            {
                get { return this.columnaCantidad; }
            }

            /// <summary>
            /// Same value as Rows.Count; it is 0 before any fill or add.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public DotacionEntregaDet_TPPRow this[int index]
            {
                // Reads Rows in load or insertion order; an index outside 0..Count-1 throws from
                // the collection.
                get { return (DotacionEntregaDet_TPPRow)this.Rows[index]; }
            }

            public DotacionEntregaDet_TPPRow NewDotacionEntregaDet_TPPRow()
            {
                // Returns a detached row with all four columns DBNull; it is not counted by Count
                // until it goes through AddDotacionEntregaDet_TPPRow.
                return (DotacionEntregaDet_TPPRow)this.NewRow();
            }

            public void AddDotacionEntregaDet_TPPRow(DotacionEntregaDet_TPPRow row)
            {
                // Attaches the row so the indexer and Count see it; Rows.Add throws if the row
                // already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new DotacionEntregaDet_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DotacionEntregaDet_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DotacionEntregaDet_TPPRow);
            }
        }

        public partial class DotacionEntregaDet_TPPRow : DataRow
        {
            private DotacionEntregaDet_TPPDataTable tabla;

            internal DotacionEntregaDet_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DotacionEntregaDet_TPPDataTable)this.Table;
            }

            public decimal CodElementoDotacion
            {
                // Example: a row filled with CodElementoDotacion 12 returns 12m; if the column is
                // still DBNull, the unboxing cast throws instead of returning 0.
                get { return (decimal)this[this.tabla.CodElementoDotacionColumn]; }
                set { this[this.tabla.CodElementoDotacionColumn] = value; }
            }

            public string ElementoDotacion
            {
                // A string cast of DBNull also throws, so an empty ElementoDotacion or Talla must
                // be stored as a string value to be readable here.
                get { return (string)this[this.tabla.ElementoDotacionColumn]; }
                set { this[this.tabla.ElementoDotacionColumn] = value; }
            }

            public string Talla
            {
                get { return (string)this[this.tabla.TallaColumn]; }
                set { this[this.tabla.TallaColumn] = value; }
            }

            public decimal Cantidad
            {
                // The setter takes any decimal, including 0 or a negative value, because the
                // column has no constraint; the getter throws while the value is DBNull.
                get { return (decimal)this[this.tabla.CantidadColumn]; }
                set { this[this.tabla.CantidadColumn] = value; }
            }
        }
    }
}
