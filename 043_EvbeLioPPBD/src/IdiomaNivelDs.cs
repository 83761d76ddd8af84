/*
 * Defines an in-memory typed DataSet with one table of levels, each holding a CodIdiomaNivel code,
 * an IdiomaNivel text and a decimal pair, PorcInferior and PorcSuperior. It follows the same
 * pattern as the other typed sets in this document. The table constructor creates and registers
 * the column fields, the row accessors index through those fields, and rows are made detached by
 * NewIdiomaNivel_TPPRow and attached by AddIdiomaNivel_TPPRow.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado IdiomaNivelDs en su forma mas simple: tablas, columnas y filas tipadas (niveles que IdiomaEmpleadoBD lee por porcentaje).
    /// </summary>
    [Serializable]
    public partial class IdiomaNivelDs : DataSet
    {
        /// <summary>
        /// Built in the constructor and added to Tables, so the property and
        /// Tables["IdiomaNivel_TPP"] return one object.
        /// </summary>
        private IdiomaNivel_TPPDataTable tablaIdiomaNivel_TPP;

        public IdiomaNivelDs()
        {
            this.DataSetName = "IdiomaNivelDs";
            this.tablaIdiomaNivel_TPP = new IdiomaNivel_TPPDataTable();
            this.Tables.Add(this.tablaIdiomaNivel_TPP);
        }

        public IdiomaNivel_TPPDataTable IdiomaNivel_TPP
        {
            get { return this.tablaIdiomaNivel_TPP; }
        }

        [Serializable]
        public partial class IdiomaNivel_TPPDataTable : TypedTableBase<IdiomaNivel_TPPRow>
        {
            private DataColumn columnaCodIdiomaNivel;
            private DataColumn columnaIdiomaNivel;
            private DataColumn columnaPorcInferior;
            private DataColumn columnaPorcSuperior;

            public IdiomaNivel_TPPDataTable()
            {
                // Four columns with ordinals 0 to 3, all accepting DBNull. The table keeps no
                // constraint between PorcInferior and PorcSuperior, so any ordering or overlap
                // among rows is whatever the loaded data holds.
                this.TableName = "IdiomaNivel_TPP";
                this.columnaCodIdiomaNivel = new DataColumn("CodIdiomaNivel", typeof(decimal));
                this.Columns.Add(this.columnaCodIdiomaNivel);
                this.columnaIdiomaNivel = new DataColumn("IdiomaNivel", typeof(string));
                this.Columns.Add(this.columnaIdiomaNivel);
                this.columnaPorcInferior = new DataColumn("PorcInferior", typeof(decimal));
                this.Columns.Add(this.columnaPorcInferior);
                this.columnaPorcSuperior = new DataColumn("PorcSuperior", typeof(decimal));
                this.Columns.Add(this.columnaPorcSuperior);
            }

            /// <summary>
            /// Deserialization constructor: it relies on the base DataTable constructor for the
            /// serialized state.
            /// </summary>
            protected IdiomaNivel_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodIdiomaNivelColumn
            {
                get { return this.columnaCodIdiomaNivel; }
            }

            public DataColumn IdiomaNivelColumn
            {
                get { return this.columnaIdiomaNivel; }
            }

            public DataColumn PorcInferiorColumn
            {
                get { return this.columnaPorcInferior; }
            }

            public DataColumn PorcSuperiorColumn
            {
                get { return this.columnaPorcSuperior; }
            }

            /// <summary>
            /// Rows.Count includes rows marked Deleted until AcceptChanges removes them, but it
            /// excludes detached new rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index outside 0..Count-1 throws IndexOutOfRangeException.
            /// </summary>
            public IdiomaNivel_TPPRow this[int index]
            {
                get { return (IdiomaNivel_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Built through NewRowFromBuilder, so the cast succeeds; the row is Detached, with
            /// every cell DBNull.
            /// </summary>
            public IdiomaNivel_TPPRow NewIdiomaNivel_TPPRow()
            {
                return (IdiomaNivel_TPPRow)this.NewRow();
            }

            public void AddIdiomaNivel_TPPRow(IdiomaNivel_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Gives Clone and Copy an instance of this typed class rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new IdiomaNivel_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IdiomaNivel_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(IdiomaNivel_TPPRow);
            }
        }

        public partial class IdiomaNivel_TPPRow : DataRow
        {
            /// <summary>
            /// Owning table cached once so that the accessors avoid casting Table on each call.
            /// </summary>
            private IdiomaNivel_TPPDataTable tabla;

            internal IdiomaNivel_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (IdiomaNivel_TPPDataTable)this.Table;
            }

            /// <summary>
            /// None of the four columns has an Is…Null helper. A DBNull cell makes these getters
            /// throw InvalidCastException, so use IsNull(tabla.CodIdiomaNivelColumn), or the
            /// matching column, when a value can be missing.
            /// </summary>
            public decimal CodIdiomaNivel
            {
                get { return (decimal)this[this.tabla.CodIdiomaNivelColumn]; }
                set { this[this.tabla.CodIdiomaNivelColumn] = value; }
            }

            public string IdiomaNivel
            {
                get { return (string)this[this.tabla.IdiomaNivelColumn]; }
                set { this[this.tabla.IdiomaNivelColumn] = value; }
            }

            /// <summary>
            /// PorcInferior and PorcSuperior are independent cells: setting one neither reads nor
            /// adjusts the other.
            /// </summary>
            public decimal PorcInferior
            {
                get { return (decimal)this[this.tabla.PorcInferiorColumn]; }
                set { this[this.tabla.PorcInferiorColumn] = value; }
            }

            public decimal PorcSuperior
            {
                get { return (decimal)this[this.tabla.PorcSuperiorColumn]; }
                set { this[this.tabla.PorcSuperiorColumn] = value; }
            }
        }
    }
}
