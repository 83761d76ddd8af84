/*
 * Builds an in-memory schema of one table, InfoAdicional_TPP, with three columns, and a typed row
 * class over it. The DataSet constructor creates the table and adds it to Tables, and the table's
 * own constructor creates the columns. DataTable.NewRow then goes through the NewRowFromBuilder
 * override, so each row the table makes is an InfoAdicional_TPPRow that caches its table and reads
 * its values through the table's DataColumn fields. The getters cast the stored object straight to
 * the property type, so reading a column that holds DBNull throws InvalidCastException.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado InfoAdicionalDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que InfoAdicionalBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class InfoAdicionalDs : DataSet
    {
        /// <summary>
        /// Assigned by the constructor and returned by the InfoAdicional_TPP property, so callers
        /// and Tables share one table instance.
        /// </summary>
        private InfoAdicional_TPPDataTable tablaInfoAdicional_TPP;

        public InfoAdicionalDs()
        {
            this.DataSetName = "InfoAdicionalDs";
            this.tablaInfoAdicional_TPP = new InfoAdicional_TPPDataTable();
            this.Tables.Add(this.tablaInfoAdicional_TPP);
        }

        public InfoAdicional_TPPDataTable InfoAdicional_TPP
        {
            get { return this.tablaInfoAdicional_TPP; }
        }

        [Serializable]
        public partial class InfoAdicional_TPPDataTable : TypedTableBase<InfoAdicional_TPPRow>
        {
            /// <summary>
            /// The DataColumn references are kept so that rows and the Column accessors reach a
            /// column directly instead of looking it up by name.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodInfoAdicionalTipo;
            private DataColumn columnaValor;

            public InfoAdicional_TPPDataTable()
            {
                // The order of the Add calls fixes the ordinals: CodEmpleado is 0,
                // CodInfoAdicionalTipo is 1 and Valor is 2.
                this.TableName = "InfoAdicional_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodInfoAdicionalTipo = new DataColumn("CodInfoAdicionalTipo", typeof(string));
                this.Columns.Add(this.columnaCodInfoAdicionalTipo);
                this.columnaValor = new DataColumn("Valor", typeof(string));
                this.Columns.Add(this.columnaValor);
            }

            protected InfoAdicional_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodInfoAdicionalTipoColumn
            {
                get { return this.columnaCodInfoAdicionalTipo; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Rows.Count also includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public InfoAdicional_TPPRow this[int index]
            {
                // An index outside 0..Count-1 throws from Rows. The cast holds because rows are
                // built through NewRowFromBuilder.
                get { return (InfoAdicional_TPPRow)this.Rows[index]; }
            }

            public InfoAdicional_TPPRow NewInfoAdicional_TPPRow()
            {
                // The new row is detached and its columns hold DBNull, because no defaults are set
                // here. Fill it before passing it to AddInfoAdicional_TPPRow.
                return (InfoAdicional_TPPRow)this.NewRow();
            }

            public void AddInfoAdicional_TPPRow(InfoAdicional_TPPRow row)
            {
                // Rows.Add throws ArgumentException when the row already belongs to a table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so their result keeps this typed class and its
                // columns.
                return new InfoAdicional_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InfoAdicional_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(InfoAdicional_TPPRow);
            }
        }

        public partial class InfoAdicional_TPPRow : DataRow
        {
            private InfoAdicional_TPPDataTable tabla;

            internal InfoAdicional_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so that the properties can index by its DataColumn
                // fields.
                this.tabla = (InfoAdicional_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // Before reading a column that may hold DBNull, test it with IsNull and the
                // matching Column accessor, because the cast throws on DBNull. To clear a value,
                // assign DBNull.Value through the DataRow indexer, since the setters take only the
                // property type.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public string CodInfoAdicionalTipo
            {
                get { return (string)this[this.tabla.CodInfoAdicionalTipoColumn]; }
                set { this[this.tabla.CodInfoAdicionalTipoColumn] = value; }
            }

            public string Valor
            {
                get { return (string)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }
        }
    }
}
