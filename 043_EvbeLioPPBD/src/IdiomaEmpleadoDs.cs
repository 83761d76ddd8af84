/*
 * Defines an in-memory typed DataSet with one table whose rows carry the decimals CodEmpleado,
 * CodIdioma, CodIdiomaDestreza and Porcentaje and the string Obs. The table constructor creates
 * the five columns and keeps a field for each, and the row class reads and writes cells through
 * those fields via its cached owning table. Rows come detached from NewIdiomaEmpleado_TPPRow and
 * join the table only through AddIdiomaEmpleado_TPPRow.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado IdiomaEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que IdiomaEmpleadoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class IdiomaEmpleadoDs : DataSet
    {
        /// <summary>
        /// Same object as Tables["IdiomaEmpleado_TPP"]; the property returns this field without a
        /// name lookup.
        /// </summary>
        private IdiomaEmpleado_TPPDataTable tablaIdiomaEmpleado_TPP;

        public IdiomaEmpleadoDs()
        {
            this.DataSetName = "IdiomaEmpleadoDs";
            this.tablaIdiomaEmpleado_TPP = new IdiomaEmpleado_TPPDataTable();
            this.Tables.Add(this.tablaIdiomaEmpleado_TPP);
        }

        public IdiomaEmpleado_TPPDataTable IdiomaEmpleado_TPP
        {
            get { return this.tablaIdiomaEmpleado_TPP; }
        }

        [Serializable]
        public partial class IdiomaEmpleado_TPPDataTable : TypedTableBase<IdiomaEmpleado_TPPRow>
        {
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodIdioma;
            private DataColumn columnaCodIdiomaDestreza;
            private DataColumn columnaPorcentaje;
            private DataColumn columnaObs;

            public IdiomaEmpleado_TPPDataTable()
            {
                // Column order gives ordinals 0 to 4, from CodEmpleado through Obs. No column
                // forbids DBNull and no primary key is set, so rows repeating the same CodEmpleado
                // and CodIdioma are accepted.
                this.TableName = "IdiomaEmpleado_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodIdioma = new DataColumn("CodIdioma", typeof(decimal));
                this.Columns.Add(this.columnaCodIdioma);
                this.columnaCodIdiomaDestreza = new DataColumn("CodIdiomaDestreza", typeof(decimal));
                this.Columns.Add(this.columnaCodIdiomaDestreza);
                this.columnaPorcentaje = new DataColumn("Porcentaje", typeof(decimal));
                this.Columns.Add(this.columnaPorcentaje);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// Deserialization constructor: it passes the serialized state to the base DataTable
            /// constructor and adds nothing of its own.
            /// </summary>
            protected IdiomaEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodIdiomaColumn
            {
                get { return this.columnaCodIdioma; }
            }

            public DataColumn CodIdiomaDestrezaColumn
            {
                get { return this.columnaCodIdiomaDestreza; }
            }

            public DataColumn PorcentajeColumn
            {
                get { return this.columnaPorcentaje; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Counts rows in Rows of any RowState, including Deleted ones not yet removed by
            /// AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public IdiomaEmpleado_TPPRow this[int index]
            {
                get { return (IdiomaEmpleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// The base NewRow builds the row through NewRowFromBuilder, so the cast holds. The row
            /// starts Detached, with every cell DBNull because no column has a default.
            /// </summary>
            public IdiomaEmpleado_TPPRow NewIdiomaEmpleado_TPPRow()
            {
                return (IdiomaEmpleado_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Gives the row RowState Added; a row from another table, or one already added, makes
            /// Rows.Add throw ArgumentException.
            /// </summary>
            public void AddIdiomaEmpleado_TPPRow(IdiomaEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Used by DataTable.Clone and Copy so that the copy is again this typed table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new IdiomaEmpleado_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IdiomaEmpleado_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(IdiomaEmpleado_TPPRow);
            }
        }

        public partial class IdiomaEmpleado_TPPRow : DataRow
        {
            /// <summary>
            /// Owning table cached at construction so the accessors can reach the typed column
            /// fields directly.
            /// </summary>
            private IdiomaEmpleado_TPPDataTable tabla;

            internal IdiomaEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (IdiomaEmpleado_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Decimal getters throw InvalidCastException on a DBNull cell, which a new row holds
            /// until a value is assigned. Use IsNull with the matching column when the value may be
            /// absent.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodIdioma
            {
                get { return (decimal)this[this.tabla.CodIdiomaColumn]; }
                set { this[this.tabla.CodIdiomaColumn] = value; }
            }

            public decimal CodIdiomaDestreza
            {
                get { return (decimal)this[this.tabla.CodIdiomaDestrezaColumn]; }
                set { this[this.tabla.CodIdiomaDestrezaColumn] = value; }
            }

            /// <summary>
            /// Porcentaje is stored as any decimal, and the table keeps no range constraint on it.
            /// </summary>
            public decimal Porcentaje
            {
                get { return (decimal)this[this.tabla.PorcentajeColumn]; }
                set { this[this.tabla.PorcentajeColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// Obs is the only column here with an Is…Null helper. Call it before the getter,
            /// because the string cast throws on DBNull rather than returning null.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }
        }
    }
}
