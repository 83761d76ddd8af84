/*
 * Defines a serializable in-memory DataSet holding one table, Arbol, with two string columns,
 * Codigo and Descripcion. The DataSet constructor builds the table, which builds its columns, and
 * then adds it to Tables. The table's overrides make NewRow produce ArbolRow objects. Each row
 * reads and writes its cells through the column objects that the table keeps in fields. Callers
 * create a row with NewArbolRow, fill its properties, then attach it with AddArbolRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ArbolDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ArbolDs : DataSet
    {
        private ArbolDataTable tablaArbol;

        public ArbolDs()
        {
            // The DataSet and table names become the element names when the set is written as XML,
            // and "Arbol" is the key for Tables["Arbol"].
            this.DataSetName = "ArbolDs";
            this.tablaArbol = new ArbolDataTable();
            this.Tables.Add(this.tablaArbol);
        }

        public ArbolDataTable Arbol
        {
            get { return this.tablaArbol; }
        }

        [Serializable]
        public partial class ArbolDataTable : TypedTableBase<ArbolRow>
        {
            private DataColumn columnaCodigo;
            private DataColumn columnaDescripcion;

            public ArbolDataTable()
            {
                this.TableName = "Arbol";
                // Columns are added in this order, so Codigo is ordinal 0 and Descripcion is
                // ordinal 1. Neither column has a default, so a fresh row holds DBNull in both.
                this.columnaCodigo = new DataColumn("Codigo", typeof(string));
                this.Columns.Add(this.columnaCodigo);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
            }

            protected ArbolDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodigoColumn
            {
                get { return this.columnaCodigo; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ArbolRow this[int index]
            {
                get { return (ArbolRow)this.Rows[index]; }
            }

            public ArbolRow NewArbolRow()
            {
                // NewRow builds the row through the NewRowFromBuilder override below, which is
                // what makes this cast succeed. The row stays detached until AddArbolRow is
                // called.
                return (ArbolRow)this.NewRow();
            }

            public void AddArbolRow(ArbolRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new ArbolDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ArbolRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ArbolRow);
            }
        }

        public partial class ArbolRow : DataRow
        {
            private ArbolDataTable tabla;

            internal ArbolRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ArbolDataTable)this.Table;
            }

            public string Codigo
            {
                // Casting DBNull to string throws InvalidCastException, so reading Codigo fails
                // before it is set or when it holds a null database value.
                get { return (string)this[this.tabla.CodigoColumn]; }
                set { this[this.tabla.CodigoColumn] = value; }
            }

            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }
        }
    }
}
