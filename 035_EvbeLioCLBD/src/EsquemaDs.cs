/*
 * Holds one typed table, Esquema_TCL, with a decimal CodEsquema column and string Esquema and
 * TipoEsquema columns. The DataSet constructor builds the table and registers it in Tables. The
 * table constructor fixes the column order. Each row reads and writes its cells through column
 * objects cached on the owning table, so a row only works if that table created it. Cells start as
 * DBNull, so callers test the IsXNull methods before reading a typed property.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado EsquemaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class EsquemaDs : DataSet
    {
        /// <summary>
        /// The same instance that the constructor puts in Tables, so the Esquema_TCL property and a
        /// lookup by the name "Esquema_TCL" return one table.
        /// </summary>
        private Esquema_TCLDataTable tablaEsquema_TCL;

        public EsquemaDs()
        {
            this.DataSetName = "EsquemaDs";
            this.tablaEsquema_TCL = new Esquema_TCLDataTable();
            // Registering the table lets DataSet operations that work over Tables, such as Merge
            // or WriteXml, see it. Tables.Add throws if a table with the same name is already
            // present.
            this.Tables.Add(this.tablaEsquema_TCL);
        }

        public Esquema_TCLDataTable Esquema_TCL
        {
            get { return this.tablaEsquema_TCL; }
        }

        [Serializable]
        public partial class Esquema_TCLDataTable : TypedTableBase<Esquema_TCLRow>
        {
            private DataColumn columnaCodEsquema;
            private DataColumn columnaEsquema;
            private DataColumn columnaTipoEsquema;

            public Esquema_TCLDataTable()
            {
                this.TableName = "Esquema_TCL";
                // Columns are appended in this order, which gives ordinals 0 CodEsquema, 1 Esquema
                // and 2 TipoEsquema. None of them sets a default value, so a new row holds DBNull
                // in all three.
                this.columnaCodEsquema = new DataColumn("CodEsquema", typeof(decimal));
                this.Columns.Add(this.columnaCodEsquema);
                this.columnaEsquema = new DataColumn("Esquema", typeof(string));
                this.Columns.Add(this.columnaEsquema);
                this.columnaTipoEsquema = new DataColumn("TipoEsquema", typeof(string));
                this.Columns.Add(this.columnaTipoEsquema);
            }

            protected Esquema_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEsquemaColumn
            {
                get { return this.columnaCodEsquema; }
            }

            public DataColumn EsquemaColumn
            {
                get { return this.columnaEsquema; }
            }

            public DataColumn TipoEsquemaColumn
            {
                get { return this.columnaTipoEsquema; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public Esquema_TCLRow this[int index]
            {
                get { return (Esquema_TCLRow)this.Rows[index]; }
            }

            public Esquema_TCLRow NewEsquema_TCLRow()
            {
                // NewRow builds the row through the NewRowFromBuilder override below, so this cast
                // holds. The row stays detached and outside Count until AddEsquema_TCLRow puts it
                // in Rows.
                return (Esquema_TCLRow)this.NewRow();
            }

            public void AddEsquema_TCLRow(Esquema_TCLRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // DataTable.Clone and Copy call this to create their target, so copies keep the
                // typed class and its typed rows.
                return new Esquema_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Esquema_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Esquema_TCLRow);
            }
        }

        public partial class Esquema_TCLRow : DataRow
        {
            private Esquema_TCLDataTable tabla;

            internal Esquema_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Cached once when the row is built. Every accessor below relies on the row having
                // been created by an Esquema_TCLDataTable, otherwise this cast throws.
                this.tabla = (Esquema_TCLDataTable)this.Table;
            }

            public decimal CodEsquema
            {
                // Unboxing DBNull to decimal throws InvalidCastException. On a fresh row where
                // CodEsquema was never set, call IsCodEsquemaNull first.
                get { return (decimal)this[this.tabla.CodEsquemaColumn]; }
                set { this[this.tabla.CodEsquemaColumn] = value; }
            }

            public string Esquema
            {
                get { return (string)this[this.tabla.EsquemaColumn]; }
                set { this[this.tabla.EsquemaColumn] = value; }
            }

            public string TipoEsquema
            {
                get { return (string)this[this.tabla.TipoEsquemaColumn]; }
                set { this[this.tabla.TipoEsquemaColumn] = value; }
            }

            public bool IsCodEsquemaNull()
            {
                return this.IsNull(this.tabla.CodEsquemaColumn);
            }

            public void SetCodEsquemaNull()
            {
                // Stores DBNull rather than a CLR null. After this call, IsCodEsquemaNull returns
                // true and the CodEsquema getter throws.
                this[this.tabla.CodEsquemaColumn] = DBNull.Value;
            }

            public bool IsEsquemaNull()
            {
                return this.IsNull(this.tabla.EsquemaColumn);
            }

            public void SetEsquemaNull()
            {
                this[this.tabla.EsquemaColumn] = DBNull.Value;
            }

            public bool IsTipoEsquemaNull()
            {
                return this.IsNull(this.tabla.TipoEsquemaColumn);
            }

            public void SetTipoEsquemaNull()
            {
                this[this.tabla.TipoEsquemaColumn] = DBNull.Value;
            }
        }
    }
}
